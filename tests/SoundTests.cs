/*
 * These tests check that CachedSound holds exactly the WAV file's samples. They also check that
 * two providers over one sound each hand out the full sequence and then return zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using NAudio.Wave;
using Xunit;

namespace BartenderShot
{
    public class SoundTests
    {
        [Fact]
        public void CachedSoundHoldsEverySampleAndEachProviderHandsThemOutInOrder()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "Resource", "bat18.wav");
            // The shipped file is 16-bit PCM: every sample read straight from its data chunk.
            float[] expected;
            using (var reader = new WaveFileReader(path))
            {
                var bytes = new byte[reader.Length];
                Assert.Equal(bytes.Length, reader.Read(bytes, 0, bytes.Length));
                // Each 16-bit sample becomes a float, so 16384 gives 0.5f.
                expected = Enumerable.Range(0, bytes.Length / 2)
                    .Select(i => BitConverter.ToInt16(bytes, i * 2) / 32768f).ToArray();
            }

            var sound = new CachedSound(path);
            Assert.Equal(expected, sound.AudioData);

            // Two providers over one sound, read in turn into the middle of a buffer.
            var providers = new[] { new CachedSoundSampleProvider(sound), new CachedSoundSampleProvider(sound) };
            var outputs = new[] { new List<float>(), new List<float>() };
            // The buffer holds 1003 floats so that reading 1000 samples at offset 3 fits.
            var buffer = new float[1003];
            // For 2500 samples, turns 0 to 2 read 1000, 1000 and 500 samples.
            for (int turn = 0; turn <= expected.Length / 1000; turn++)
            {
                // Reading the providers in turn shows that each one keeps its own position.
                for (int i = 0; i < 2; i++)
                {
                    var read = providers[i].Read(buffer, 3, 1000);
                    // Only the samples just read are taken, because the rest of the buffer still
                    // holds data from earlier turns.
                    outputs[i].AddRange(buffer.Skip(3).Take(read));
                }
            }

            Assert.Equal(expected, outputs[0]);
            Assert.Equal(expected, outputs[1]);
            Assert.Equal(0, providers[0].Read(buffer, 0, 1000));
            Assert.Equal(0, providers[1].Read(buffer, 0, 1000));
        }
    }
}
