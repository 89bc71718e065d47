// Stand-in for Plugin.SimpleAudioPlayer: the background music. Nothing sounds; it keeps what is
// loaded and whether it is playing.
namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        bool Loop { get; set; }
        bool IsPlaying { get; }
        bool Load(string fileName);
        void Play();
        void Stop();
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer Current { get; } = new AudioPlayer();

        class AudioPlayer : ISimpleAudioPlayer
        {
            string _arquivo;
            public bool Loop { get; set; }
            public bool IsPlaying { get; private set; }
            public bool Load(string fileName) { _arquivo = fileName; IsPlaying = false; return true; }
            public void Play() { IsPlaying = _arquivo != null; }
            public void Stop() { IsPlaying = false; }
        }
    }
}
