/*
 * Hosts a login panel and a children-data panel, showing one at a time and reporting each outcome
 * to the page through three events. Email/password, anonymous and Facebook entry come in through
 * the login panel's events. Asking to create an account, or a Facebook login with no linked
 * account, stores the login data and switches to the children panel. Completing that panel either
 * reports an existing account with null, or adds the children data to the stored login data and
 * creates the user.
 */
using System;
using Acr.UserDialogs;
using RenvoNor.Core.DTO;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile.Utils;
using Renvonor.Ioc.Injection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoNor.Mobile.Views {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class Entrada : ContentView {

        #region Eventos 
        /// <summary>
        /// Raised with the user the login returned, or with null when the login call returns no
        /// user.
        /// </summary>
        public EventHandler<Usuario> Login_Concluido;
        public EventHandler LoginAnonimo_Concluido;
        public EventHandler<Usuario> DadosFilhos_Concluido;
        #endregion

        #region Variaveis 
        /// <summary>
        /// Set only in VLogin_Criar and read by VDadosFilhos_Concluido, so the children panel must
        /// be reached through the create path before it completes.
        /// </summary>
        private LoginUsuarioDTO usuarioDTO;
        #endregion

        #region Publicas
        /// <summary>
        /// Write-only; the value is passed straight to the login panel.
        /// </summary>
        public bool LoginObrigatorio {
            set {
                vLogin.LoginObrigatorio = value;
            }
        }
        #endregion

        #region Contrutores 
        public Entrada() {
            InitializeComponent();
            ConfiguraEventos();
        }
        #endregion

        public void ConfiguraEventos() {
            vDadosFilhos.Concluido += VDadosFilhos_Concluido;
            vDadosFilhos.Voltar += VDadosFilhos_Voltar;
            vDadosFilhos.Descer += VDadosFilhos_Descer;
            vLogin.Criar += VLogin_Criar;
            vLogin.Entrar += VLogin_Entrar;
            vLogin.FacebookCriar += VLogin_FacebookCriar;
        }

        /// <summary>
        /// Also called directly from the Facebook path, so usuarioDTO may hold the Facebook data,
        /// including its token.
        /// </summary>
        void VLogin_Criar(object sender, LoginUsuarioDTO dto) {
            vLogin.IsVisible = false;
            vDadosFilhos.IsVisible = true;
            usuarioDTO = dto;
        }

        public async void VLogin_Entrar(object sender, LoginUsuarioDTO dto) {
            // The loading dialog is disposed when the block exits, whether by the anonymous
            // return, normal completion or a caught exception.
            using (UserDialogs.Instance.Loading("Efetuando Login...", null, null, true, MaskType.Gradient)) {
                try {

                    // An anonymous login skips the user service, and the host receives no
                    // arguments.
                    if (dto.Anonimo) {
                        Device.BeginInvokeOnMainThread(() => {
                            LoginAnonimo_Concluido?.Invoke(this, null);
                        });

                        return;
                    }

                    var novoUsuario = await Injector.Resolver<IUsuarioBll>().Login(dto.Email, dto.Senha);
                    if (novoUsuario != null) {
                        // The logged user context is refreshed before the host is notified.
                        await ContextoRenvonor.ObterUsuarioLogado();
                        Login_Concluido?.Invoke(this, novoUsuario);
                    }
                    else {
                        Login_Concluido?.Invoke(this, null);
                    }
                }
                catch (Exception exc) {
                    await Uteis.MostrarExcessao(exc);
                }
            }
        }

        public async void VDadosFilhos_Concluido(object sender, LoginUsuarioDTO dto) {
            try {
                Uteis.MostrarAguarde();

                // If the stored credentials already exist, no account is created and the host
                // receives null instead of a user.
                if (await Injector.Resolver<IUsuarioBll>().VerificarUsuarioExiste(usuarioDTO.Email,usuarioDTO.Senha)) {
                    Uteis.OcultarAguarde();
                    Device.BeginInvokeOnMainThread(() => {
                        DadosFilhos_Concluido?.Invoke(this, null);
                    });
                }
                else {
                    // Only the age and access key come from the children panel; email, password
                    // and the rest come from the stored login data.
                    usuarioDTO.IdadeFilhos = dto.IdadeFilhos;
                    usuarioDTO.ChaveAcesso = dto.ChaveAcesso;
                    var usuario = await Injector.Resolver<IUsuarioBll>().Criar(usuarioDTO);

                   
                    Uteis.OcultarAguarde();

                    Device.BeginInvokeOnMainThread(() => {
                        DadosFilhos_Concluido?.Invoke(this, usuario);
                    });
                }
            }
            catch (Exception exception) {
                // The wait indicator shown at the start is hidden before the error, because a
                // failure can happen while it is up.
                Uteis.OcultarAguarde();
                await Uteis.MostrarExcessao(exception);
            }
        }

        void VDadosFilhos_Voltar(object sender, EventArgs e) {
            vLogin.IsVisible = true;
            vDadosFilhos.IsVisible = false;
        }

        void VDadosFilhos_Descer(object sender, EventArgs e) {
            // The scroll task is not awaited.
            svScroll.ScrollToAsync(vDadosFilhos, ScrollToPosition.End, true);
        }

        public async void VLogin_FacebookCriar(object sender, LoginUsuarioDTO dto) {
            using (UserDialogs.Instance.Loading("Efetuando Login...", null, null, true, MaskType.Gradient)) {
                try {

                    // Without a Facebook token the error is shown and the view stays on the login
                    // panel.
                    if (dto == null || dto.Token == null) {
                        await DialogService.Instance.ShowError("Usuário não encontrado ! Verifique se as informações do Facebook foram informados corretamente !", "Atenção", "OK", () => { });
                        return;
                    }

                    var UsuarioLogin = await Injector.Resolver<IUsuarioBll>().LoginFacebook(dto.Email);
                    // The account must exist and also carry a Facebook token; otherwise the flow
                    // moves on to account creation.
                    if (UsuarioLogin != null && UsuarioLogin.FacebookToken != null) {
                        await ContextoRenvonor.ObterUsuarioLogado();
                        Login_Concluido?.Invoke(this, UsuarioLogin);
                    }
                    else {
                        VLogin_Criar(sender,dto);
                    }
                }
                catch (Exception exc) {
                    await Uteis.MostrarExcessao(exc);
                }
            }
        }
    }
}
