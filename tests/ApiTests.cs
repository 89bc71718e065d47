/*
 * Checks the core's API clients and business layers against the in-process server from
 * Ambiente.Servidor. Each test reads Servidor first, which starts the server once for the whole
 * run and sets RENVONOR_API_URL. It then calls NovoBanco for an empty local database under a new
 * HOME. Calling NovoBanco again partway through a test stands for a second device: the local state
 * is gone and only the server remembers the account. The tests run one at a time because of the
 * assembly attribute in Ambiente.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using RenvoNor.Core.DTO;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Base;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Shared.Enums;
using Renvonor.Ioc.Injection;
using Xunit;

namespace RenvoNor.Tests
{
    /// <summary>
    /// Core's calls against the server's replacement.
    /// </summary>
    public class ApiTests
    {
        /// <summary>
        /// The server outlives each test, so every account gets a Guid-based e-mail to keep it from
        /// clashing with accounts made by earlier tests.
        /// </summary>
        static string NovoEmail() => $"{Guid.NewGuid():N}@teste.com";

        [Fact]
        public async Task Conta_CriaEntraVerificaEValidaToken()
        {
            // The value is discarded; reading the property only forces the lazy start, so the
            // variable is set before any service below makes a call.
            _ = Ambiente.Servidor;
            Ambiente.NovoBanco();
            var usuarios = Injector.Resolver<IUsuarioBll>();
            var email = NovoEmail();

            // A fresh e-mail is unknown before Criar, so the check must come back false here.
            Assert.False(await usuarios.VerificarUsuarioExiste(email, "1234"));
            var criado = await usuarios.Criar(new LoginUsuarioDTO { Email = email, Senha = "1234", IdadeFilhos = "3,5" });
            // Criar both registers and signs in: the result is already logged on, with a positive
            // code and a token from the server.
            Assert.True(criado.Logado && criado.CodigoUsuario > 0 && !string.IsNullOrEmpty(criado.Token));
            Assert.True(await usuarios.VerificarUsuarioExiste(email, "1234"));
            // The device keeps only a hash of the password, and a login here is answered from it.
            Assert.NotEqual("1234", criado.Senha);
            Assert.Equal(criado.Token, (await usuarios.Login(email, "1234")).Token);
            // One row after a create plus a login shows that the local login found the existing
            // row instead of adding a second one.
            Assert.Equal(1, await Injector.Resolver<IPersistenceBase<Usuario>>().Count());

            // A new device: the server answers only for the right password.
            Ambiente.NovoBanco();
            // The local database is empty again, so this Login and the next one must be answered
            // by the server.
            Assert.Null(await usuarios.Login(email, "errada"));
            var entrou = await usuarios.Login(email, "1234");
            Assert.Equal(criado.Token, entrou.Token);
            // The ages saved at creation come back from the server unchanged, as the
            // comma-separated string "3,5".
            Assert.Equal("3,5", entrou.IdadeFilhos);

            Ambiente.NovoBanco();
            // LoginFacebook is given only the e-mail; a known address returns the same user code,
            // and an unknown one returns null.
            Assert.Equal(criado.CodigoUsuario, (await usuarios.LoginFacebook(email)).CodigoUsuario);
            Assert.Null(await usuarios.LoginFacebook(NovoEmail()));

            var acesso = Injector.Resolver<IUsuarioAcessoApiCore>();
            // ValidarToken goes to the server; the token issued at creation passes and an unknown
            // string fails.
            Assert.True(await acesso.ValidarToken(criado.Token));
            Assert.False(await acesso.ValidarToken("desconhecido"));
        }

        [Fact]
        public async Task Episodios_ListasECompra()
        {
            _ = Ambiente.Servidor;
            Ambiente.NovoBanco();
            var usuario = await Injector.Resolver<IUsuarioBll>().Criar(new LoginUsuarioDTO { Email = NovoEmail(), Senha = "1234" });
            var bll = Injector.Resolver<IEpisodioBll>();
            var loja = Injector.Resolver<IEpisodioCompraApiCore>();
            var api = Injector.Resolver<IEpisodioApiCore>();

            var disponiveis = await bll.ListaEpisodioDisponivelDownload();
            // The download list holds episodes 1 to 4, and item [1] is episode 2, whose clip URL
            // points at the server's media folder.
            Assert.Equal(new[] { 1, 2, 3, 4 }, disponiveis.Select(e => e.Numero));
            Assert.EndsWith("/midia/2/clipe.mp4", disponiveis[1].LocalClip);
            Assert.True(await api.VerificarEpisodioDisponivel(2));
            // Episode 4 is in the download list above, yet the availability check for it returns
            // false.
            Assert.False(await api.VerificarEpisodioDisponivel(4));
            // A new user owns nothing, so the per-user list starts empty.
            Assert.Empty(await bll.ListaEpisodioDisponivelUsuario(usuario.CodigoUsuario));

            var produtos = await loja.ListarEpisodiosStore(2);
            Assert.Contains(produtos, p => p.IdEpisodioLoja == "renvonor_episode_2");
            var pacote = produtos.Single(p => p.IdEpisodioLoja.Contains("renvonor_package_episodes")).IdEpisodioLoja;
            // The package product found for episode 2 maps back to episodes 2 and 3.
            Assert.Equal(new[] { 2, 3 }, (await loja.ListarEpisodiosByIdProduct(pacote)).Select(p => p.NumeroEpisodio));

            await loja.AdicionaCompraEpisodio(new EpisodioCompra { NumeroEpisodio = 3, IdUsuario = usuario.CodigoUsuario, ProdutoId = "renvonor_episode_3", TokenCompra = "t" });
            var comprados = await bll.ListaEpisodioDisponivelUsuario(usuario.CodigoUsuario);
            // Recording the purchase of episode 3 makes it the user's only available episode.
            Assert.Equal(3, Assert.Single(comprados).Numero);
        }

        [Fact]
        public async Task Video_EnviaProcessaEBaixa()
        {
            _ = Ambiente.Servidor;
            Ambiente.NovoBanco();
            var usuario = await Injector.Resolver<IUsuarioBll>().Criar(new LoginUsuarioDTO { Email = NovoEmail(), Senha = "1234" });
            var processamento = Injector.Resolver<IProcessamentoApiCore>();
            var gravado = new byte[] { 1, 2, 3, 4, 5 };

            // Uploading five bytes for episode 2 returns a record still in the Processando state.
            var video = await processamento.CriarMeuVideo(gravado, "gravado.mp4", 2, usuario, Resolucao._400x500, CancellationToken.None, 12.5);
            Assert.Equal(SituacaoVideo.Processando, video.Situacao);
            Assert.Equal(2, video.NumeroEpisodio);
            // With an unknown token the result, or its Chave, is null; the ?. covers both cases.
            Assert.Null((await processamento.CriarMeuVideo(gravado, "gravado.mp4", 2, new Usuario { Token = "x" }, Resolucao._400x500, CancellationToken.None, 1))?.Chave);
            // A cancelled upload is not sent.
            Assert.Null(await processamento.CriarMeuVideo(gravado, "gravado.mp4", 2, usuario, Resolucao._400x500, new CancellationToken(true), 1));

            await processamento.IniciarProcessamento(video.Chave);
            var pronto = await processamento.ObterSituacaoMeuVideo(video.Chave);
            // IniciarProcessamento followed by a status query gives Concluido, and the processed
            // URL serves the exact bytes that were uploaded.
            Assert.Equal(SituacaoVideo.Concluido, pronto.Situacao);
            Assert.Equal(gravado, await new HttpClient().GetByteArrayAsync(pronto.UrlVideoProcessado));
            Assert.NotEmpty(await new HttpClient().GetByteArrayAsync(pronto.UrlMiniatura));

            var arquivo = await Injector.Resolver<IVideoApiCore>().RecuperarVideoArquivo(3);
            Assert.Equal(TipoRelacaoArquivo.VideoEpisodio, arquivo.TipoRelacao);
            // RecuperarVideoArquivo(3) yields the episode's video file, typed VideoEpisodio.
            Assert.EndsWith("/midia/3/video.mp4", arquivo.Url);
        }
    
        [Fact]
        public async Task ChamadasDoCore_ListaGeraUrlESalvaUsuario()
        {
            _ = Ambiente.Servidor;
            Ambiente.NovoBanco();
            var usuario = await Injector.Resolver<IUsuarioBll>().Criar(new LoginUsuarioDTO { Email = NovoEmail(), Senha = "1234" });
            var episodios = Injector.Resolver<IEpisodioApiCore>();

            // The API's own episode list runs 1 to 5, one more than the download list in
            // Episodios_ListasECompra.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, (await episodios.ListarEpisodiosApi()).Select(e => e.Numero));
            Assert.EndsWith("/midia/3/video.mp4", await episodios.ObterUrlEpisodio("3-2", usuario.Token));
            // The URL lookup takes an identifier such as "3-2" together with the token; an unknown
            // token gets null.
            Assert.Null(await episodios.ObterUrlEpisodio("3-2", "desconhecido"));

            usuario.IdadeFilhos = "4,8";
            await Injector.Resolver<IUsuarioAcessoApiCore>().SalvarUsuario(usuario);
            // SalvarUsuario sends the changed ages, and a fresh server login returns "4,8", which
            // confirms the server stored them.
            Assert.Equal("4,8", (await Injector.Resolver<IUsuarioAcessoApiCore>().Login(new Usuario { Email = usuario.Email, Senha = "1234" })).IdadeFilhos);
        }
    }
}
