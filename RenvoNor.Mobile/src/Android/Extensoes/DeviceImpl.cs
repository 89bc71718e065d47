/*
 * Implements the device interface by forwarding every property and LaunchUriAsync to XLabs'
 * AndroidDevice.CurrentDevice, which is captured once when the object is constructed. It adds no
 * behaviour of its own, so results, nulls and exceptions come straight from the underlying device.
 */
using System;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using System.Threading.Tasks;
using XLabs.Enums;
using XLabs.Platform.Services.Media;
using XLabs.Platform.Services.IO;
using RenvoNor.Core.Interfaces;
using Xamarin.Forms;


namespace RenvoNor.Mobile.Android.Extensoes
{
    public class DeviceImpl : IDevice
    {
        private IDevice _device;

        public DeviceImpl()
        {
            // Captured once; later reads all go to this same instance.
            _device = AndroidDevice.CurrentDevice;
        }

        public string Id
        {
            get { return _device.Id; }
        }

        /// <summary>
        /// Returns the underlying device's own display object, not a DisplayImpl.
        /// </summary>
        public IDisplay Display
        {
            get { return _device.Display; }
        }

        public IPhoneService PhoneService
        {
            get { return _device.PhoneService; }
        }

        public IBattery Battery
        {
            get { return _device.Battery; }
        }

        public IAccelerometer Accelerometer
        {
            get { return _device.Accelerometer; }
        }

        public IGyroscope Gyroscope
        {
            get { return _device.Gyroscope; }
        }

        public IMediaPicker MediaPicker
        {
            get { return _device.MediaPicker; }
        }

        /// <summary>
        /// Returns the underlying device's own network object, not a NetworkImpl.
        /// </summary>
        public INetwork Network
        {
            get { return _device.Network; }
        }

        public IBluetoothHub BluetoothHub
        {
            get { return _device.BluetoothHub; }
        }

        public IAudioStream Microphone
        {
            get { return _device.Microphone; }
        }

        public IFileManager FileManager
        {
            get { return _device.FileManager; }
        }

        public string Name
        {
            get { return _device.Name; }
        }

        public string FirmwareVersion
        {
            get { return _device.FirmwareVersion; }
        }

        public string HardwareVersion
        {
            get { return _device.HardwareVersion; }
        }

        public string Manufacturer
        {
            get { return _device.Manufacturer; }
        }

        public long TotalMemory
        {
            get { return _device.TotalMemory; }
        }

        public string LanguageCode
        {
            get { return _device.LanguageCode; }
        }

        public double TimeZoneOffset
        {
            get { return _device.TimeZoneOffset; }
        }

        public string TimeZone
        {
            get { return _device.TimeZone; }
        }

        public XLabs.Enums.Orientation Orientation
        {
            get { return _device.Orientation; }
        }

        /// <summary>
        /// Returns the underlying task unchanged, so callers await the XLabs launch result
        /// directly.
        /// </summary>
        public Task<bool> LaunchUriAsync(Uri uri)
        {
            return _device.LaunchUriAsync(uri);
        }
    }
}
