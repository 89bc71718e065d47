// Stand-in for the Xamarin.Forms Android platform: Forms.Init and Forms.Context, the
// Device.PlatformServices it installs, FormsAppCompatActivity (LoadApplication shows the main
// page with its appearing; pause, resume and back reach the app), ViewRenderer, and renderer
// creation for the views whose renderer is registered with ExportRenderer, when a page is shown
// or pushed. Nothing is drawn: pages are laid out on the screen Device.Info gives (1920x1080
// pixels at scale 2).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            // In this stub the idiom is always Phone; Xamarin.Forms picks phone or tablet from the
            // device's screen.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<AndroidSystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        class AndroidSystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class AndroidDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// In this stub the screen is a fixed 1920x1080 pixels at scale 2, so ScaledScreenSize
            /// is 960x540; Xamarin.Forms reads the real display metrics.
            /// </summary>
            public override Size PixelScreenSize => new Size(1920, 1080);
            public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);
            public override double ScalingFactor => 2;
        }

        class AndroidTicker : Ticker
        {
            Timer _timer;
            protected override void EnableTimer() =>
                _timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 0, 16);
            protected override void DisableTimer() => _timer?.Dispose();
        }

        /// <summary>The app's own files, in the cache folder.</summary>
        class AndroidStorage : IIsolatedStorageFile
        {
            static string Caminho(string path) => Path.Combine(Forms.Context.CacheDir.AbsolutePath, path);
            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Caminho(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Caminho(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Caminho(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTimeUtc(Caminho(path)));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.None);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Caminho(path), mode, access, share));
        }

        class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// This stub always answers Light; Xamarin.Forms follows the system night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);
            public Ticker CreateTicker() => new AndroidTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            /// <summary>
            /// This stub ignores useOldSizes, while Xamarin.Forms returns smaller sizes when it is
            /// set.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            /// <summary>
            /// This stub gives Color.Default for every name; Xamarin.Forms looks the name up among
            /// Android system colors.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;
            /// <summary>
            /// This stub ignores the cancellation token.
            /// </summary>
            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
                await new HttpClient().GetStreamAsync(uri);
            public IIsolatedStorageFile GetUserStoreForApplication() => new AndroidStorage();
            /// <summary>
            /// This stub passes the URI text as the intent's action, while Xamarin.Forms opens the
            /// URI with a view action in a new task.
            /// </summary>
            public void OpenUriAction(Uri uri) => Forms.Context.StartActivity(new Intent(uri.ToString()));

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Looper.MainLooper.Post(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
            }

            public void QuitApplication() { }

            /// <summary>Views without a native measure take what they are offered, up to 100x40.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 40)));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        global::Android.Views.View View { get; }
        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IVisualElementRenderer, IRegisterable
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer() : base(Forms.Context) { }

        protected ViewRenderer(Context context) : base(context) { }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        global::Android.Views.View IVisualElementRenderer.View => this;

        public void SetElement(VisualElement element)
        {
            var anterior = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(anterior, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public class ViewRenderer : ViewRenderer<View, global::Android.Views.View>
    {
        public ViewRenderer() { }

        public ViewRenderer(Context context) : base(context) { }
    }

    public static class ContextExtensions
    {
        /// <summary>
        /// This stub uses its fixed scale of 2, so 10 dp gives 20 pixels; Xamarin.Forms uses the
        /// display density.
        /// </summary>
        public static float ToPixels(this Context self, double dp) => (float)(dp * Device.Info.ScalingFactor);

        public static double FromPixels(this Context self, double pixels) => pixels / Device.Info.ScalingFactor;
    }

    /// <summary>
    /// Shows the application's pages: the main page, then the modal pages pushed over it.
    /// </summary>
    public class Platform : INavigation
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        readonly Page _principal;
        readonly List<Page> _modais = new List<Page>();

        internal Platform(Page principal)
        {
            _principal = principal;
        }

        internal void Mostrar()
        {
            Preparar(_principal);
            _principal.SendAppearing();
        }

        public static IVisualElementRenderer GetRenderer(VisualElement element) =>
            Renderers.TryGetValue(element, out var renderer) ? renderer : null;

        /// <summary>The page on top: the last modal page, or the main page.</summary>
        public Page CurrentPage => _modais.LastOrDefault() ?? _principal;

        static void Preparar(Page page)
        {
            page.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));
            foreach (var elemento in new Element[] { page }.Concat(((IElementController)page).Descendants()).OfType<VisualElement>())
            {
                var tipo = Registrar.Registered.GetHandlerType(elemento.GetType());
                if (tipo == null || GetRenderer(elemento) != null) continue;
                var renderer = (IVisualElementRenderer)Activator.CreateInstance(tipo);
                Renderers.Add(elemento, renderer);
                renderer.SetElement(elemento);
            }
        }

        public IReadOnlyList<Page> ModalStack => _modais;

        /// <summary>
        /// This stub keeps no navigation stack: this list is always empty and the push and pop
        /// methods below throw NotSupportedException.
        /// </summary>
        public IReadOnlyList<Page> NavigationStack => new Page[0];

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);

        public Task PushModalAsync(Page page, bool animated)
        {
            CurrentPage.SendDisappearing();
            _modais.Add(page);
            Preparar(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var page = _modais.Last();
            _modais.Remove(page);
            page.SendDisappearing();
            CurrentPage.SendAppearing();
            return Task.FromResult(page);
        }

        public void InsertPageBefore(Page page, Page before) => throw new NotSupportedException();
        public Task<Page> PopAsync() => throw new NotSupportedException();
        public Task<Page> PopAsync(bool animated) => throw new NotSupportedException();
        public Task PopToRootAsync() => throw new NotSupportedException();
        public Task PopToRootAsync(bool animated) => throw new NotSupportedException();
        public Task PushAsync(Page page) => throw new NotSupportedException();
        public Task PushAsync(Page page, bool animated) => throw new NotSupportedException();
        public void RemovePage(Page page) => throw new NotSupportedException();
    }

    public class FormsAppCompatActivity : Activity
    {
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        Application _application;
        bool _pausada;

        public Platform Platform { get; private set; }

        /// <summary>
        /// This stub builds no layout here; only LoadApplication creates the Platform and shows the
        /// main page.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState) { }

        protected void LoadApplication(Application application)
        {
            _application = application;
            Application.SetCurrentApplication(application);
            Platform = new Platform(application.MainPage);
            application.NavigationProxy.Inner = Platform;
            Platform.Mostrar();
        }

        protected override void OnPause()
        {
            _pausada = true;
            _application?.SendSleep();
        }

        protected override void OnResume()
        {
            if (_pausada) _application?.SendResume();
            _pausada = false;
        }

        public override void OnBackPressed() => Platform?.CurrentPage.SendBackButtonPressed();
    }
}
