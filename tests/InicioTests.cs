/*
 * Checks the app's start-up end to end through MainActivity. Each test first resets to a fresh
 * installation with Tela.NovaInstalacao and may store a signed-in user or videos. It then launches
 * with Tela.Iniciar and polls the screen with Tela.Esperar, or the database with
 * Ambiente.Aguardar. Order matters: rows written before Iniciar are what start-up reads, while a
 * video added after start appears only once the activity resumes.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Plugin.SimpleAudioPlayer;
using RenvoNor.Core.DTO;
using RenvoNor.Datasource.Repository.Base;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile.Android;
using RenvoNor.Mobile.Helpers;
using RenvoNor.Mobile.Pages;
using RenvoNor.Mobile.ViewModels;
using Renvonor.Ioc.Injection;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Xamarin.Forms;
using Xunit;

namespace RenvoNor.Tests
{
    /// <summary>
    /// The app's start through MainActivity on the Android stand-in.
    /// </summary>
    public class InicioTests
    {
        [Fact]
        public async Task Inicio_CriaBancoSemeiaTocaMusicaEMostraLogin()
        {
            // A fresh installation makes the database file and the episode 1 rows come from this
            // start, not from an earlier test.
            Tela.NovaInstalacao();
            Tela.Iniciar();

            Assert.True(File.Exists(Path.Combine(Ambiente.Home, "Documents", "renvonor", "renvonor.db")));
            // The count is polled rather than asserted once, so that episode 1 may finish getting
            // its five Arquivo rows after Iniciar returns.
            await Ambiente.Aguardar(async () => await Injector.Resolver<IPersistenceBase<Arquivo>>().Count(a => a.NumeroEpisodio == 1) == 5);
            Assert.True(CrossSimpleAudioPlayer.Current.IsPlaying);
            // With no stored user, vEntrada (the area that holds vLogin) stays visible.
            Tela.Esperar(() => Tela.Achar<View>(Tela.Principal, "vEntrada").IsVisible);
        }

        [Fact]
        public async Task Inicio_ComUsuarioGuardado_OcultaLoginECarregaSeusVideos()
        {
            Tela.NovaInstalacao();
            // Stored before Iniciar, so start-up finds a signed-in user and hides vEntrada.
            var usuario = Tela.UsuarioGuardado();
            var videos = Injector.Resolver<IPersistenceBase<MeuVideo>>();
            // One video has this user's token and one has another token. Each points to a file
            // written just above. Only the first belongs in the strip, hence the expected child
            // count of 1.
            foreach (var token in new[] { usuario.Token, "de-outro-usuario" })
            {
                var arquivo = Path.Combine(Ambiente.Home, token + ".mp4");
                File.WriteAllText(arquivo, "video");
                await videos.Insert(new MeuVideo { TokenUsuario = token, Situacao = 1, EndVideoLocal = arquivo, EndMiniaturaLocal = arquivo });
            }

            Tela.Iniciar();

            Tela.Esperar(() => !Tela.Achar<View>(Tela.Principal, "vEntrada").IsVisible
                && Tela.Achar<StackLayout>(Tela.Principal, "vMeusVideos", "slMeusVideos").Children.Count == 1);
            Assert.True(Tela.Achar<View>(Tela.Principal, "vMeusVideos").IsVisible);
        }

        [Fact]
        public void Facebook_CallbacksDaMainActivityEntregamOLogin()
        {
            Tela.NovaInstalacao();
            var activity = Tela.Iniciar();
            LoginUsuarioDTO recebido = null;
            // Logar clears recebido first, so each call waits for a new callback instead of
            // returning at once on the previous result.
            void Logar() { recebido = null; Tela.NaTela(() => DSHelper.FacebookAdapter.Logar(dto => recebido = dto)); Tela.Esperar(() => recebido != null); }

            // The account on LoginManager decides the outcome: a full account yields a DTO
            // carrying its fields, and null yields a cancelled one.
            LoginManager.Instance.Account = new FacebookAccount
            {
                UserId = "42", Token = "tk", Name = "Ana", Email = "ana@teste.com",
                Expires = new DateTime(2030, 1, 1, 0, 0, 0, DateTimeKind.Utc)
            };
            Logar();
            Assert.Equal(("42", "tk", "public_profile;email", "Ana", "ana@teste.com"),
                (recebido.IdUsuario, recebido.Token, recebido.Permissoes, recebido.Nome, recebido.Email));
            // The expiry date arrives unchanged as UTC.
            Assert.Equal(new DateTime(2030, 1, 1, 0, 0, 0, DateTimeKind.Utc), recebido.DataExpiracao);

            LoginManager.Instance.Account = null;
            Logar();
            Assert.True(recebido.Cancelado);

            recebido = null;
            // An error sent through the activity's OnError also reaches the login callback as a
            // cancelled DTO. NaTela waits for idle, so recebido is already set when the assert
            // runs.
            Tela.NaTela(() => activity.OnError(new FacebookException("falhou")));
            Assert.True(recebido.Cancelado);

            // Worked value: 86,400,000 ms is 86,400 s, which is one day, so FromUnixTime takes
            // milliseconds and returns 1970-01-02 UTC.
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), MainActivity.FromUnixTime(86400000));
        }

        [Fact]
        public void Carrossel_CriaUmCartaoPorEpisodioComToquesLigados()
        {
            Tela.NovaInstalacao();
            Tela.UsuarioGuardado();
            // NovoProcesso sets 300 ms as the default duration. One minute keeps the player page
            // on top long enough for the test to observe it before pressing back.
            global::Android.Widget.VideoView.Duration = TimeSpan.FromMinutes(1);
            var activity = Tela.Iniciar();

            // Cards are built by the Android adapter after start. Four are expected, for episodes
            // 1 to 4 in that order.
            Tela.Esperar(() => Tela.Cartoes().Length == 4);
            var cartoes = Tela.Cartoes();
            Assert.Equal(new[] { 1, 2, 3, 4 }, cartoes.Select(c => ((EpisodioVM)c.BindingContext).Numero));

            // Not waited on, because the player keeps running; the page change is polled instead.
            Tela.Tocar(cartoes[0], Tela.Achar<TapGestureRecognizer>(cartoes[0], "tapPlay"), aguardar: false);
            Tela.Esperar(() => Tela.PaginaNoTopo(activity) is Player);
            Instrumentation.SendBackKey(activity);
            Tela.Esperar(() => Tela.PaginaNoTopo(activity) is Principal);
        }
    
        [Fact]
        public async Task DormirEVoltar_ParaAMusicaERecarregaMeusVideos()
        {
            Tela.NovaInstalacao();
            var usuario = Tela.UsuarioGuardado();
            var activity = Tela.Iniciar();
            Tela.Esperar(() => Tela.Cartoes().Length == 4);
            // Kept so the test can later check that reloading purchases while paused leaves the
            // same ItemsSource instance in place.
            var carrossel = Tela.Achar<RenvoNor.Mobile.Extensoes.CarouselViewControl>(Tela.Principal, "vEpisodios", "carrosel");
            var episodios = carrossel.ItemsSource;

            // Pausing the activity must stop the background music.
            Instrumentation.CallActivityOnPause(activity);
            Assert.False(CrossSimpleAudioPlayer.Current.IsPlaying);
            Tela.NaTela(async () => await Tela.Principal.LoadPurchaseEpisodes());
            Assert.Same(episodios, carrossel.ItemsSource);

            var arquivo = Path.Combine(Ambiente.Home, "novo.mp4");
            File.WriteAllText(arquivo, "video");
            await Injector.Resolver<IPersistenceBase<MeuVideo>>().Insert(new MeuVideo { TokenUsuario = usuario.Token, Situacao = 1, EndVideoLocal = arquivo, EndMiniaturaLocal = arquivo });
            // The video was inserted while paused, so the strip stays empty until a resume reloads
            // it.
            Assert.Empty(Tela.FaixaMeusVideos.Children);

            // Resuming restarts the music and reloads the strip, which then shows the new video.
            Instrumentation.CallActivityOnResume(activity);
            Assert.True(CrossSimpleAudioPlayer.Current.IsPlaying);
            Tela.Esperar(() => Tela.FaixaMeusVideos.Children.Count == 1);
        }
    }
}
