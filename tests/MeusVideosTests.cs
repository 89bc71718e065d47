/*
 * Drives recording and the "my videos" strip through Tela's helpers, checking results both on
 * screen and in the MeuVideo table. Recording from episode 1's card goes through upload and
 * processing and ends back on Principal with one video in the strip. Failure cases cover denied
 * storage permission, anonymous login and a rejected upload. The strip test stores videos in
 * several states before Iniciar, then opens each card's action panel for play, share (offline and
 * online) and delete (declined, then confirmed).
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Base;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile.Helpers;
using RenvoNor.Mobile.Pages;
using RenvoNor.Mobile.ViewModels;
using RenvoNor.Shared.Enums;
using Renvonor.Ioc.Injection;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using XLabs.Platform.Services;
using Xunit;

namespace RenvoNor.Tests
{
    /// <summary>
    /// Recording over a clip, and the strip of my videos with its actions.
    /// </summary>
    public class MeusVideosTests
    {
        /// <summary>
        /// Resolved again on every read, like the repository properties in the other test classes.
        /// </summary>
        static IPersistenceBase<MeuVideo> Videos => Injector.Resolver<IPersistenceBase<MeuVideo>>();

        [Fact]
        public async Task Gravar_SobreOClipeEnviaProcessaEMostraEmMeusVideos()
        {
            Tela.NovaInstalacao();
            var usuario = Tela.UsuarioGuardado();
            var activity = Tela.Iniciar();
            Tela.Esperar(() => Tela.Cartoes().Length == 4);

            // Not waited on, because recording opens pages that stay active. The full chain of
            // record, upload and process gets 60 seconds to bring back Principal with one video.
            Tela.TocarNoCartao(1, "tapRecord", aguardar: false);
            Tela.Esperar(() => Tela.PaginaNoTopo(activity) is Principal && Tela.FaixaMeusVideos.Children.Count == 1, 60);

            var video = Assert.Single(await Videos.Get());
            // The stored row belongs to this user and episode 1, is Concluido, and uses the
            // 400x500 resolution.
            Assert.Equal((usuario.Token, 1, (int)SituacaoVideo.Concluido, (int)Resolucao._400x500), (video.TokenUsuario, video.NumeroEpisodio, video.Situacao, video.Resolucao));
            Assert.True(video.TempoVideo > 0);
            // The final file lives in the MeusVideos folder and has the same contents as the
            // original recording.
            Assert.Equal(DSHelper.FileWrapper.GetPath(Pasta.MeusVideos), Path.GetDirectoryName(video.EndVideoLocal));
            Assert.Equal(File.ReadAllText(video.EndVideoOriginal), File.ReadAllText(video.EndVideoLocal));
            Assert.True(File.Exists(video.EndMiniaturaLocal));

            CrossPermissions.Current.Answers[Permission.Storage] = PermissionStatus.Denied;
            // Storage is denied, so the tap shows the camera-access message and stays on
            // Principal. Task.Run with a 20-second Wait makes a hang fail the test instead of
            // blocking it.
            Assert.True(Task.Run(() => Tela.TocarNoCartao(1, "tapRecord")).Wait(TimeSpan.FromSeconds(20)));
            Assert.StartsWith("Você deve permitir acesso à camera", Tela.Mensagens.Last());
            Assert.IsType<Principal>(Tela.PaginaNoTopo(activity));

            // IsLoginAnonimo is static. Here it blocks recording with a login message, and
            // NovoProcesso resets it for the next test.
            EpisodioVM.IsLoginAnonimo = true;
            Tela.TocarNoCartao(1, "tapRecord");
            Assert.Equal("Para gravar videos é necessário realizar o login !", Tela.Mensagens.Last());
        }

        [Fact]
        public async Task Gravar_EnvioRecusadoMostraOErro()
        {
            Tela.NovaInstalacao();
            // This user is inserted only locally, not created through IUsuarioBll as
            // UsuarioGuardado does. The upload with token "expirado" is expected to be refused.
            await Injector.Resolver<IPersistenceBase<Usuario>>().Insert(new Usuario { Email = "antigo@teste.com", Senha = "1234", Token = "expirado", Logado = true, CodigoUsuario = 999 });
            var activity = Tela.Iniciar();
            Tela.Esperar(() => Tela.Cartoes().Length == 4);

            Tela.TocarNoCartao(1, "tapRecord", aguardar: false);
            Tela.Esperar(() => Tela.Mensagens.Any(m => m.StartsWith("Ocorreu um erro no processamento do vídeo,")), 60);
            // After the error the app returns to Principal, and no video reaches the strip.
            Tela.Esperar(() => Tela.PaginaNoTopo(activity) is Principal && Tela.FaixaMeusVideos.Children.Count == 0);

            // A processed video that can't be fetched fails instead of passing as downloaded.
            await Assert.ThrowsAnyAsync<Exception>(() => Injector.Resolver<IMeuVideoBll>().BaixarVideoProcessado(
                new MeuVideo { Chave = "falha", UrlVideoRemoto = Ambiente.Servidor + "/midia/nao-existe.mp4" }, System.Threading.CancellationToken.None));
        }

        [Fact]
        public async Task MeusVideos_ListaTocaCompartilhaEExclui()
        {
            Tela.NovaInstalacao();
            var usuario = Tela.UsuarioGuardado();
            var pasta = DSHelper.FileWrapper.GetPath(Pasta.MeusVideos);
            // Builds a video row in the MeusVideos folder and writes its video and thumbnail files
            // only when comArquivos is true.
            async Task<MeuVideo> Video(string nome, string token, SituacaoVideo situacao, bool comArquivos)
            {
                var video = new MeuVideo { TokenUsuario = token, Situacao = (int)situacao, NumeroEpisodio = 1, EndVideoLocal = Path.Combine(pasta, nome + ".mp4"), EndMiniaturaLocal = Path.Combine(pasta, nome + ".png") };
                if (comArquivos) { File.WriteAllText(video.EndVideoLocal, nome); File.WriteAllText(video.EndMiniaturaLocal, nome); }
                await Videos.Insert(video);
                return video;
            }
            // Only "meu" should appear in the strip. "apagado" has no files, "de-outro" has
            // another token, and "processando" is not Concluido.
            var meu = await Video("meu", usuario.Token, SituacaoVideo.Concluido, true);
            await Video("apagado", usuario.Token, SituacaoVideo.Concluido, false);
            await Video("de-outro", "outro-token", SituacaoVideo.Concluido, true);
            await Video("processando", usuario.Token, SituacaoVideo.Processando, true);
            global::Android.Widget.VideoView.Duration = TimeSpan.FromMinutes(1);
            var activity = Tela.Iniciar();

            Tela.Esperar(() => Tela.FaixaMeusVideos.Children.Count == 1);
            // One of the four rows is deleted during start-up, leaving three in the table.
            await Ambiente.Aguardar(async () => await Videos.Count() == 3);
            var cartao = (View)Tela.FaixaMeusVideos.Children[0];
            // Finds the named recognizer inside the actions panel and taps the view that holds it,
            // without waiting, as playing and sharing leave things open.
            void Acao(string toque) => Tela.Tocar((View)Tela.Achar<TapGestureRecognizer>(Tela.AcoesMeuVideo, toque).Parent,
                Tela.Achar<TapGestureRecognizer>(Tela.AcoesMeuVideo, toque), aguardar: false);

            // Tapping the card opens the actions panel, and its Fechar button closes it again.
            Tela.Tocar(cartao);
            Assert.True(Tela.AcoesMeuVideo.IsVisible);
            Tela.Clicar(Tela.Buscar<Button>(Tela.AcoesMeuVideo, b => b.Text == "Fechar"));
            Assert.False(Tela.AcoesMeuVideo.IsVisible);

            Tela.Tocar(cartao);
            Acao("tapPlay");
            // Play opens the player on the video's local path.
            Tela.Esperar(() => Tela.VideoTocando(activity) == meu.EndVideoLocal);
            Android.App.Instrumentation.SendBackKey(activity);
            Tela.Esperar(() => Tela.PaginaNoTopo(activity) is Principal);

            Tela.Rede.Status = NetworkStatus.NotReachable;
            Tela.Tocar(cartao);
            Acao("tapCompartilhar");
            // While offline, sharing only shows the connection message; the expected text starts
            // with a space.
            Tela.Esperar(() => Tela.Mensagens.LastOrDefault() == " Verifique sua conexão com a internet !");
            Tela.Rede.Status = NetworkStatus.ReachableViaWiFiNetwork;
            Tela.Tocar(cartao);
            Acao("tapCompartilhar");
            Tela.Esperar(() => activity.StartedIntents.Count == 1);
            var compartilhar = (Intent)activity.StartedIntents[0].Extras[Intent.ExtraIntent];
            Assert.Equal(("com.facebook.katana", "video/*"), (compartilhar.Package, compartilhar.Type));
            Assert.Equal("file://" + meu.EndVideoLocal, compartilhar.Extras[Intent.ExtraStream].ToString());
            // Sharing leaves the local file's contents unchanged.
            Assert.Equal("meu", File.ReadAllText(meu.EndVideoLocal));

            Tela.Dialogos.ConfirmAnswer = false;
            Tela.Tocar(cartao);
            Acao("tapExcluir");
            Tela.Esperar(() => Tela.Mensagens.LastOrDefault() == "Tem certeza que deseja excluir este vídeo?");
            // Declining the confirmation keeps all three rows.
            Assert.Equal(3, await Videos.Count());

            Tela.Dialogos.ConfirmAnswer = true;
            Tela.Tocar(cartao);
            Acao("tapExcluir");
            // Confirming removes the card, hides vMeusVideos once the strip is empty, and deletes
            // the row.
            Tela.Esperar(() => Tela.FaixaMeusVideos.Children.Count == 0 && !Tela.Achar<View>(Tela.Principal, "vMeusVideos").IsVisible);
            Assert.Null(await Videos.Get(meu.Codigo));
        }
    }
}
