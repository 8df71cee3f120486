/*
 * Loads a whole audio file into memory once as floats, then plays it back through providers that
 * each keep their own read position. Because of this, one CachedSound can feed several playbacks
 * at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NAudio.Wave;
using NAudio.Wave.SampleProviders;


namespace BartenderShot
{
    /// <summary>
    /// キャッシュされたサウンドを扱うクラス
    /// </summary>
    class CachedSound
    {
        /// <summary>
        /// 音を小さな配列として格納
        /// </summary>
        public float[] AudioData { get; private set; }
        /// <summary>
        /// 音の形式
        /// </summary>
        public WaveFormat WaveFormat { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// ファイルから音を読み込む
        /// </summary>
        /// <param name="audioFileName"></param>
        public CachedSound(string audioFileName)
        {
            using (var audioFileReader = new AudioFileReader(audioFileName))
            {
                // AudioFileReader reports Length in bytes of its float output, so dividing by
                // sizeof(float) gives the sample count used to size the list. The read buffer
                // holds one second of samples across all channels; for example, 44100 Hz stereo
                // gives 88200 samples.
                WaveFormat = audioFileReader.WaveFormat;
                // ファイルを読み込む際の容量の確保
                var wholeFile = new List<float>((int)(
                    audioFileReader.Length / sizeof(float)));
                // ファイルを読み込んで小さな配列に格納
                var readBuffer = new float[audioFileReader.WaveFormat.SampleRate *
                    audioFileReader.WaveFormat.Channels];
                int samplesRead;
                //読み込んだ音の配列の要素数だけ繰り返し、格納
                while ((samplesRead = audioFileReader.Read(
                    readBuffer, 0, readBuffer.Length)) > 0)
                {
                    // Take keeps only the samples filled by this read, so a short final read does
                    // not append stale data left over from the previous one.
                    wholeFile.AddRange(readBuffer.Take(samplesRead));
                }
                //データを配列に格納
                AudioData = wholeFile.ToArray();
            }
        }
    }
    class CachedSoundSampleProvider : ISampleProvider
    {
        //再生に使用する音データ
        private readonly CachedSound cachedSound;

        /// <summary>
        /// 音データから音データのセット
        /// </summary>
        /// <param name="cachedSound"></param>
        public CachedSoundSampleProvider(CachedSound cachedSound)
        {
            this.cachedSound = cachedSound;
        }
        private long position;

        /// <summary>
        /// 音データの読み書きを担う
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public int Read(float[] buffer, int offset, int count)
        {
            // Copies at most what remains after position. For example, with 100 samples, position
            // 90 and count 50, it copies 10 and returns 10, and every later call returns 0, which
            // marks the end of the sound.
            var availableSamples = cachedSound.AudioData.Length - position;
            var samplesToCopy = Math.Min(availableSamples, count);
            Array.Copy(cachedSound.AudioData,
                position,
                buffer,
                offset,
                samplesToCopy);
            position += samplesToCopy;
            return (int)samplesToCopy;
        }
        public WaveFormat WaveFormat
        {
            get { return cachedSound.WaveFormat; }

        }

    }


}
