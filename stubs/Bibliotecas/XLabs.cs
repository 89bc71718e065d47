// Stand-in for XLabs: the device, display, network, file and font interfaces that DSHelper and
// the Android head use, and the font manager the head wraps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Platform.Services;
using XLabs.Platform.Services.IO;
using XLabs.Platform.Services.Media;

namespace XLabs.Enums
{
    public enum Orientation { None, Landscape, Portrait }
}

namespace XLabs.Platform.Services
{
    public enum NetworkStatus { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaWiFiNetwork }

    public interface INetwork
    {
        event Action<NetworkStatus> ReachabilityChanged;
        Task<bool> IsReachable(string host, TimeSpan timeout);
        Task<bool> IsReachableByWifi(string host, TimeSpan timeout);
        NetworkStatus InternetConnectionStatus();
    }

    public interface IPhoneService { }
}

namespace XLabs.Platform.Services.Media
{
    public interface IMediaPicker { }
    public interface IAudioStream { }
}

namespace XLabs.Platform.Services.IO
{
    public enum FileMode { CreateNew = 1, Create, Open, OpenOrCreate, Truncate, Append }
    public enum FileAccess { Read = 1, Write, ReadWrite }
    public enum FileShare { None, Read, Write, ReadWrite }

    public interface IFileManager
    {
        void CreateDirectory(string path);
        void DeleteDirectory(string path);
        void DeleteFile(string path);
        bool DirectoryExists(string path);
        DateTimeOffset GetLastWriteTime(string path);
        Stream OpenFile(string path, FileMode mode, FileAccess access);
        Stream OpenFile(string path, FileMode mode, FileAccess access, FileShare share);
    }
}

namespace XLabs.Platform.Device
{
    public interface IBattery { }
    public interface IAccelerometer { }
    public interface IGyroscope { }
    public interface IBluetoothHub { }

    public interface IDisplay
    {
        int Height { get; }
        int Width { get; }
        double Xdpi { get; }
        double Ydpi { get; }
        double Scale { get; }
        double WidthRequestInInches(double inches);
        double HeightRequestInInches(double inches);
    }

    public interface IDevice
    {
        string Id { get; }
        IDisplay Display { get; }
        IPhoneService PhoneService { get; }
        IBattery Battery { get; }
        IAccelerometer Accelerometer { get; }
        IGyroscope Gyroscope { get; }
        IMediaPicker MediaPicker { get; }
        INetwork Network { get; }
        IBluetoothHub BluetoothHub { get; }
        IAudioStream Microphone { get; }
        IFileManager FileManager { get; }
        string Name { get; }
        string FirmwareVersion { get; }
        string HardwareVersion { get; }
        string Manufacturer { get; }
        long TotalMemory { get; }
        string LanguageCode { get; }
        double TimeZoneOffset { get; }
        string TimeZone { get; }
        XLabs.Enums.Orientation Orientation { get; }
        Task<bool> LaunchUriAsync(Uri uri);
    }
}

namespace XLabs.Forms.Services
{
    public interface IFontManager
    {
        IEnumerable<string> AvailableFonts { get; }
        double GetHeight(Font font);
        Font FindClosest(string name, double desiredHeight);
    }

    /// <summary>Fonts measured in the display's units: a font's height is its size.</summary>
    public class FontManager : IFontManager
    {
        /// <summary>
        /// The display is dropped, so heights never depend on the device's size or density, while
        /// the XLabs manager keeps the display it is given for its measurements.
        /// </summary>
        public FontManager(XLabs.Platform.Device.IDisplay display) { }

        public IEnumerable<string> AvailableFonts => new string[0];

        public double GetHeight(Font font) => font.FontSize;

        public Font FindClosest(string name, double desiredHeight) => Font.OfSize(name, desiredHeight);
    }
}
