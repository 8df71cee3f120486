/*
 * Sound effects play through one output device that is opened and started once, in the
 * constructor, and is never reopened. PlaySound wraps a CachedSound in a fresh provider, makes it
 * stereo when its channel count differs from the mixer's, and adds it to the shared mixer.
 */
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace BartenderShot
{
    /// <summary>
    /// 効果音を再生するクラス
    /// 出力は一度だけ開き、鳴らす音をミキサーに足すので、重なった音も一緒に鳴る
    /// </summary>
    class ClassAudioPlaybackEngine
    {
        /// <summary>
        /// 共有のインスタンス
        /// </summary>
        public static readonly ClassAudioPlaybackEngine Instance = new ClassAudioPlaybackEngine(44100, 2);

        //出力先
        private readonly WaveOutEvent outputDevice;
        //音を重ねるミキサー
        private readonly MixingSampleProvider mixer;

        /// <summary>
        /// コンストラクタ
        /// ミキサーは音がない間も無音を返し続けるので、出力は止まらない
        /// </summary>
        private ClassAudioPlaybackEngine(int sampleRate, int channelCount)
        {
            // The mixer is 32-bit float, 44100 Hz stereo for Instance, so every input added later
            // has to be in this format.
            mixer = new MixingSampleProvider(WaveFormat.CreateIeeeFloatWaveFormat(sampleRate, channelCount));
            mixer.ReadFully = true;
            outputDevice = new WaveOutEvent();
            outputDevice.Init(mixer);
            outputDevice.Play();
        }

        /// <summary>
        /// キャッシュされた音をミキサーに足して鳴らす
        /// </summary>
        /// <param name="sound"></param>
        public void PlaySound(CachedSound sound)
        {
            ISampleProvider input = new CachedSoundSampleProvider(sound);
            // チャンネル数がミキサーと違う音（モノラル）はステレオにする
            if (input.WaveFormat.Channels != mixer.WaveFormat.Channels)
            {
                input = new MonoToStereoSampleProvider(input);
            }
            // Each call adds a new provider, so the same CachedSound can sound several times at
            // once.
            mixer.AddMixerInput(input);
        }
    }
}
