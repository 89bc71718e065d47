/*
 * Wraps an XLabs FontManager built on the display resolved from DependencyService, and forwards
 * the font list, height and closest-match queries to it.
 */
using System.Collections.Generic;
using XLabs.Forms.Services;
using Xamarin.Forms;

namespace RenvoNor.Mobile.Android.Extensoes
{
    public class FontManagerImpl : IFontManager
    {
        private FontManager _fontManager;

        public FontManagerImpl()
        {
            // A display must be registered with DependencyService before this constructor runs,
            // because the FontManager is built on it.
            var display = DependencyService.Get<XLabs.Platform.Device.IDisplay>();
            _fontManager = new FontManager(display);
        }

        public IEnumerable<string> AvailableFonts
        {
            get { return ((IFontManager)_fontManager).AvailableFonts; }
        }

        public double GetHeight(Font font)
        {
            return ((IFontManager)_fontManager).GetHeight(font);
        }

        public Font FindClosest(string name, double desiredHeight)
        {
            return ((IFontManager)_fontManager).FindClosest(name, desiredHeight);
        }
    }
}
