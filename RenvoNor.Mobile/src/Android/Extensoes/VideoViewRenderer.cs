/*
 * When a VideoViewControl is attached, builds a VideoView that fills its parent, wires its
 * Completion to Element.Terminou, and subscribes to the control's OnTocar and OnParar events.
 * OnTocar chooses how to load the source and then starts playback; OnParar stops it.
 */
using System;
using Android.Widget;
using RenvoNor.Mobile.Extensoes;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RelativeLayout = Android.Widget.RelativeLayout;

[assembly: ExportRenderer(typeof(VideoViewControl), typeof(RenvoNor.Mobile.Android.Extensoes.VideoViewRenderer))]
namespace RenvoNor.Mobile.Android.Extensoes
{
    /// <summary>
    /// Renderer for the Player's VideoViewControl: a VideoView that plays a file or URL and tells
    /// the control when it ends.
    /// </summary>
    public class VideoViewRenderer : ViewRenderer<VideoViewControl, VideoView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<VideoViewControl> e)
        {
            base.OnElementChanged(e);

            // A null NewElement means the control is being detached, so no native view is built.
            if (e.NewElement == null)
                return;

            var videoView = new VideoView(Context);
            videoView.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            videoView.Completion += (sender, args) => Element.Terminou();
            SetNativeControl(videoView);

            e.NewElement.OnTocar += Element_OnTocar;
            e.NewElement.OnParar += (sender, args) => Control.StopPlayback();
        }

        void Element_OnTocar(object sender, string video)
        {
            if (Uri.TryCreate(video, UriKind.Absolute, out var uri) && !uri.IsFile)
                Control.SetVideoURI(global::Android.Net.Uri.Parse(video));
            else
                Control.SetVideoPath(video);

            Control.Start();
        }
    }
}
