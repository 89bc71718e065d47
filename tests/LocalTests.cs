/*
 * Exercises the local data layer directly, without launching the activity. Each test starts from
 * an empty database with Ambiente.NovoBanco and resolves repositories and business objects through
 * Injector. Together they pin down basic reads and writes on DadosApp, the one-time seeding of
 * episode 1, and how IEpisodioBll lists episodes and fills their file paths. They also cover the
 * rebuilding of incomplete file sets and queries through IArquivoBll and IDadosAppBll. Writes that
 * may finish later are polled with Ambiente.Aguardar before asserting.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Base;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile;
using Renvonor.Ioc.Injection;
using Xunit;

namespace RenvoNor.Tests
{
    public class LocalTests
    {
        /// <summary>
        /// Resolved again on every read instead of being cached in a field.
        /// </summary>
        static IPersistenceBase<Arquivo> Arquivos => Injector.Resolver<IPersistenceBase<Arquivo>>();

        [Fact]
        public async Task BancoLocal_CriaTabelasEGravaLeAtualizaExclui()
        {
            Ambiente.NovoBanco();

            var dados = Injector.Resolver<IPersistenceBase<DadosApp>>();
            var linha = new DadosApp { VersaoAtual = 1, TokenUsuario = "a" };
            await dados.Insert(linha);
            // Checked after the first insert, which is the point where the test expects the
            // database file to exist.
            Assert.True(File.Exists(Path.Combine(Ambiente.Home, "Documents", "renvonor", "renvonor.db")));
            linha.TokenUsuario = "b";
            await dados.Update(linha);
            // Get with a key reads back the updated value, and Count still sees a single row.
            Assert.Equal("b", (await dados.Get(linha.Codigo)).TokenUsuario);
            Assert.Equal(1, await dados.Count());
            await dados.Delete(linha);
            // Get with no arguments returns every row, and none remain after the delete.
            Assert.Empty(await dados.Get());
        }

        [Fact]
        public async Task Episodio1Gratis_SemeiaUmaVez()
        {
            Ambiente.NovoBanco();
            EpisodeFreeHelper.InsereEpisodio1Gratis();
            await Ambiente.Aguardar(async () => await Arquivos.Count() == 5);
            // The second call must not add rows. It may write in the background, so the fixed 300
            // ms delay gives it time before the count is checked.
            EpisodeFreeHelper.InsereEpisodio1Gratis();
            await Task.Delay(300);

            Assert.Equal(5, await Arquivos.Count(a => a.NumeroEpisodio == 1));
            // Seeding also creates exactly one Episodio: number 1, active.
            var episodio = Assert.Single(await Injector.Resolver<IPersistenceBase<Episodio>>().Get());
            Assert.True(episodio.Numero == 1 && episodio.Ativo);
        }

        [Fact]
        public async Task EpisodioBll_ListaLocalECarregaArquivos()
        {
            Ambiente.NovoBanco();
            var episodios = Injector.Resolver<IPersistenceBase<Episodio>>();
            // Episode 2 is inactive and episode 3 active. ListarEpisodiosLocal is expected to
            // return only the active ones, 3 then 1.
            await episodios.Insert(new Episodio { Numero = 3, Ativo = true });
            await episodios.Insert(new Episodio { Numero = 2, Ativo = false });
            EpisodeFreeHelper.InsereEpisodio1Gratis();
            await Ambiente.Aguardar(async () => await Arquivos.Count() == 5);
            var bll = Injector.Resolver<IEpisodioBll>();

            var locais = await bll.ListarEpisodiosLocal();
            Assert.Equal(new[] { 3, 1 }, locais.Select(e => e.Numero));

            // Stored files give true; an episode without files gets the bundled fallback.
            Assert.True(await bll.CarregarInformacoesEpisodio(locais[1]));
            Assert.Equal("assets://episodio_1_clipe.mp4", locais[1].LocalClip);
            Assert.Equal("episodio_1_imagem.png", locais[1].LocalImagem);
            // locais[0] is episode 3, which has no files. It returns false and falls back to
            // episode 1's bundled video.
            Assert.False(await bll.CarregarInformacoesEpisodio(locais[0]));
            Assert.Equal("assets://episodio_1_video.mp4", locais[0].LocalVideo);
        }

        [Fact]
        public async Task EpisodioBll_Online_CompletaOsCincoArquivos()
        {
            Ambiente.NovoBanco();
            var bll = Injector.Resolver<IEpisodioBll>();

            // No records: the five defaults are inserted.
            await bll.CarregarInformacoesEpisodioOnline(new Episodio { Numero = 4 });
            Assert.Equal(5, await Arquivos.Count(a => a.NumeroEpisodio == 4));

            // One to four records: replaced by the five defaults.
            await Arquivos.Insert(new Arquivo { NumeroEpisodio = 6, TipoRelacao = 2, UrlLocal = "velho" });
            await bll.CarregarInformacoesEpisodioOnline(new Episodio { Numero = 6 });
            // The replacement may finish after the call returns, so the count of five is polled.
            // The old row with UrlLocal "velho" must then be gone.
            await Ambiente.Aguardar(async () => await Arquivos.Count(a => a.NumeroEpisodio == 6) == 5);
            Assert.Equal(0, await Arquivos.Count(a => a.UrlLocal == "velho"));

            // Five records: each field is read from its kind.
            var episodio = await bll.CarregarInformacoesEpisodioOnline(new Episodio { Numero = 6 });
            // Worked example for episode 6: the clip, video and activity paths end in
            // "6/clipe.mp4", "6/video.mp4" and "6/atividade.mp4", while the image is the bare name
            // "episode6.png".
            Assert.EndsWith("6/clipe.mp4", episodio.LocalClip);
            Assert.EndsWith("6/video.mp4", episodio.LocalVideo);
            Assert.EndsWith("6/atividade.mp4", episodio.LocalAtividade);
            Assert.Equal("episode6.png", episodio.LocalImagem);

            // Five records with one kind twice and another missing: the missing one stays null.
            foreach (var tipo in new[] { 1, 2, 3, 4, 4 })
                await Arquivos.Insert(new Arquivo { NumeroEpisodio = 9, TipoRelacao = tipo, UrlLocal = $"9/{tipo}" });
            episodio = await bll.CarregarInformacoesEpisodioOnline(new Episodio { Numero = 9 });
            // With kinds 1, 2, 3, 4, 4 there are still five rows, so nothing is replaced. The clip
            // takes kind 1's "9/1", and the clip image stays null because its kind 5
            // (imagem_clipe.png, per ObterArquivo below) has no row.
            Assert.Equal(("9/1", null), (episodio.LocalClip, episodio.LocalImagemClipe));
        }

        [Fact]
        public async Task ArquivoBllEDadosAppBll_SobreOBanco()
        {
            Ambiente.NovoBanco();
            var arquivos = Injector.Resolver<IArquivoBll>();
            await arquivos.InsereArquivosEpisodio(new Episodio { Numero = 7 });
            await arquivos.InsereArquivosEpisodio(new Episodio { Numero = 8 });

            Assert.Equal("imagem_clipe.png", arquivos.ObterArquivo(7, 5).Nome);
            // Each InsereArquivosEpisodio call adds five default rows, so episodes 7 and 8 give
            // ten.
            Assert.Equal(10, arquivos.ListarTodosArquivos().Count);
            arquivos.Excluir(7);
            // Excluir is not awaited, so the drop to five rows is polled. Afterwards only episode
            // 8's rows remain.
            await Ambiente.Aguardar(async () => await Arquivos.Count() == 5);
            Assert.All(arquivos.ListarTodosArquivos(), a => Assert.Equal(8, a.NumeroEpisodio));

            var dadosApp = Injector.Resolver<IDadosAppBll>();
            // With no row stored, RecuperaDadosApp returns an object with Codigo 0 rather than
            // null.
            Assert.Equal(0, (await dadosApp.RecuperaDadosApp()).Codigo);
            await Injector.Resolver<IPersistenceBase<DadosApp>>().Insert(new DadosApp { TokenUsuario = "guardado" });
            Assert.Equal("guardado", (await dadosApp.RecuperaDadosApp()).TokenUsuario);
        }
    }
}
