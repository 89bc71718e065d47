using System;
using Xamarin.Forms;

namespace RenvoNor.Mobile.Extensoes
{
    /// <summary>
    /// Plays a video file or URL, drawn by the platform renderer, which calls Terminou at the
    /// video's end.
    /// </summary>
    public class VideoViewControl : View
    {
        public event EventHandler<string> OnTocar;
        public event EventHandler OnParar;
        public event EventHandler Fim;

        public void Tocar(string video) => OnTocar?.Invoke(this, video);

        public void Parar() => OnParar?.Invoke(this, EventArgs.Empty);

        public void Terminou() => Fim?.Invoke(this, EventArgs.Empty);
    }
}
