/*
 * Runs the app after sign-in and checks the episode carousel, playback, the in-app store and the
 * parents' page. Comprou records purchases on the server for the stored user before Iniciar, so
 * the carousel loads them at start. Tests change the network status, the fake video length,
 * permission answers and store contents to reach each branch, and wait on Tela.Mensagens or on the
 * top page. Assistir_VideoDosAssetsECopiadoAntes points the API URL somewhere else and restores it
 * in finally, because the server is shared.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Plugin.Permissions.Abstractions;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile.Extensoes;
using RenvoNor.Mobile.Helpers;
using RenvoNor.Mobile.Pages;
using RenvoNor.Mobile.ViewModels;
using Renvonor.Ioc.Injection;
using Xamarin.Forms;
using XLabs.Platform.Services;
using Xunit;

namespace RenvoNor.Tests
{
    /// <summary>
    /// The episode carousel, the player, the store and the parents' area, after signing in.
    /// </summary>
    public class EpisodioTests
    {
        /// <summary>
        /// Purchases are recorded synchronously with Wait, so they are on the server before the app
        /// starts; with no arguments it only stores and returns the user.
        /// </summary>
        static Usuario Comprou(params int[] episodios)
        {
            var usuario = Tela.UsuarioGuardado();
            foreach (var numero in episodios)
                Injector.Resolver<IEpisodioCompraApiCore>().AdicionaCompraEpisodio(new EpisodioCompra { NumeroEpisodio = numero, IdUsuario = usuario.CodigoUsuario }).Wait();
            return usuario;
        }

        [Fact]
        public void Carrossel_OnlineMostraCompradosEOfflineOsLocais()
        {
            Tela.NovaInstalacao();
            Comprou(3);
            Tela.Iniciar();
            Tela.Esperar(() => Tela.Cartoes().Length == 4);

            foreach (var cartao in Tela.Cartoes())
            {
                var vm = (EpisodioVM)cartao.BindingContext;
                // Episode 1 counts as unlocked even though only episode 3 was bought; for example,
                // card 2 shows only the purchase button.
                var liberado = vm.Numero == 1 || vm.Numero == 3;
                Assert.Equal((liberado, liberado, liberado, !liberado), (vm.MostrarBotaoVideo, vm.MostrarBotaoClip, vm.MostrarBotaoAtividade, vm.MostrarBotaoCompra));
                // The play area's visibility is read from the view that holds the tapPlay
                // recognizer.
                Assert.Equal(liberado, ((View)Tela.Achar<TapGestureRecognizer>(cartao, "tapPlay").Parent).IsVisible);
            }

            Tela.NovoProcesso();
            Tela.Rede.Status = NetworkStatus.NotReachable;
            Tela.Iniciar();
            Tela.Esperar(() => Tela.Cartoes().Length == 1);
            var local = (EpisodioVM)Tela.Cartoes()[0].BindingContext;
            // Offline after a restart, only episode 1 is left, and its video plays from the app's
            // assets.
            Assert.Equal((1, true, false, "assets://episodio_1_video.mp4"), (local.Numero, local.MostrarBotaoVideo, local.MostrarBotaoCompra, local.LocalVideo));
            Assert.StartsWith(" Não foi encontrado nenhuma conexão com a internet !", Tela.Mensagens.Last());
        }

        [Fact]
        public void Assistir_VideoClipeEAtividade()
        {
            Tela.NovaInstalacao();
            Comprou(3);
            var activity = Tela.Iniciar();
            Tela.Esperar(() => Tela.Cartoes().Length == 4);

            // The video plays and the player closes at its end.
            global::Android.Widget.VideoView.Duration = TimeSpan.FromSeconds(3);
            // A fake length of 3 seconds lets the player reach its end and close by itself.
            Tela.TocarNoCartao(1, "tapPlay", aguardar: false);
            Tela.Esperar(() => Tela.VideoTocando(activity)?.EndsWith("/midia/1/video.mp4") == true);
            Tela.Esperar(() => Tela.PaginaNoTopo(activity) is Principal);

            // The clip and the activity close on back.
            global::Android.Widget.VideoView.Duration = TimeSpan.FromMinutes(1);
            // A one-minute length keeps the clip and the activity playing until the back key
            // closes them.
            foreach (var (toque, midia) in new[] { ("tapPlayClip", "/midia/1/clipe.mp4"), ("tapActivity", "/midia/1/atividade.mp4") })
            {
                Tela.TocarNoCartao(1, toque, aguardar: false);
                Tela.Esperar(() => Tela.VideoTocando(activity)?.EndsWith(midia) == true);
                Instrumentation.SendBackKey(activity);
                Tela.Esperar(() => Tela.PaginaNoTopo(activity) is Principal);
            }

            Tela.TocarNoCartao(3, "tapActivity");
            // Episode 3 is bought but has no activity, so the tap only gives a message.
            Assert.Equal("Esse episódio ainda não tem atividade.", Tela.Mensagens.Last());

            // The refusal's dialog is answered on the main thread, which the tap must leave free.
            Plugin.Permissions.CrossPermissions.Current.Answers[Permission.Camera] = PermissionStatus.Denied;
            // Wait returns false after 20 seconds, so a tap that blocks the main thread fails the
            // test instead of hanging it.
            Assert.True(Task.Run(() => Tela.TocarNoCartao(1, "tapPlayClip")).Wait(TimeSpan.FromSeconds(20)));
            Assert.StartsWith("Você deve permitir acesso à camera", Tela.Mensagens.Last());
            Assert.IsType<Principal>(Tela.PaginaNoTopo(activity));

            Tela.Rede.Status = NetworkStatus.NotReachable;
            Tela.TocarNoCartao(1, "tapPlay");
            // With no network, playing an online episode gives only a message; note the leading
            // space.
            Assert.Equal(" Verifique sua conexão com a internet !", Tela.Mensagens.Last());
        }

        [Fact]
        public void Assistir_VideoDosAssetsECopiadoAntes()
        {
            Tela.NovaInstalacao();
            Tela.UsuarioGuardado();
            Tela.Iniciar();
            // The shared server URL is saved so the finally block can put it back for the tests
            // that follow.
            var servidor = Environment.GetEnvironmentVariable("RENVONOR_API_URL");
            try
            {
                // The server can't be reached: the carousel falls back to the local episode 1.
                Environment.SetEnvironmentVariable("RENVONOR_API_URL", "http://127.0.0.1:9/api");
                Tela.NovoProcesso();
                global::Android.Widget.VideoView.Duration = TimeSpan.FromMinutes(1);
                var activity = Tela.Iniciar();
                Tela.Esperar(() => Tela.Cartoes().Length == 1);

                Tela.TocarNoCartao(1, "tapPlay", aguardar: false);
                Tela.Esperar(() => Tela.VideoTocando(activity) != null);
                var copia = Tela.VideoTocando(activity);
                // The asset video is copied into HOME/cache under its own name, and the player is
                // given that copy.
                Assert.Equal(Path.Combine(Ambiente.Home, "cache", "episodio_1_video.mp4"), copia);
                Assert.True(File.Exists(copia));
                Instrumentation.SendBackKey(activity);
            }
            finally
            {
                Environment.SetEnvironmentVariable("RENVONOR_API_URL", servidor);
            }
        }

        [Fact]
        public async Task Comprar_EpisodioNaLoja()
        {
            Tela.NovaInstalacao();
            var usuario = Comprou();
            var activity = Tela.Iniciar();
            Tela.Esperar(() => Tela.Cartoes().Length == 4);
            var loja = CrossInAppBilling.Current;

            Tela.TocarNoCartao(4, "tapPurchase");
            // Episode 4 cannot be bought at all, so no store page opens.
            Assert.Equal("Episódio ainda não disponível para Compra.", Tela.Mensagens.Last());

            // No products in the store.
            Tela.TocarNoCartao(2, "tapPurchase");
            // With an empty product list, the Purchase page still opens and shows a message; back
            // returns to the carousel.
            Tela.Esperar(() => Tela.PaginaNoTopo(activity) is Purchase && Tela.Mensagens.Last().StartsWith("Não existem produtos para compra !"));
            Instrumentation.SendBackKey(activity);
            Tela.Esperar(() => Tela.PaginaNoTopo(activity) is Principal);

            loja.Products.Add(new InAppBillingProduct { ProductId = "renvonor_episode_2", LocalizedPrice = "R$ 4,99", Description = "Episódio 2" });
            loja.Products.Add(new InAppBillingProduct { ProductId = "renvonor_package_episodes_2_3", LocalizedPrice = "R$ 8,99", Description = "Episódios 2 e 3" });
            Tela.TocarNoCartao(2, "tapPurchase");
            Tela.Esperar(() => Tela.PaginaNoTopo(activity) is Purchase);
            var compra = (Purchase)Tela.PaginaNoTopo(activity);
            var avulso = Tela.Achar<ImageAttribute>(compra, "Check_40Words");
            var pacote = Tela.Achar<ImageAttribute>(compra, "Check_120Words");
            // The package starts selected and the single episode does not, and the single-episode
            // label ends with its price.
            Assert.Equal(("ckbOff.png", "ckbOn.png"), (avulso.Image, pacote.Image));
            Assert.EndsWith("R$ 4,99", Tela.Achar<Label>(compra, "Label_40Words").Text);
            var comprar = (View)Tela.Achar<TapGestureRecognizer>(compra, "tapPurchaseEpisode").Parent;

            // Bought earlier on this store account.
            Tela.Tocar(avulso);
            // An earlier purchase of the same product on the store account stops a new one.
            loja.Purchases.Add(new InAppBillingPurchase { ProductId = "renvonor_episode_2", PurchaseToken = "antiga" });
            Tela.Tocar(comprar);
            Assert.Equal("Você já adquiriu esse episódio.", Tela.Mensagens.Last());
            loja.Purchases.Clear();

            // Unpaid: nothing is recorded.
            Tela.Tocar(comprar);
            // Without PaidProducts the store does not pay, and the server records nothing.
            Assert.Empty(await Injector.Resolver<IEpisodioApiCore>().ListarEpisodioPorUsuario(usuario.CodigoUsuario));

            // Paid: the package's episodes are recorded, the page closes and the carousel reloads.
            Tela.Tocar(pacote);
            loja.PaidProducts.Add("renvonor_package_episodes_2_3");
            Tela.Tocar(comprar);
            // The reload is done when only episode 4 still shows a purchase button.
            Tela.Esperar(() => Tela.PaginaNoTopo(activity) is Principal && Tela.Cartoes().All(c => !((EpisodioVM)c.BindingContext).MostrarBotaoCompra || ((EpisodioVM)c.BindingContext).Numero == 4));
            Assert.StartsWith("Compra Efetuada com Sucesso.", Tela.Mensagens.Last());
            Assert.Equal(new[] { 2, 3 }, (await Injector.Resolver<IEpisodioApiCore>().ListarEpisodioPorUsuario(usuario.CodigoUsuario)).Select(e => e.Numero));

            // After the reload a tap still runs its action once.
            var mensagens = Tela.Mensagens.Length;
            Tela.TocarNoCartao(3, "tapActivity");
            // Exactly one new message shows that the tap ran its action a single time after the
            // reload.
            Assert.Equal(mensagens + 1, Tela.Mensagens.Length);

            new InAppBillingHelper().ConsumeProductsToBuyAgain();
            // The test polls, because the store's purchase list may only empty after the call
            // returns.
            await Ambiente.Aguardar(() => Task.FromResult(loja.Purchases.Count == 0));
        }

        [Fact]
        public void AreaDosPais_AbreAPaginaComOToken()
        {
            Tela.NovaInstalacao();
            var usuario = Tela.UsuarioGuardado();
            var activity = Tela.Iniciar();
            Tela.Esperar(() => Tela.Cartoes().Length == 4);
            var pais = Tela.Achar<Image>(Tela.Principal, "btnPais");

            Tela.Rede.Status = NetworkStatus.NotReachable;
            Tela.Tocar(pais);
            // Offline, the parents' button only warns and opens no page.
            Assert.Equal("Verifique seu acesso à internet", Tela.Mensagens.Last());

            Tela.Rede.Status = NetworkStatus.ReachableViaWiFiNetwork;
            Tela.Tocar(pais);
            var pagina = Assert.IsType<RenvoNor.Mobile.Pages.WebView>(Tela.PaginaNoTopo(activity));
            // The page URL is the API base followed by /comum/redir/pais?token= and the user's
            // token.
            Assert.Equal(Environment.GetEnvironmentVariable("RENVONOR_API_URL") + "/comum/redir/pais?token=" + usuario.Token, pagina.Url);

            using (var cliente = new System.Net.Http.HttpClient())
            {
                Assert.Contains(usuario.Email, cliente.GetStringAsync(pagina.Url).Result);
                var desconhecido = cliente.GetAsync(pagina.Url.Replace(usuario.Token, "desconhecido")).Result;
                // The page shows the user's e-mail, and the same URL with an unknown token gets
                // 401.
                Assert.Equal(System.Net.HttpStatusCode.Unauthorized, desconhecido.StatusCode);
            }
        }
    }
}
