/*
 * Main page that chooses, each time it appears, whether to show the login panel, the user's local
 * videos or the episode carousel. It decides from the shared logged-in user in ContextoRenvonor
 * and a page-local anonymous flag. ConfiguraEventos, run from the constructor, wires the login
 * view, the video list and action views, the parents button and the app sleep/resume hooks, so all
 * later flow arrives through those handlers. A completed login or child registration saves the
 * user to the context and reloads it, fires any pending CallbackLogin, then loads local videos and
 * purchased episodes. Background music follows page visibility and app sleep/resume.
 */
using System;
using System.Threading.Tasks;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile.Helpers;
using RenvoNor.Mobile.Utils;
using Xamarin.Forms;
using RenvoNor.Mobile.Views;
using Xamarin.Forms.Xaml;
using RenvoNor.Datasource.Api;
using RenvoNor.Core.DTO;

namespace RenvoNor.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Principal
    {
        /// <summary>
        /// Set by MostrarLogin, which replaces any earlier value each call, and invoked after a
        /// login completes with a user present in the context.
        /// </summary>
        public Action CallbackLogin;
        /// <summary>
        /// False between app sleep and resume; it gates restarting the music in OnAppearing and
        /// loading purchased episodes.
        /// </summary>
        bool telaAtiva = true;
        /// <summary>
        /// Set only by the iOS anonymous entry and cleared by both real login paths; while true,
        /// OnAppearing keeps the login panel hidden instead of redirecting to login.
        /// </summary>
        bool _isAnonymousLogin;

        public Principal()
        {
            InitializeComponent();
            ConfiguraEventos();
            // Music is prepared once here; OnAppearing and App_OnResume start it, OnDisappearing
            // and App_OnSleep stop it.
            SongHelper.InitSongHelper();
        }

        protected override async void OnAppearing()
        {
            if (telaAtiva)
            {
                SongHelper.StartSong();
            }
            // Three cases: a logged user sees their videos, a non-anonymous visitor goes through
            // the session check that may show login, and an anonymous iOS visitor just keeps login
            // hidden.
            if (ContextoRenvonor.UsuarioLogado != null && ContextoRenvonor.UsuarioLogado.Logado)
            {
                LoadMyVideos();
            }
            else if (_isAnonymousLogin == false)
            {
                await RedirecionaLoginAsync();
            }
            else
            {
                OcultarLogin();
            }
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            SongHelper.StopSong();
            base.OnDisappearing();
        }
        private void App_OnSleep(object sender, EventArgs e)
        {
            SongHelper.StopSong();
            // Cleared after stopping, so LoadPurchaseEpisodes does nothing until the app resumes.
            telaAtiva = false;
        }
        private void App_OnResume(object sender, EventArgs e)
        {
            SongHelper.StartSong();
            telaAtiva = true;
            // Resume reloads only local videos for a logged user; purchased episodes are not
            // reloaded here.
            if (ContextoRenvonor.UsuarioLogado != null && ContextoRenvonor.UsuarioLogado.Logado)
            {
                LoadMyVideos();
            }
        }
        protected async void btnPais_Clicked(View arg1, object arg2)
        {
            try
            {
                if (ContextoRenvonor.IsNetworkConnected())
                {
                    // Outside iOS the parents area opens directly; on iOS the same action is
                    // handed to Uteis.ValidarControleParental.
                    if (Device.RuntimePlatform != Device.iOS)
                    {
                        var token = ContextoRenvonor.UsuarioLogado?.Token;
                        WebView.Abrir(Endpoints.BaseEndpointUrl + "/comum/redir/pais?token=" + token);
                    }
                    else
                    {
                        await Uteis.ValidarControleParental(() =>
                        {
                            var token = ContextoRenvonor.UsuarioLogado?.Token;
                            WebView.Abrir(Endpoints.BaseEndpointUrl + "/comum/redir/pais?token=" + token);
                        });
                    }
                }
                else
                {
                    // Thrown so the catch below reports the offline case through
                    // Uteis.MostrarExcessao like any other error.
                    throw new ExceptionDTO("Verifique seu acesso à internet");
                }
            }
            catch (Exception erro)
            {
                await Uteis.MostrarExcessao(erro);
            }
        }
        public async void VEntrada_Concluido(object sender, Usuario e)
        {
            // Clearing the anonymous flag makes later OnAppearing calls use the normal session
            // checks.
            _isAnonymousLogin = false;
            if (e != null)
            {
                OcultarLogin();
                ContextoRenvonor.SalvarContexto(e);
                // The context is reloaded after saving so UsuarioLogado reflects the stored user;
                // the callback fires only if that reload yields a user.
                await ContextoRenvonor.ObterUsuarioLogado();
                if (ContextoRenvonor.UsuarioLogado != null)
                {
                    CallbackLogin?.Invoke();
                }

                LoadMyVideos();
                // LoadPurchaseEpisodes skips loading when there is no token or the app is asleep.
                await LoadPurchaseEpisodes();
            }
            else
            {
                await DialogService.Instance.ShowError("Usuário não encontrado ! Verifique se o Login/Senha foram digitados corretamente !", "Atenção", "OK", () => { });
            }
        }
        public async void VEntradaAnonimo_Concluido(object sender, EventArgs e)
        {
            // Anonymous entry is allowed only on iOS; the carousel is loaded with true here,
            // whereas LoadPurchaseEpisodes passes false.
            if (Device.RuntimePlatform == Device.iOS)
            {
                _isAnonymousLogin = true;
                OcultarLogin();
                await vEpisodios.LoadCarrousel(true);
            }
            else
            {
                await DialogService.Instance.ShowError("Não é permitido Login anônimo para usuários Android !", "Atenção", "OK", () => { });
            }
        }
        public async void VDadosFilhos_Concluido(object sender, Usuario e)
        {
            _isAnonymousLogin = false;
            if (e != null)
            {
                OcultarLogin();
                ContextoRenvonor.SalvarContexto(e);
                await ContextoRenvonor.ObterUsuarioLogado();
                if (ContextoRenvonor.UsuarioLogado != null)
                {
                    CallbackLogin?.Invoke();
                }

                LoadMyVideos();
                await LoadPurchaseEpisodes();
            }
            else
            {
                // A null user from the registration view is reported as an already existing
                // account.
                await DialogService.Instance.ShowError("Não foi possível criar um novo usuário pois o mesmo já existe na base de dados !", "Atenção", "OK", () => { });
            }
        }

        private void VMeusVideos_OnTap(object sender, MeuVideo e)
        {
            vAcoesMeusVideos.Carregar(e);
        }
        private void VAcoesMeusVideos_OnTapPlay(object sender, MeuVideo e)
        {
            // Plays the video from its local path.
            Player.Show(null, false, e.EndVideoLocal, false, false);
        }
        private void VAcoesMeusVideos_OnTapExcluir(object sender, MeuVideo e)
        {
            vMeusVideos.Excluir(e);
        }
        private void VAcoesMeusVideos_OnTapFacebook(object sender, MeuVideo e)
        {
            if (ContextoRenvonor.IsNetworkConnected())
            {
                // Facebook sharing needs a network connection and goes through the parental check,
                // as the iOS parents button does.
                Uteis.ValidarControleParental(() =>
                {
                    DSHelper.FacebookAdapter.Compartilhar(e.EndVideoLocal);
                });
            }
            else
            {
                DialogService.Instance.ShowMessageBox(" Verifique sua conexão com a internet !", "Atenção");
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so this page cannot be left with
            // the back button.
            return true;
        }

        #region Metodos

        private async Task RedirecionaLoginAsync()
        {
            // Videos are cleared before the session check so a previous user's list does not stay
            // on screen if login is shown.
            CleanMyVideos();
            await ContextoRenvonor.ObterUsuarioLogado();
            if (ContextoRenvonor.UsuarioLogado != null && ContextoRenvonor.UsuarioLogado.Logado)
            {
                OcultarLogin();
                LoadMyVideos();
                await LoadPurchaseEpisodes();
            }
            else
            {
                // Login is shown as not mandatory, and with no callback, which clears
                // CallbackLogin.
                MostrarLogin(false);
            }
        }
        public void ConfiguraEventos()
        {
            vEntrada.Login_Concluido += VEntrada_Concluido;
            vEntrada.LoginAnonimo_Concluido += VEntradaAnonimo_Concluido;
            vEntrada.DadosFilhos_Concluido += VDadosFilhos_Concluido;
            vMeusVideos.OnTap += VMeusVideos_OnTap;
            vAcoesMeusVideos.OnTapPlay += VAcoesMeusVideos_OnTapPlay;
            vAcoesMeusVideos.OnTapExcluir += VAcoesMeusVideos_OnTapExcluir;
            vAcoesMeusVideos.OnTapFacebook += VAcoesMeusVideos_OnTapFacebook;
            btnPais.GestureRecognizers.Add(new TapGestureRecognizer(btnPais_Clicked));

            App.onSleep += App_OnSleep;
            App.onResume += App_OnResume;

            // Points the app-wide loading hook at this page's activity indicator, replacing any
            // earlier assignment.
            App.Carregando = ConfiguraCarregando;
        }
        public void ConfiguraCarregando(bool carregando)
        {
            aiCarregando.IsRunning = carregando;
            aiCarregando.IsVisible = carregando;
        }
        public void MostrarLogin(bool obrigatorio, Action callbackLogin = null)
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // Tablets use a larger size (0.8 by 0.7) and a lower vertical position (0.80) than
                // phones (0.5 by 0.5 at 0.6).
                AbsoluteLayout.SetLayoutBounds(vEntrada, new Rectangle(0.5, 0.80, 0.8, 0.7));
            }
            else
            {
                AbsoluteLayout.SetLayoutBounds(vEntrada, new Rectangle(0.5, 0.6, 0.5, 0.5));
            }
            vEntrada.IsVisible = true;
            vEntrada.LoginObrigatorio = obrigatorio;
            
            // Episodes stay disabled while the login panel is visible; OcultarLogin re-enables
            // them.
            vEpisodios.IsEnabled = false;
            CallbackLogin = callbackLogin;
            CleanMyVideos();
        }
        public void OcultarLogin()
        {
            vEpisodios.IsEnabled = true;
            vEntrada.IsVisible = false;
        }
        public async Task LoadPurchaseEpisodes()
        {
            // Both a token and an active app are required.
            if (ContextoRenvonor.UsuarioLogado?.Token != null && telaAtiva)
            {
                await vEpisodios.LoadCarrousel(false);
            }
        }
        public void LoadMyVideos()
        {
            vMeusVideos.Carregar();
        }
        public void CleanMyVideos()
        {
            vMeusVideos.CleanMyVideos();
        }

        #endregion
    }
}
