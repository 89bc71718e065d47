/*
 * Exposes the current Android device's display through IDisplay by passing size, density, scale
 * and inch-based size requests straight to XLabs' display object.
 */
using XLabs.Platform.Device;
using Xamarin.Forms;

namespace RenvoNor.Mobile.Android.Extensoes
{
    public class DisplayImpl : IDisplay
    {
        private IDisplay _display;

        public DisplayImpl()
        {
            // Captured once at construction from AndroidDevice.CurrentDevice.
            _display = AndroidDevice.CurrentDevice.Display;
        }

        public int Height
        {
            get { return _display.Height; }
        }

        public int Width
        {
            get { return _display.Width; }
        }

        public double Xdpi
        {
            get { return _display.Xdpi; }
        }

        public double Ydpi
        {
            get { return _display.Ydpi; }
        }

        public double Scale
        {
            get { return _display.Scale; }
        }

        /// <summary>
        /// Conversion is done entirely by the wrapped display, using its density values.
        /// </summary>
        public double WidthRequestInInches(double inches)
        {
            return _display.WidthRequestInInches(inches);
        }

        public double HeightRequestInInches(double inches)
        {
            return _display.HeightRequestInInches(inches);
        }
    }
}
