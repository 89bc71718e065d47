/*
 * Implements INetwork by forwarding reachability checks, connection status and the reachability
 * event to the current Android device's network object, captured at construction.
 */
using System;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenvoNor.Mobile.Android.Extensoes
{
    public class NetworkImpl : INetwork
    {
        private INetwork _network;

        public NetworkImpl()
        {
            _network = AndroidDevice.CurrentDevice.Network;
        }

        /// <summary>
        /// Handlers are attached directly to the wrapped network's event, so they are raised by it.
        /// Removing a handler needs the same delegate that was added.
        /// </summary>
        public event Action<NetworkStatus> ReachabilityChanged
        {
            add { _network.ReachabilityChanged += value; }
            remove { _network.ReachabilityChanged -= value; }
        }

        public Task<bool> IsReachable(string host, System.TimeSpan timeout)
        {
            return _network.IsReachable(host, timeout);
        }

        public Task<bool> IsReachableByWifi(string host, System.TimeSpan timeout)
        {
            return _network.IsReachableByWifi(host, timeout);
        }

        public NetworkStatus InternetConnectionStatus()
        {
            return _network.InternetConnectionStatus();
        }
    }
}
