/*
 * Drives the sign-in panel through the Tela helpers, as a user would, by typing, clicking and
 * tapping named controls. Each test starts with NovaInstalacao and Iniciar, then checks what the
 * user sees in Tela.Mensagens and in panel visibility. Where an existing account is needed,
 * UsuarioGuardado provides its e-mail before a second NovaInstalacao. SignedIn is the shared end
 * condition: the entry panel is hidden, the logged-in user has the given e-mail, and the carousel
 * shows four cards.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Base;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile.Extensoes;
using RenvoNor.Mobile.Utils;
using Renvonor.Ioc.Injection;
using Xamarin.Facebook.Login;
using Xamarin.Forms;
using Xunit;

namespace RenvoNor.Tests
{
    /// <summary>
    /// The login panel: e-mail and password, a new account, Facebook, and no account.
    /// </summary>
    public class ContaTests
    {
        /// <summary>
        /// A Guid-based e-mail, so new accounts never collide on the server that all tests share.
        /// </summary>
        static string NovoEmail() => $"{Guid.NewGuid():N}@teste.com";

        /// <summary>
        /// Fills the login panel's e-mail and password entries, found by their names.
        /// </summary>
        static void Preencher(string email, string senha)
        {
            Tela.Digitar(Tela.Achar<Entry>(Tela.Login, "txtEmail"), email);
            Tela.Digitar(Tela.Achar<Entry>(Tela.Login, "txtSenha"), senha);
        }

        /// <summary>
        /// These buttons are found by their visible text rather than by a name, so the text must
        /// match exactly, arrow included.
        /// </summary>
        static Button Botao(Element raiz, string texto) => Tela.Buscar<Button>(raiz, b => b.Text == texto);

        /// <summary>
        /// Age choices are ImageAttribute items found by their IntValue and tapped; tapping the
        /// same age twice removes it again (see Criar_ContaComIdadesEChave).
        /// </summary>
        static void Idade(int idade) => Tela.Tocar(Tela.Buscar<ImageAttribute>(Tela.DadosFilhos, i => i.IntValue == idade));

        /// <summary>
        /// Waits rather than asserts, because sign-in finishes after the click returns.
        /// </summary>
        static void SignedIn(string email) =>
            Tela.Esperar(() => !Tela.Entrada.IsVisible && ContextoRenvonor.UsuarioLogado?.Email == email && Tela.Cartoes().Length == 4);

        [Fact]
        public void Entrar_ComEmailESenha()
        {
            Tela.NovaInstalacao();
            var email = Tela.UsuarioGuardado().Email;
            // The second NovaInstalacao keeps only the e-mail of the account just stored, so the
            // sign-in below starts on a new installation.
            Tela.NovaInstalacao();
            Tela.Iniciar();

            Preencher("semarroba", "12");
            Tela.Clicar(Tela.Achar<Button>(Tela.Login, "btnEntrar"));
            // Both problems, a bad e-mail and a two-character password, arrive in one single
            // message.
            var validacao = Assert.Single(Tela.Mensagens);
            Assert.Contains("Informe seu e-mail", validacao);
            Assert.Contains("no mínimo 4 caracteres", validacao);

            Preencher(email, "errada");
            Tela.Clicar(Tela.Achar<Button>(Tela.Login, "btnEntrar"));
            Assert.StartsWith("Usuário não encontrado !", Tela.Mensagens.Last());
            Assert.True(Tela.Entrada.IsVisible);

            Preencher(email, "1234");
            Tela.Clicar(Tela.Achar<Button>(Tela.Login, "btnEntrar"));
            SignedIn(email);
            // Exactly two messages: the validation one and "not found". The successful sign-in
            // adds none.
            Assert.Equal(2, Tela.Mensagens.Length);
            // The password stored locally is not the one that was typed.
            Assert.NotEqual("1234", Injector.Resolver<IPersistenceBase<Usuario>>().Get(u => u.Email == email).Result.Senha);
        }

        [Fact]
        public async Task Criar_ContaComIdadesEChave()
        {
            Tela.NovaInstalacao();
            Tela.Iniciar();
            var email = NovoEmail();

            Preencher(email, "1234");
            Tela.Clicar(Tela.Achar<Button>(Tela.Login, "btnCriar"));
            // btnCriar does not create the account yet; it swaps the login panel for the
            // children's data form, and Voltar swaps back.
            Assert.True(Tela.DadosFilhos.IsVisible && !Tela.Login.IsVisible);
            Tela.Clicar(Botao(Tela.DadosFilhos, "⇠ Voltar"));
            Assert.True(Tela.Login.IsVisible && !Tela.DadosFilhos.IsVisible);

            Tela.Clicar(Tela.Achar<Button>(Tela.Login, "btnCriar"));
            // Ages 5, 2, 7 and 7 again: the second 7 cancels the first, so the server keeps "5,2"
            // in the order they were tapped.
            Idade(5);
            Idade(2);
            Idade(7);
            Idade(7);
            Tela.Digitar(Tela.Achar<Entry>(Tela.DadosFilhos, "txtChave"), "CHAVE-1");
            Tela.Clicar(Botao(Tela.DadosFilhos, "OK"));
            SignedIn(email);

            var noServidor = await Injector.Resolver<IUsuarioAcessoApiCore>().Login(new Usuario { Email = email, Senha = "1234" });
            // The ages and the access key are read back from the server, not from the device.
            Assert.Equal(("5,2", "CHAVE-1"), (noServidor.IdadeFilhos, noServidor.ChaveAcesso));

            // The same e-mail again, on another device.
            Tela.NovaInstalacao();
            Tela.Iniciar();
            Preencher(email, "1234");
            Tela.Clicar(Tela.Achar<Button>(Tela.Login, "btnCriar"));
            Tela.Clicar(Botao(Tela.DadosFilhos, "OK"));
            // Creating the same e-mail again fails only at OK, after the form, and the user stays
            // on the entry panel.
            Tela.Esperar(() => Tela.Mensagens.Any(m => m.StartsWith("Não foi possível criar um novo usuário")));
            Assert.True(Tela.Entrada.IsVisible);
        }

        [Fact]
        public void Facebook_EntraCriaOuAvisa()
        {
            Tela.NovaInstalacao();
            Tela.Iniciar();
            var email = NovoEmail();
            void Facebook(FacebookAccount conta)
            {
                // The account the Facebook login will return is set before the tap; null stands
                // for a login that returns no data.
                LoginManager.Instance.Account = conta;
                Tela.Tocar(Tela.Achar<Image>(Tela.Login, "btnFacebook"));
            }
            FacebookAccount Conta(params string[] permissoes) =>
                new FacebookAccount { UserId = "7", Token = "fb-token", Name = "Bia", Email = email, Permissions = permissoes };

            Facebook(null);
            Tela.Esperar(() => Tela.Mensagens.LastOrDefault() == "Não foi possível recuperar seus dados do Facebook, tente novamente.");
            Facebook(Conta("public_profile"));
            // Granting public_profile without email is refused with its own message.
            Tela.Esperar(() => Tela.Mensagens.LastOrDefault() == "Você deve permitir acesso ao seu e-mail, tente novamente.");

            // An account the server doesn't know goes on to the ages form, then is created.
            Facebook(Conta("public_profile", "email"));
            Tela.Esperar(() => Tela.DadosFilhos.IsVisible);
            Idade(3);
            Tela.Clicar(Botao(Tela.DadosFilhos, "OK"));
            SignedIn(email);

            // Known now: another device signs in straight away.
            Tela.NovaInstalacao();
            Tela.Iniciar();
            Facebook(Conta("public_profile", "email"));
            SignedIn(email);
            // The Facebook token of the second device's login is kept on the logged-in user.
            Assert.Equal("fb-token", ContextoRenvonor.UsuarioLogado.FacebookToken);
        }

        [Fact]
        public void SemLogin_RecusadoNoAndroid()
        {
            Tela.NovaInstalacao();
            Tela.Iniciar();

            var semLogar = Tela.Achar<Label>(Tela.Login, "lblEntrarSemLogar");
            // The "enter without login" label is shown, but tapping it on Android only gives a
            // refusal message.
            Assert.True(semLogar.IsVisible);
            Tela.Tocar(semLogar);
            Tela.Esperar(() => Tela.Mensagens.LastOrDefault() == "Não é permitido Login anônimo para usuários Android !");
            Assert.True(Tela.Entrada.IsVisible);
        }

        [Fact]
        public void Reinicio_RestauraOUsuarioLogado()
        {
            Tela.NovaInstalacao();
            var email = Tela.UsuarioGuardado().Email;
            Tela.NovaInstalacao();
            Tela.Iniciar();
            Preencher(email, "1234");
            Tela.Clicar(Tela.Achar<Button>(Tela.Login, "btnEntrar"));
            SignedIn(email);

            // NovoProcesso plus Iniciar restarts the app without a new install; the user is signed
            // in again without typing anything.
            Tela.NovoProcesso();
            Tela.Iniciar();
            SignedIn(email);
        }
    }
}
