/*
 * Controls one looping background track through the shared SimpleAudioPlayer instance:
 * InitSongHelper loads the file before StartSong or StopSong are used, and both check IsPlaying,
 * so repeated starts or stops do nothing.
 */
using Plugin.SimpleAudioPlayer;

namespace RenvoNor.Mobile.Helpers
{
    public static class SongHelper
    {
        public static void InitSongHelper()
        {
            CrossSimpleAudioPlayer.Current.Load("kids_fun.mp3");
            CrossSimpleAudioPlayer.Current.Loop = true;
        }

        public static void StartSong()
        {
            if (!CrossSimpleAudioPlayer.Current.IsPlaying)
            {
                CrossSimpleAudioPlayer.Current.Play();
            }
        }

        public static void StopSong()
        {
            if (CrossSimpleAudioPlayer.Current.IsPlaying)
            {
                CrossSimpleAudioPlayer.Current.Stop();
            }
        }
    }
}
