// Stand-in for the Android side of the libraries the head calls: the Facebook SDK (a sign-in
// service: it answers with the account a test's own call sets, else a cancel), Microsoft.AppCenter
// (does nothing), Plugin.CurrentActivity, Plugin.DownloadManager (downloads for real over HTTP),
// the Android parts of Plugin.Permissions and Plugin.InAppBilling, and XLabs' AndroidDevice
// (display, a network state a test can set, and files of this machine).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Org.Json;
using Plugin.DownloadManager.Abstractions;
using XLabs.Platform.Services;
using XLabs.Platform.Services.IO;
using XLabs.Platform.Services.Media;

namespace Xamarin.Facebook
{
    public class FacebookException : Exception
    {
        public FacebookException(string message) : base(message) { }
    }

    public static class FacebookSdk
    {
        /// <summary>
        /// This stub does nothing here.
        /// </summary>
        public static void SdkInitialize(Context context) { }
    }

    public interface IFacebookCallback
    {
        void OnCancel();
        void OnError(FacebookException error);
        void OnSuccess(Java.Lang.Object result);
    }

    public interface ICallbackManager
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create() => new Login.LoginManager.Callbacks();
    }

    public class AccessToken : Java.Lang.Object
    {
        internal Login.FacebookAccount Account { get; set; }
        public string UserId { get; internal set; }
        public string Token { get; internal set; }
        public ICollection<string> Permissions { get; internal set; }
        public Java.Util.Date Expires { get; internal set; }
    }

    public class GraphResponse : Java.Lang.Object
    {
        public GraphResponse(JSONObject json) { JSONObject = json; }
        public JSONObject JSONObject { get; }
    }

    /// <summary>The "me" request answers, on the main thread, the signed-in account's name and e-mail.</summary>
    public class GraphRequest : Java.Lang.Object
    {
        readonly AccessToken _token;
        readonly IGraphJSONObjectCallback _callback;

        GraphRequest(AccessToken token, IGraphJSONObjectCallback callback)
        {
            _token = token;
            _callback = callback;
        }

        public interface IGraphJSONObjectCallback
        {
            void OnCompleted(JSONObject @object, GraphResponse response);
        }

        public Bundle Parameters { get; set; }

        public static GraphRequest NewMeRequest(AccessToken accessToken, IGraphJSONObjectCallback callback) => new GraphRequest(accessToken, callback);

        /// <summary>
        /// No request reaches the Graph API: the answer comes, on the main thread, from the account
        /// a test set, with the e-mail only when that account holds the email permission, and
        /// Parameters such as a fields list are ignored.
        /// </summary>
        public void ExecuteAsync() => Looper.MainLooper.Post(() =>
        {
            var json = new JSONObject().Put("id", _token.UserId).Put("name", _token.Account.Name);
            if (_token.Account.Email != null && Array.IndexOf(_token.Account.Permissions, "email") >= 0) json.Put("email", _token.Account.Email);
            _callback.OnCompleted(json, new GraphResponse(json));
        });
    }
}

namespace Xamarin.Facebook.Login
{
    /// <summary>The Facebook account that signs in; a test sets it on LoginManager.Instance.</summary>
    public class FacebookAccount
    {
        public string UserId { get; set; }
        public string Token { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string[] Permissions { get; set; } = { "public_profile", "email" };
        public DateTime Expires { get; set; } = DateTime.UtcNow.AddDays(60);
    }

    public class LoginResult : Java.Lang.Object
    {
        public LoginResult(AccessToken accessToken) { AccessToken = accessToken; }
        public AccessToken AccessToken { get; }
    }

    /// <summary>
    /// The login "screen" answers through the activity's OnActivityResult, as Facebook's does:
    /// with Account when a test has set one, else with a cancel.
    /// </summary>
    public class LoginManager
    {
        public const int RequestCode = 64206;

        public static LoginManager Instance { get; } = new LoginManager();

        public FacebookAccount Account { get; set; }

        internal class Callbacks : ICallbackManager
        {
            internal IFacebookCallback Callback;

            public bool OnActivityResult(int requestCode, int resultCode, Intent data)
            {
                if (requestCode != RequestCode || Callback == null) return false;
                var conta = Instance.Account;
                if (conta == null || resultCode != (int)Result.Ok)
                {
                    Callback.OnCancel();
                    return true;
                }
                Callback.OnSuccess(new LoginResult(new AccessToken
                {
                    Account = conta,
                    UserId = conta.UserId,
                    Token = conta.Token,
                    Permissions = conta.Permissions,
                    Expires = new Java.Util.Date { Time = (long)(conta.Expires - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds }
                }));
                return true;
            }
        }

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback) =>
            ((Callbacks)callbackManager).Callback = callback;

        /// <summary>
        /// This stub opens no login screen. It posts the result straight to the activity, as Ok
        /// when Account is set and otherwise as Canceled, and it ignores the permissions asked for.
        /// </summary>
        public void LogInWithReadPermissions(Activity activity, ICollection<string> permissions) =>
            Looper.MainLooper.Post(() => activity.PerformActivityResult(RequestCode, Account != null ? Result.Ok : Result.Canceled, new Intent()));
    }
}

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// This stub starts no App Center service.
        /// </summary>
        public static void Start(string appSecret, params Type[] services) { }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics { }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes { }
}

namespace Microsoft.AppCenter.Push
{
    public static class Push
    {
        /// <summary>
        /// This stub ignores the sender id.
        /// </summary>
        public static void SetSenderId(string senderId) { }
    }
}

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();
        public Activity Activity { get; set; }
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
        /// <summary>
        /// This stub ignores the result; Plugin.Permissions uses it to complete the pending
        /// permission request.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }
}

namespace Plugin.InAppBilling
{
    public static class InAppBillingImplementation
    {
        /// <summary>
        /// This stub ignores the result; Plugin.InAppBilling uses it to complete a pending
        /// purchase.
        /// </summary>
        public static void HandleActivityResult(int requestCode, Result resultCode, Intent data) { }
    }
}

namespace Plugin.DownloadManager.Abstractions
{
    public enum DownloadFileStatus { INITIALIZED, PENDING, RUNNING, PAUSED, COMPLETED, CANCELED, FAILED }

    public interface IDownloadFile : INotifyPropertyChanged
    {
        string Url { get; }
        DownloadFileStatus Status { get; }
        float TotalBytesExpected { get; }
        float TotalBytesWritten { get; }
    }

    public interface IDownloadManager
    {
        IDownloadFile CreateDownloadFile(string url);
        void Start(IDownloadFile file, bool mobileNetworkAllowed = true);
        void Abort(IDownloadFile file);
        Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }
    }
}

namespace Plugin.DownloadManager
{
    public static class CrossDownloadManager
    {
        public static IDownloadManager Current { get; } = new DownloadManagerImplementation();
    }

    /// <summary>
    /// Downloads over HTTP to the path PathNameForDownloadedFile names, raising Status and the
    /// byte counts as it goes.
    /// </summary>
    public class DownloadManagerImplementation : IDownloadManager
    {
        public bool IsVisibleInDownloadsUi { get; set; }

        public Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }

        public IDownloadFile CreateDownloadFile(string url) => new DownloadFile(url);

        /// <summary>
        /// This stub downloads with HttpClient on a worker task rather than through the Android
        /// DownloadManager service. It ignores mobileNetworkAllowed and IsVisibleInDownloadsUi, and
        /// it raises the later status and byte changes from that task.
        /// </summary>
        public void Start(IDownloadFile file, bool mobileNetworkAllowed = true)
        {
            var download = (DownloadFile)file;
            var destino = PathNameForDownloadedFile(file);
            download.Status = DownloadFileStatus.PENDING;
            Task.Run(() => download.Baixar(destino));
        }

        public void Abort(IDownloadFile file) => ((DownloadFile)file)?.Cancelar.Cancel();

        class DownloadFile : IDownloadFile
        {
            DownloadFileStatus _status = DownloadFileStatus.INITIALIZED;
            float _esperados, _escritos;

            public DownloadFile(string url) { Url = url; }

            public event PropertyChangedEventHandler PropertyChanged;
            public readonly CancellationTokenSource Cancelar = new CancellationTokenSource();
            public string Url { get; }
            public DownloadFileStatus Status { get => _status; set => Mudar(ref _status, value); }
            public float TotalBytesExpected { get => _esperados; set => Mudar(ref _esperados, value); }
            public float TotalBytesWritten { get => _escritos; set => Mudar(ref _escritos, value); }

            void Mudar<T>(ref T campo, T valor, [CallerMemberName] string nome = null)
            {
                campo = valor;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nome));
            }

            public async Task Baixar(string destino)
            {
                try
                {
                    using (var cliente = new HttpClient())
                    using (var resposta = await cliente.GetAsync(Url, HttpCompletionOption.ResponseHeadersRead, Cancelar.Token))
                    {
                        resposta.EnsureSuccessStatusCode();
                        Status = DownloadFileStatus.RUNNING;
                        TotalBytesExpected = resposta.Content.Headers.ContentLength ?? 0;
                        using (var origem = await resposta.Content.ReadAsStreamAsync())
                        using (var arquivo = File.Create(destino))
                        {
                            var buffer = new byte[8192];
                            int lidos;
                            while ((lidos = await origem.ReadAsync(buffer, 0, buffer.Length, Cancelar.Token)) > 0)
                            {
                                await arquivo.WriteAsync(buffer, 0, lidos, Cancelar.Token);
                                TotalBytesWritten += lidos;
                            }
                        }
                    }
                    Status = DownloadFileStatus.COMPLETED;
                }
                catch (OperationCanceledException)
                {
                    File.Delete(destino);
                    Status = DownloadFileStatus.CANCELED;
                }
                catch (Exception)
                {
                    Status = DownloadFileStatus.FAILED;
                }
            }
        }
    }
}

namespace XLabs.Platform.Device
{
    /// <summary>The device: its display, its network (whose state a test can set) and its files.</summary>
    public class AndroidDevice : IDevice
    {
        public static IDevice CurrentDevice { get; } = new AndroidDevice();

        /// <summary>
        /// This stub gives fixed device values: the phone service, battery, sensors, media picker,
        /// Bluetooth and microphone are null, the language is pt and the time zone is UTC, where
        /// XLabs reads these from the device.
        /// </summary>
        public string Id => "renvonor-standin";
        public IDisplay Display { get; } = new AndroidDisplay();
        public IPhoneService PhoneService => null;
        public IBattery Battery => null;
        public IAccelerometer Accelerometer => null;
        public IGyroscope Gyroscope => null;
        public IMediaPicker MediaPicker => null;
        public INetwork Network { get; } = new AndroidNetwork();
        public IBluetoothHub BluetoothHub => null;
        public IAudioStream Microphone => null;
        public IFileManager FileManager { get; } = new AndroidFileManager();
        public string Name => "Android";
        public string FirmwareVersion => "";
        public string HardwareVersion => "";
        public string Manufacturer => "";
        public long TotalMemory => 0;
        public string LanguageCode => "pt";
        public double TimeZoneOffset => 0;
        public string TimeZone => "UTC";
        public XLabs.Enums.Orientation Orientation => XLabs.Enums.Orientation.Landscape;
        /// <summary>
        /// This stub always answers false and opens nothing, where XLabs starts an activity for the
        /// URI.
        /// </summary>
        public Task<bool> LaunchUriAsync(Uri uri) => Task.FromResult(false);

        class AndroidDisplay : IDisplay
        {
            /// <summary>
            /// This stub has a fixed 1920x1080 display at 320 dpi and scale 2, so one inch requests
            /// 160 units.
            /// </summary>
            public int Height => 1080;
            public int Width => 1920;
            public double Xdpi => 320;
            public double Ydpi => 320;
            public double Scale => 2;
            public double WidthRequestInInches(double inches) => inches * Xdpi / Scale;
            public double HeightRequestInInches(double inches) => inches * Ydpi / Scale;
        }

        class AndroidFileManager : IFileManager
        {
            public void CreateDirectory(string path) => Directory.CreateDirectory(path);
            public void DeleteDirectory(string path) => Directory.Delete(path, true);
            public void DeleteFile(string path) => File.Delete(path);
            public bool DirectoryExists(string path) => Directory.Exists(path);
            public DateTimeOffset GetLastWriteTime(string path) => File.GetLastWriteTimeUtc(path);
            public Stream OpenFile(string path, XLabs.Platform.Services.IO.FileMode mode, XLabs.Platform.Services.IO.FileAccess access) =>
                OpenFile(path, mode, access, XLabs.Platform.Services.IO.FileShare.None);
            public Stream OpenFile(string path, XLabs.Platform.Services.IO.FileMode mode, XLabs.Platform.Services.IO.FileAccess access, XLabs.Platform.Services.IO.FileShare share) =>
                new FileStream(path, (System.IO.FileMode)mode, (System.IO.FileAccess)access, (System.IO.FileShare)share);
        }
    }

    public class AndroidNetwork : INetwork
    {
        /// <summary>
        /// The state is Wi-Fi until a test sets Status; XLabs reads it from the Android
        /// connectivity service.
        /// </summary>
        NetworkStatus _status = NetworkStatus.ReachableViaWiFiNetwork;

        public event Action<NetworkStatus> ReachabilityChanged;

        /// <summary>The connection state; Wi-Fi unless a test sets another.</summary>
        public NetworkStatus Status
        {
            get => _status;
            set { _status = value; ReachabilityChanged?.Invoke(value); }
        }

        public NetworkStatus InternetConnectionStatus() => Status;
        /// <summary>
        /// This stub ignores the host and the timeout and answers from Status alone.
        /// </summary>
        public Task<bool> IsReachable(string host, TimeSpan timeout) => Task.FromResult(Status != NetworkStatus.NotReachable);
        public Task<bool> IsReachableByWifi(string host, TimeSpan timeout) => Task.FromResult(Status == NetworkStatus.ReachableViaWiFiNetwork);
    }
}
