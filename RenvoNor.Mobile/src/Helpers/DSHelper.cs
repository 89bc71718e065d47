/*
 * Exposes platform services registered with Xamarin.Forms' DependencyService as static properties.
 * Each read calls DependencyService.Get again, so nothing is cached here, and a service is looked
 * up only when its property is used.
 */
using RenvoNor.Core.Interfaces;
using XLabs.Forms.Services;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using Xamarin.Forms;

namespace RenvoNor.Mobile.Helpers
{
    public static class DSHelper
    {
        public static IDevice Device => DependencyService.Get<IDevice>();
        public static INetwork Network => DependencyService.Get<INetwork>();
        public static IDisplay Display => DependencyService.Get<IDisplay>();
        public static IDataStore DataStore => DependencyService.Get<IDataStore>();
        public static IFacebookAdapter FacebookAdapter => DependencyService.Get<IFacebookAdapter>();
        public static IFileWrapper FileWrapper => DependencyService.Get<IFileWrapper>();
        public static IFontManager FontManager => DependencyService.Get<IFontManager>();
        public static IUtils Utils => DependencyService.Get<IUtils>();
    }
}
