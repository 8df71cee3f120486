/*
 * Wraps an AudioFileReader as a sample provider that disposes the reader as soon as a read returns
 * no samples, so a finished sound releases its file.
 */
using NAudio.Wave;
using System.Collections.Concurrent;

namespace BartenderShot
{
    internal class ClassAutoDisposeFileReader : ISampleProvider
    {
        private readonly AudioFileReader reader;
        /// <summary>
        /// Once this is set, Read returns 0 at once and never touches the disposed reader again.
        /// </summary>
        private bool isDisposed;
        public ClassAutoDisposeFileReader(AudioFileReader reader)
        {
            this.reader = reader;
            this.WaveFormat = reader.WaveFormat;
        }

        public int Read(float[] buffer, int offset, int count)
        {
            if (isDisposed)
                return 0;

            int read = reader.Read(buffer, offset, count);

            if (read == 0)
            {
                reader.Dispose();
                isDisposed = true;
            }

            return read;
        }

        public WaveFormat WaveFormat { get; private set; }
    }
}
