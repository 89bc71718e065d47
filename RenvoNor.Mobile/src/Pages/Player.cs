using System;
using System.Threading;
using System.Threading.Tasks;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile.Extensoes;
using RenvoNor.Mobile.Helpers;
using RenvoNor.Mobile.Utils;
using RenvoNor.Shared.Enums;
using Renvonor.Ioc.Injection;
using Xamarin.Forms;

namespace RenvoNor.Mobile.Pages
{
    /// <summary>
    /// Plays a video over the whole screen and closes at its end or on back. With gravar it also
    /// records the child through the camera while the clip plays, then sends the recording to be
    /// processed and downloads the result into my videos.
    /// </summary>
    public class Player : ContentPage
    {
        readonly Episodio _episodio;
        readonly bool _gravar;
        readonly string _video;
        readonly VideoViewControl _player = new VideoViewControl();
        readonly CameraViewControl _camera;
        readonly CancellationTokenSource _cancelar = new CancellationTokenSource();
        readonly TaskCompletionSource<bool> _fechado = new TaskCompletionSource<bool>();
        string _gravacao;
        bool _fechando;

        public Player(Episodio episodio, bool gravar, string video)
        {
            _episodio = episodio;
            _gravar = gravar;
            _video = video;
            BackgroundColor = Color.Black;
            var layout = new AbsoluteLayout();
            layout.Children.Add(_player, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            if (gravar)
            {
                _camera = new CameraViewControl();
                layout.Children.Add(_camera, new Rectangle(1, 1, 0.3, 0.3), AbsoluteLayoutFlags.All);
            }
            Content = layout;
            _player.Fim += Player_Fim;
        }

        /// <summary>
        /// Shows the player until it closes. Both trailing flags say that the video is an
        /// episode's media, which may be an "assets://" file bundled with the app and is then
        /// copied out first; a stored recording passes false, false and plays as it is.
        /// </summary>
        public static async Task Show(Episodio episodio, bool gravar, string video, bool midiaEpisodio = true, bool assetsEpisodio = true)
        {
            var asset = DSHelper.Utils.GetFullPathAssets(video);
            if (midiaEpisodio && assetsEpisodio && asset != video)
            {
                video = DSHelper.FileWrapper.GetFileFromAssets(Pasta.Temporaria, asset);
            }

            var player = new Player(episodio, gravar, video);
            await App.Navigation.PushModalAsync(player);
            await player._fechado.Task;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!_gravar)
            {
                _player.Tocar(_video);
                return;
            }

            // The clip starts once the camera preview is ready, and the recording with it.
            _gravacao = DSHelper.FileWrapper.GetFullPath(Pasta.Temporaria, $"gravacao_{DateTime.Now.Ticks}.mp4");
            _camera.Preparado += (s, e) =>
            {
                _player.Tocar(_video);
                _camera.Gravar();
            };
            _camera.Configurar(_gravacao);
            _camera.IniciarCamera();
        }

        async void Player_Fim(object sender, EventArgs e)
        {
            if (_gravar)
            {
                _camera.Parar();
                await ProcessarGravacao();
            }
            await Fechar();
        }

        /// <summary>
        /// Stores the recording, sends it, follows its processing to the end and downloads the
        /// processed video and its thumbnail.
        /// </summary>
        async Task ProcessarGravacao()
        {
            try
            {
                Uteis.MostrarAguarde();
                var bll = Injector.Resolver<IMeuVideoBll>();
                var usuario = ContextoRenvonor.UsuarioLogado;
                var meuVideo = await bll.Criar(_gravacao, _episodio, _camera.Resolucao, usuario.Token, _camera.Tempo.TotalSeconds);
                await bll.SubirVideo(meuVideo, _cancelar.Token, meuVideo.EndVideoOriginal, meuVideo.NumeroEpisodio, _camera.Resolucao, usuario);
                while (meuVideo.Situacao != Convert.ToInt32(SituacaoVideo.Concluido))
                {
                    await Task.Delay(500, _cancelar.Token);
                    await bll.AtualizarSituacao(meuVideo);
                }
                await bll.BaixarVideoProcessado(meuVideo, _cancelar.Token);
            }
            catch (Exception erro) when (erro is OperationCanceledException || _cancelar.IsCancellationRequested)
            {
                // Back cancels the upload and the rest; what fails because of it shows nothing.
            }
            catch (Exception erro)
            {
                await Uteis.MostrarExcessao(erro);
            }
            finally
            {
                Uteis.OcultarAguarde();
            }
        }

        async Task Fechar()
        {
            if (_fechando)
                return;

            _fechando = true;
            _player.Parar();
            _camera?.Parar();
            await Navigation.PopModalAsync();
            _fechado.TrySetResult(true);
        }

        protected override bool OnBackButtonPressed()
        {
            _cancelar.Cancel();
            _ = Fechar();
            return true;
        }
    }
}
