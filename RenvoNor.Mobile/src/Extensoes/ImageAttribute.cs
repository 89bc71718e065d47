using System;
using Xamarin.Forms;

namespace RenvoNor.Mobile.Extensoes
{
    /// <summary>
    /// An image that carries a number and raises Clicked when tapped, used as a checkbox.
    /// Image names the file shown.
    /// </summary>
    public class ImageAttribute : Image
    {
        public event EventHandler Clicked;

        public int IntValue { get; set; }

        public string Image
        {
            get => (Source as FileImageSource)?.File;
            set => Source = value;
        }

        public ImageAttribute()
        {
            GestureRecognizers.Add(new TapGestureRecognizer((v, o) => Clicked?.Invoke(this, EventArgs.Empty)));
        }
    }
}
