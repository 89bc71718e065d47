// Stand-in for Mono.Android: the Android types src/Android uses, with only the members it calls.
// No device runs here: the main looper is a thread of this process, storage is folders of this
// machine, and the camera, recorder and video view are plain stand-ins whose results (a recorded
// file, a video's end) tests can read or set.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public virtual void Dispose() { }
    }

    public class String : Object
    {
        readonly string _valor;
        public String(string valor) { _valor = valor; }
        public override string ToString() => _valor;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = Path.GetFullPath(path); }
        public string AbsolutePath { get; }
    }
}

namespace Java.Util
{
    public class Date : Java.Lang.Object
    {
        /// <summary>Milliseconds since the epoch.</summary>
        public long Time { get; set; }
    }
}

namespace Org.Json
{
    public class JSONException : Exception
    {
        public JSONException(string message) : base(message) { }
    }

    public class JSONObject : Java.Lang.Object
    {
        readonly Dictionary<string, Java.Lang.Object> _valores = new Dictionary<string, Java.Lang.Object>();

        public JSONObject Put(string name, string value) { _valores[name] = new Java.Lang.String(value); return this; }

        public string OptString(string name) => _valores.TryGetValue(name, out var valor) ? valor.ToString() : "";

        public Java.Lang.Object Get(string name) =>
            _valores.TryGetValue(name, out var valor) ? valor : throw new JSONException($"No value for {name}");
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Provider
{
    public static class Settings { }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _uri;
        Uri(string uri) { _uri = uri; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public override string ToString() => _uri;
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, string> _valores = new Dictionary<string, string>();
        public void PutString(string key, string value) => _valores[key] = value;
    }

    public static class Environment
    {
        /// <summary>Folder of this machine that stands for external storage; HOME/sdcard unless a test sets it.</summary>
        public static string ExternalStoragePath { get; set; }

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var pasta = ExternalStoragePath ?? Path.Combine(System.Environment.GetEnvironmentVariable("HOME") ?? Path.GetTempPath(), "sdcard");
                // The stub creates the folder on each read, under HOME or the temp folder.
                // Android's ExternalStorageDirectory only returns the storage path.
                Directory.CreateDirectory(pasta);
                return new Java.IO.File(pasta);
            }
        }
    }

    /// <summary>
    /// The main thread: work posted here runs in order on one thread, which is also that thread's
    /// SynchronizationContext, so awaits in UI code come back to it as on Android. An exception
    /// that escapes posted work would crash an Android app; here it is kept in UncaughtExceptions.
    /// </summary>
    public sealed class Looper : SynchronizationContext
    {
        public static Looper MainLooper { get; } = new Looper();

        readonly BlockingCollection<Action> _fila = new BlockingCollection<Action>();
        readonly Thread _thread;
        int _pendentes;

        public List<Exception> UncaughtExceptions { get; } = new List<Exception>();

        Looper()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var acao in _fila.GetConsumingEnumerable())
            {
                try { acao(); }
                catch (Exception erro)
                {
                    lock (UncaughtExceptions) UncaughtExceptions.Add(erro);
                    Console.Error.WriteLine("Uncaught on the main thread: " + erro);
                }
                finally { Interlocked.Decrement(ref _pendentes); }
            }
        }

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        /// <summary>Posted work and async void operations not yet finished.</summary>
        public bool IsIdle => Volatile.Read(ref _pendentes) == 0;

        public void Post(Action acao)
        {
            Interlocked.Increment(ref _pendentes);
            _fila.Add(acao);
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Run(() => { d(state); return true; });

        public override void OperationStarted() => Interlocked.Increment(ref _pendentes);

        public override void OperationCompleted() => Interlocked.Decrement(ref _pendentes);

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the function on the main thread and waits for its result.</summary>
        public T Run<T>(Func<T> funcao)
        {
            if (IsCurrentThread) return funcao();
            var resultado = new TaskCompletionSource<T>();
            Post(() =>
            {
                try { resultado.SetResult(funcao()); }
                catch (Exception erro) { resultado.SetException(erro); }
            });
            return resultado.Task.GetAwaiter().GetResult();
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum ScreenOrientation { Landscape = 0 }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000, NewTask = 0x10000000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        public Intent() { }
        public Intent(string action) { Action = action; }

        public string Action { get; }
        public string Package { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, Java.Lang.Object value) { Extras[name] = value; return this; }

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra("android.intent.extra.TITLE", title);
    }

    public class AssetManager : Java.Lang.Object
    {
        /// <summary>The app's bundled assets, copied beside the program into Assets.</summary>
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
    }

    public class Context : Java.Lang.Object
    {
        /// <summary>Intents this context was asked to start, oldest first.</summary>
        public List<Intent> StartedIntents { get; } = new List<Intent>();

        public AssetManager Assets { get; } = new AssetManager();

        public Java.IO.File CacheDir
        {
            get
            {
                var pasta = Path.Combine(System.Environment.GetEnvironmentVariable("HOME") ?? Path.GetTempPath(), "cache");
                Directory.CreateDirectory(pasta);
                return new Java.IO.File(pasta);
            }
        }

        /// <summary>
        /// Nothing is launched here: the intent is only kept in StartedIntents. Android's
        /// StartActivity would open the activity or chooser the intent names.
        /// </summary>
        public virtual void StartActivity(Intent intent) => StartedIntents.Add(intent);
    }
}

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : Context
    {
        public Window Window { get; } = new Window();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPause() { }
        protected virtual void OnResume() { }
        public virtual void OnBackPressed() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }

        /// <summary>
        /// The action is always queued, even on the main thread itself. Android's RunOnUiThread
        /// runs it at once when called from the UI thread.
        /// </summary>
        public void RunOnUiThread(Action action) => Looper.MainLooper.Post(action);

        internal void PerformCreate(Bundle bundle) => OnCreate(bundle);
        internal void PerformPause() => OnPause();
        internal void PerformResume() => OnResume();
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    /// <summary>
    /// Drives activities as Android does, on the main thread: start (OnCreate, then OnResume),
    /// pause, resume and the back key.
    /// </summary>
    public static class Instrumentation
    {
        public static T StartActivitySync<T>() where T : Activity, new() => Looper.MainLooper.Run(() =>
        {
            var activity = new T();
            activity.PerformCreate(null);
            activity.PerformResume();
            return activity;
        });

        public static void CallActivityOnPause(Activity activity) => RunOnMainSync(activity.PerformPause);

        public static void CallActivityOnResume(Activity activity) => RunOnMainSync(activity.PerformResume);

        public static void SendBackKey(Activity activity) => RunOnMainSync(activity.OnBackPressed);

        public static void RunOnMainSync(Action action) => Looper.MainLooper.Run(() => { action(); return true; });

        /// <summary>Waits until the main thread has nothing left to run; false on timeout.</summary>
        public static bool WaitForIdleSync(TimeSpan timeout)
        {
            var limite = DateTime.UtcNow + timeout;
            while (!Looper.MainLooper.IsIdle)
            {
                if (DateTime.UtcNow > limite) return false;
                Thread.Sleep(20);
            }
            return true;
        }
    }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum MeasureSpecMode { Unspecified = 0, AtMost = int.MinValue, Exactly = 0x40000000 }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 0x80, TurnScreenOn = 0x200000 }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
        public ViewGroup Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public ViewStates Visibility { get; set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The measured size is the spec's size whatever its mode, and no OnMeasure is called.
            // On Android, the view's OnMeasure decides, so an Unspecified or AtMost spec can give
            // a different size.
            MeasuredWidth = MeasureSpec.GetSize(widthMeasureSpec);
            MeasuredHeight = MeasureSpec.GetSize(heightMeasureSpec);
        }

        public void Layout(int l, int t, int r, int b)
        {
            var mudou = Width != r - l || Height != b - t;
            Width = r - l;
            Height = b - t;
            OnLayout(mudou, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int l, int t, int r, int b) { }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3fffffff) | (int)mode;
            public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> _filhos = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => _filhos.Count;

        public View GetChildAt(int index) => _filhos[index];

        /// <summary>
        /// A child that already has a parent is moved into this list without complaint. Android's
        /// AddView throws IllegalStateException in that case until the child is removed from its
        /// old parent.
        /// </summary>
        public void AddView(View child)
        {
            child.Parent = this;
            _filhos.Add(child);
        }

        public void RemoveView(View view)
        {
            if (_filhos.Remove(view)) view.Parent = null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; }
            public int Height { get; }
        }
    }

    public class Surface : Java.Lang.Object { }

    public interface ISurfaceHolder
    {
        Surface Surface { get; }
    }

    public class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context) { }

        public ISurfaceHolder Holder { get; } = new Suporte();

        class Suporte : ISurfaceHolder
        {
            public Surface Surface { get; } = new Surface();
        }
    }
}

namespace Android.Widget
{
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    /// <summary>
    /// Plays nothing: a started video ends after Duration, raising Completion on the main thread.
    /// </summary>
    public class VideoView : SurfaceView
    {
        /// <summary>How long every video plays; a test can set it.</summary>
        public static TimeSpan Duration { get; set; } = TimeSpan.FromMilliseconds(300);

        int _reproducao;

        public VideoView(Context context) : base(context) { }

        public event EventHandler Completion;

        public string VideoPath { get; private set; }
        public bool IsPlaying { get; private set; }

        public void SetVideoPath(string path) => VideoPath = path;

        public void SetVideoURI(Android.Net.Uri uri) => VideoPath = uri.ToString();

        public void Start()
        {
            var reproducao = Interlocked.Increment(ref _reproducao);
            IsPlaying = true;
            Task.Delay(Duration).ContinueWith(_ => Looper.MainLooper.Post(() =>
            {
                if (!IsPlaying || reproducao != _reproducao) return;
                IsPlaying = false;
                Completion?.Invoke(this, EventArgs.Empty);
            }));
        }

        public void StopPlayback() => IsPlaying = false;
    }
}

namespace Android.Hardware
{
    public enum CameraFacing { Back = 0, Front = 1 }

    /// <summary>A device with a back and a front camera; nothing is captured.</summary>
    public class Camera : Java.Lang.Object
    {
        public static int NumberOfCameras => 2;

        public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo) => cameraInfo.Facing = (CameraFacing)cameraId;

        /// <summary>
        /// Any id gives a new camera, even one past NumberOfCameras or one already open. Android's
        /// Camera.Open throws RuntimeException when the camera is in use or cannot be reached.
        /// </summary>
        public static Camera Open(int cameraId) => new Camera();

        public void StartPreview() { }
        public void StopPreview() { }
        public void SetPreviewDisplay(ISurfaceHolder holder) { }
        public void Release() { }
        public void Unlock() { }

        public Parameters GetParameters() => new Parameters();

        public class CameraInfo : Java.Lang.Object
        {
            public CameraFacing Facing { get; set; }
        }

        public class Size : Java.Lang.Object
        {
            public Size(int width, int height) { Width = width; Height = height; }
            public int Width { get; }
            public int Height { get; }
        }

        public class Parameters : Java.Lang.Object
        {
            public IList<Size> SupportedVideoSizes { get; } = new List<Size> { new Size(1280, 720), new Size(640, 480), new Size(320, 240) };
        }
    }
}

namespace Android.Media
{
    public enum VideoSource { Camera = 1 }
    public enum OutputFormat { Mpeg4 = 2 }
    public enum VideoEncoder { H264 = 2 }

    /// <summary>
    /// Records nothing from a camera: Stop writes a small file at the output path, so there are
    /// bytes to send.
    /// </summary>
    public class MediaRecorder : Java.Lang.Object
    {
        string _arquivo;
        DateTime _inicio;

        /// <summary>
        /// The stub never raises this event. Android raises it when recording fails.
        /// </summary>
        public event EventHandler<ErrorEventArgs> Error;

        /// <summary>
        /// Every setter here, and Prepare, ignores its arguments and checks no call order.
        /// Android's MediaRecorder throws IllegalStateException when these are called outside its
        /// state order, such as setting the size before the output format.
        /// </summary>
        public void SetCamera(Android.Hardware.Camera camera) { }
        public void SetVideoSource(VideoSource source) { }
        public void SetOutputFormat(OutputFormat format) { }
        public void SetVideoSize(int width, int height) { }
        public void SetVideoEncoder(VideoEncoder encoder) { }
        public void SetVideoEncodingBitRate(int bitRate) { }
        public void SetPreviewDisplay(Surface surface) { }
        public void SetOutputFile(string path) => _arquivo = path;
        public void Prepare() { }
        public void Start() => _inicio = DateTime.Now;

        public void Stop() =>
            File.WriteAllText(_arquivo, $"recording of {(DateTime.Now - _inicio).TotalMilliseconds:0} ms");

        public void Release() { }

        public class ErrorEventArgs : EventArgs { }
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        internal event Action Changed;

        public abstract int Count { get; }
        public virtual float GetPageWidth(int position) => 1f;
        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException();
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    /// <summary>Instantiates a page for every item of its adapter, and again when it changes.</summary>
    public class ViewPager : ViewGroup
    {
        readonly List<Java.Lang.Object> _paginas = new List<Java.Lang.Object>();
        PagerAdapter _adapter;
        IPageTransformer _transformador;

        public ViewPager(Context context) : base(context) { }

        public interface IPageTransformer
        {
            void TransformPage(Android.Views.View page, float position);
        }

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null) _adapter.Changed -= Popular;
                _adapter = value;
                if (_adapter != null) _adapter.Changed += Popular;
                Popular();
            }
        }

        /// <summary>
        /// reverseDrawingOrder is ignored. Android uses it to set whether pages are drawn in
        /// reverse order.
        /// </summary>
        public void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer transformer) => _transformador = transformer;

        void Popular()
        {
            for (var i = _paginas.Count - 1; i >= 0; i--)
                if (_adapter == null || _adapter.GetItemPosition(_paginas[i]) == PagerAdapter.PositionNone)
                {
                    _adapter?.DestroyItem(this, i, _paginas[i]);
                    _paginas.RemoveAt(i);
                }
            // A page is instantiated for every adapter position at once. Android's ViewPager keeps
            // only the current page and those within its offscreen limit, which is one on each
            // side by default.
            for (var posicao = _paginas.Count; posicao < (_adapter?.Count ?? 0); posicao++)
                _paginas.Add(_adapter.InstantiateItem(this, posicao));
            // The transformer gets the child's index as its position, so the pages get 0, 1, 2 and
            // so on. Android passes each page's offset from the current scroll position, where -1
            // to 1 covers the pages beside the current one.
            for (var i = 0; i < ChildCount; i++)
                _transformador?.TransformPage(GetChildAt(i), i);
        }
    }
}
