/*
 * Turns what the user enters into a LoginUsuarioDTO and raises Entrar, Criar or FacebookCriar with
 * it, firing nothing when no handler is subscribed. E-mail logins must pass Validar, and then the
 * event is raised inside a lambda passed to Uteis.ValidarControleParental. The Facebook button
 * passes FacebookAdapter.Logar through that same call, and the outcome is checked in
 * FacebookLogin. The anonymous link raises Entrar directly.
 */
using RenvoNor.Mobile.Extensoes;
using static RenvoNor.Mobile.Helpers.DSHelper;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenvoNor.Core.DTO;
using RenvoNor.Mobile.Utils;
using RenvoNor.Shared;

namespace RenvoNor.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentView
    {
        public EventHandler<LoginUsuarioDTO> Criar;
        public EventHandler<LoginUsuarioDTO> Entrar;
        public EventHandler<LoginUsuarioDTO> FacebookCriar;

        public Login()
        {
            InitializeComponent();
            ConfiguraEventos();
        }

        /// <summary>
        /// Write-only: true hides the anonymous-entry label so the user must log in or create an
        /// account.
        /// </summary>
        public bool LoginObrigatorio
        {
            set
            {
                lblEntrarSemLogar.IsVisible = !value;
            }
        }


        public void ConfiguraEventos()
        {
            // The Facebook control has a tap recognizer instead of a Clicked event, which is why
            // btnFacebook_Clicked takes a View and a parameter.
            btnFacebook.GestureRecognizers.Add(new TapGestureRecognizer(btnFacebook_Clicked));
            btnFacebook.IsVisible = true;
        }


        protected async void FacebookLogin(LoginUsuarioDTO dto)
        {

            // A cancelled login, which has no e-mail either, gets the message below; a login that
            // came back without the e-mail asks for that permission.
            if (!dto.Cancelado && string.IsNullOrEmpty(dto.Email))
            {
                await DialogService.Instance.ShowMessageBox("Você deve permitir acesso ao seu e-mail, tente novamente.", "Atenção");
                return;

            }

            // Past the first check, an e-mail is present or the login was cancelled; FacebookCriar
            // still needs a token and a user id.
            if (dto.Cancelado || string.IsNullOrEmpty(dto.Token) || string.IsNullOrEmpty(dto.IdUsuario))
            {
                await DialogService.Instance.ShowMessageBox("Não foi possível recuperar seus dados do Facebook, tente novamente.", "Atenção");
                return;
            }

            if (FacebookCriar != null)
                FacebookCriar(this, dto);

        }

        public async Task<bool> Validar()
        {
            string msg = string.Empty;

            if (string.IsNullOrEmpty(txtEmail.Text)
                || txtEmail.Text.IndexOf("@") <= 0
                || txtEmail.Text.IndexOf(".") <= 0)
            {
                msg += " - Informe seu e-mail" + Environment.NewLine;
            }

            if (string.IsNullOrEmpty(txtSenha.Text) || txtSenha.Text.Length < 4)
            {
                msg += " - Informe uma senha com no mínimo 4 caracteres" + Environment.NewLine;
            }

            // Every failure is gathered into one dialog; its callback does nothing, and false is
            // returned afterwards.
            if (!string.IsNullOrEmpty(msg))
            {
                await DialogService.Instance.ShowError(msg, "Atenção", "OK", () =>
                 {
                     return;
                 });
                return false;
            }

            return true;
        }


        protected async void btnFacebook_Clicked(View arg1, object arg2)
        {
            await Uteis.ValidarControleParental(() => {


                // FacebookLogin is the callback that receives the resulting DTO.
                FacebookAdapter.Logar(FacebookLogin);

            });


        }

        protected async void Entrar_Clicked(object sender, EventArgs e)
        {
            if (!await Validar())
            {
                return;
            }

            LoginUsuarioDTO dto = new LoginUsuarioDTO()
            {
                Email = txtEmail.Text,
                Senha = txtSenha.Text
            };

            await Uteis.ValidarControleParental(() => {
                if (Entrar != null)
                    Entrar(this, dto);
            });

        }

        protected async void Criar_Clicked(object sender, EventArgs e)
        {
            if (!await Validar())
            {
                return;
            }

            LoginUsuarioDTO dto = new LoginUsuarioDTO()
            {
                Email = txtEmail.Text,
                Senha = txtSenha.Text
            };

            await Uteis.ValidarControleParental(() => {
                if (Criar != null)
                    Criar(this, dto);
            });

        }

        public void EntrarSemLogar_Tapped(object sender, EventArgs e)
        {
            // Skips Validar and the parental-control call; handlers get a DTO with only Anonimo
            // set.
            LoginUsuarioDTO dto = new LoginUsuarioDTO()
            {
                Anonimo = true
            };
            if (Entrar != null)
                Entrar(this, dto);
        }
    }
}
