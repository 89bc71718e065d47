/*
 * Shows a live camera preview inside a full-size VideoView and records it to an H.264 MPEG-4 file
 * through MediaRecorder, driven by events raised by CameraViewControl. OnConfigurar stores the
 * output path, creates the timer and builds the view, so it has to run before OnIniciarCamera and
 * OnGravar, which both use videoView and _timer. OnIniciarCamera opens a camera and starts the
 * preview. OnGravar reopens the camera, hands it to a new recorder and starts the timer that
 * reports elapsed time to the control. OnParar releases the recorder and the camera.
 */
using System;
using System.Linq;
using System.Timers;
using Android.Hardware;
using Android.Media;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using RenvoNor.Mobile.Extensoes;
using CameraFacing = Android.Hardware.CameraFacing;
using SurfaceView = Android.Views.SurfaceView;
using VideoView = Android.Widget.VideoView;
using View = Xamarin.Forms.View;
using RelativeLayout = Android.Widget.RelativeLayout;

[assembly: ExportRenderer(typeof(CameraViewControl), typeof(RenvoNor.Mobile.Android.Extensoes.CameraViewRenderer))]
namespace RenvoNor.Mobile.Android.Extensoes
{
    public class CameraViewRenderer : ViewRenderer
    {

        /// <summary>
        /// Camera currently held; null when none is open, and set back to null whenever it is
        /// released so the next use opens a fresh one.
        /// </summary>
        Camera _camera;
        RelativeLayout mainLayout;
        MediaRecorder recorder;
        VideoView videoView;
        CameraViewControl control;
        /// <summary>
        /// Created in Element_OnConfigurar; started only after recording has begun and stopped in
        /// Element_OnParar.
        /// </summary>
        private Timer _timer;
        private DateTime _inicio;
        /// <summary>
        /// True between a successful recorder Start and Element_OnParar; it blocks a second
        /// recording and makes a stop without a recording do nothing.
        /// </summary>
        private bool _gravando = false;
        /// <summary>
        /// Output path received through OnConfigurar and given to the recorder as its output file.
        /// </summary>
        private string _nomeArquivo = "";

        /// <summary>
        /// Wires the control's events to this renderer and sets the control's resolution when the
        /// renderer is attached to its element.
        /// </summary>
        protected override void OnElementChanged(
            ElementChangedEventArgs<View> eb)
        {
            base.OnElementChanged(eb);

            control = ((CameraViewControl)this.Element);
            control.OnConfigurar += Element_OnConfigurar;
            control.OnParar += Element_OnParar;
            control.OnGravar += Element_OnGravar;
            control.OnIniciarCamera += Element_OnIniciarCamera;
            control.Resolucao = Shared.Enums.Resolucao._400x500;

        }

        /// <summary>
        /// Opens the front camera, or the back one when there is no front camera, and then tells
        /// the control through PreviewPreparado that the preview is ready. It depends on videoView
        /// from Element_OnConfigurar for the preview surface.
        /// </summary>
        protected void Element_OnIniciarCamera(object sender, EventArgs e)
        {
            _camera = OpenCamera(true);
            _camera.StartPreview();
            _camera.SetPreviewDisplay(videoView.Holder);
            control.PreviewPreparado();
        }

        protected void Element_OnConfigurar(object sender, string nomeArquivo)
        {
            _nomeArquivo = nomeArquivo;
            _timer = new Timer();
            _timer.Elapsed += Timer_Elapsed;
            control = ((CameraViewControl)this.Element);
            control.OnParar += Element_OnParar;
            control.OnGravar += Element_OnGravar;

            // The VideoView's surface holder is the preview target for both the camera and the
            // recorder, so it must exist before either is used.
            mainLayout = new RelativeLayout(Context);
            RelativeLayout.LayoutParams matchParentParams = new RelativeLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent);

            videoView = new VideoView(Context);
            videoView.LayoutParameters = matchParentParams;
            mainLayout.AddView(videoView);
            AddView(mainLayout);

            mainLayout.Visibility = ViewStates.Visible;

        }

        private void Element_OnParar(object sender, EventArgs e)
        {
            if (recorder != null && _gravando)
            {
                // The recorder stops before its camera is released, and the released camera is
                // dropped so that the next recording opens a new one.
                recorder?.Stop();
                recorder?.Release();
                _camera?.Release();
                _camera = null;
                _timer?.Stop();
                _gravando = false;
            }
        }

        /// <summary>
        /// Scans the cameras for the requested facing and opens the first match. Example: on a
        /// device with only a back camera, front=true finds no match, recurses once with
        /// front=false and opens the back camera. A request for the back camera that finds none
        /// returns null.
        /// </summary>
        Camera OpenCamera(bool front)
        {
            Camera c = null;
            var info = new Camera.CameraInfo();

            for (int i = 0, count = Camera.NumberOfCameras; i < count; i++)
            {
                Camera.GetCameraInfo(i, info);
                if (front && info.Facing == CameraFacing.Front ||
                    !front && info.Facing == CameraFacing.Back)
                {
                    c = Camera.Open(i);
                    break;
                }
            }
            if (c == null && front)
            {
                c = OpenCamera(false);
            }

            return c;
        }

        /// <summary>
        /// Starts a recording unless one is already running. Any open preview camera is released
        /// and reopened so the recorder gets a freshly opened camera. The setup calls follow
        /// MediaRecorder's required order: source, then format, then size and encoder, then
        /// Prepare, then Start.
        /// </summary>
        private void Element_OnGravar(object sender, EventArgs e)
        {

            if (_gravando)
            {
                return;
            }

            try
            {
                if (_camera != null)
                {
                    _camera.StopPreview();
                    _camera.Release();
                    _camera.Dispose();
                    _camera = null;
                }

                if (_camera == null)
                {
                    _camera = OpenCamera(true);
                }
                // Read from the camera before it is unlocked; null leaves the video size at the
                // recorder's default.
                var size = ObterTamanhoImagem();

                recorder = new MediaRecorder();
                recorder.SetCamera(_camera);
                // Unlocking hands the camera over to MediaRecorder, which cannot use it while the
                // app holds the lock.
                _camera.Unlock();
                recorder.SetVideoSource(VideoSource.Camera);
                recorder.SetOutputFormat(OutputFormat.Mpeg4);
                if (size != null)
                {
                    recorder.SetVideoSize(size.Width, size.Height);
                }
                recorder.SetVideoEncoder(VideoEncoder.H264);
                // The recorder takes bits per second, so a BitRate of 500 becomes 500000.
                recorder.SetVideoEncodingBitRate(control.BitRate * 1000);
                recorder.SetPreviewDisplay(videoView.Holder.Surface);
                recorder.Error += Recorder_Error;
                recorder.SetOutputFile(_nomeArquivo);

                recorder.Prepare();
                recorder.Start();
            }
            catch (Exception ex)
            {

                // Releasing the recorder and the camera is best effort, and the camera is dropped so
                // that a retry opens a new one. The original exception is rethrown, so _gravando
                // stays false and the timer is not started.
                try
                {
                    recorder?.Release();
                    _camera?.Release();
                }
                catch (Exception e2)
                {

                }
                _camera = null;
                throw;
            }

            // These steps run only when Start succeeded, so elapsed time counts from the real
            // start of the recording.
            _inicio = DateTime.Now;
            _timer.Start();
            _gravando = true;
        }

        private void Recorder_Error(object sender, MediaRecorder.ErrorEventArgs e)
        {
        }

        /// <summary>
        /// Picks the widest supported video size no wider than 640. Example: for 1280x720, 640x480
        /// and 320x240, the descending order skips 1280 and returns 640x480. If every size is
        /// wider, it returns the first size in the list. It returns null when the list is null or
        /// when any exception occurs, including when no camera is open.
        /// </summary>
        Camera.Size ObterTamanhoImagem()
        {
            try
            {
                var param = _camera.GetParameters();
                if (param.SupportedVideoSizes != null)
                {
                    foreach (var supportedRes in param.SupportedVideoSizes.OrderByDescending(i => i.Width))
                    {
                        if (supportedRes.Width <= 640)
                        {
                            return supportedRes;
                        }
                    }
                    return param.SupportedVideoSizes.FirstOrDefault();
                }
                else
                {
                    _camera.Unlock();
                }


            }
            catch (Exception e)
            {

            }

            return null;

        }

        /// <summary>
        /// System.Timers.Timer raises this on a thread-pool thread, and with its default 100 ms
        /// interval the control receives the elapsed time about ten times a second.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            control.AtualizarTempo(DateTime.Now.Subtract(_inicio));
        }

        /// <summary>
        /// When the bounds change, forces the camera layout to fill the renderer exactly. For
        /// example, l=0 and r=1080 measure it at exactly 1080 wide, placed at 0,0.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            if (changed == false || mainLayout == null)
            {
                return;
            }

            int width = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            int height = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            mainLayout.Measure(width, height);
            mainLayout.Layout(0, 0, r - l, b - t);
        }
    }
}
