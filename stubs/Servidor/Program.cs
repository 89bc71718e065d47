// Stand-in for the app's REST server (the host behind Endpoints.BaseEndpointUrl, which can't be
// had here). It answers the routes of the Datasource Refit interfaces under /api in the shapes
// that RenvoNor.Core/src/Api reads, and keeps users, tokens, purchases and uploaded videos in
// memory. Episodes and their media URLs come from episodios.json; the media are placeholders
// served from /midia.
// Start: dotnet run --project stubs/Servidor -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

RenvoNor.Servidor.Servidor.Criar(args).Run();

namespace RenvoNor.Servidor
{
    public static class Servidor
    {
        public static WebApplication Criar(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var app = builder.Build();
            var dados = new Dados(Path.Combine(AppContext.BaseDirectory, "episodios.json"));
            var api = app.MapGroup("/api");

            // acesso
            api.MapPost("/acesso/criarUsuario", (Usuario u) => dados.Criar(u) is Conta c ? Ok(c.Dto()) : Falha("Usuário já existe"));
            api.MapPost("/acesso/recuperaUsuarioLogin", (Usuario u) =>
                dados.PorEmail(u.Email) is Conta c && c.Senha == u.Senha ? Ok(c.Dto()) : Falha("Usuário não encontrado"));
            api.MapPost("/acesso/recuperaUsuarioFacebook", (Usuario u) =>
                dados.PorEmail(u.Email) is Conta c ? Ok(c.Dto()) : Falha("Usuário não encontrado"));
            api.MapPost("/acesso/verificarUsuarioExiste", (Usuario u) =>
                dados.PorEmail(u.Email) != null ? Falha("Usuário já existe") : Ok(null));
            api.MapPost("/acesso/salvarUsuario", (Usuario u) => dados.Salvar(u, false) is Conta c ? Ok(c.Dto()) : Falha("Usuário não encontrado"));
            api.MapPost("/acesso/login", (Usuario u) => dados.Salvar(u, true) is Conta c ? Ok(c.Dto()) : Falha("Usuário não encontrado"));
            api.MapGet("/acesso/validarExpiracao/{token}", (string token) => Ok((dados.PorToken(token) != null).ToString().ToLowerInvariant()));

            // episodio
            api.MapGet("/episodio", (HttpRequest r) => Ok(dados.Episodios.Select(e => e.Dto(Base(r)))));
            api.MapGet("/episodio/listarEpisodiosDisponiveis", (HttpRequest r) => Ok(dados.Episodios.Where(e => e.Ativo).Select(e => e.Dto(Base(r)))));
            api.MapGet("/episodio/verificarEpisodioDisponivel/{numero:int}", (int numero) =>
                Ok(dados.Episodio(numero) is EpisodioDados e && e.Ativo && e.DataDisponibilidade <= DateTime.Now));
            api.MapGet("/episodio/listarEpisodiosPorUsuario/{usuarioId:int}", (int usuarioId, HttpRequest r) =>
                Ok(dados.Comprados(usuarioId).Select(e => e.Dto(Base(r)))));
            api.MapGet("/episodio/gerarUrl/{identificador}", (string identificador, HttpRequest r) =>
                dados.PorToken(r.Headers["token"]) == null ? Falha("Token inválido")
                : Midia.PorIdentificador(identificador) is string arquivo ? Ok($"{Base(r)}/midia/{arquivo}") : Falha("Arquivo não encontrado"));
            api.MapGet("/episodio/baixarEpisodio/chave={chave}&episodio={episodio:int}", (string chave, int episodio) =>
                dados.PorToken(chave) is Conta c && dados.Possui(c, episodio)
                    ? Results.File(Midia.Conteudo("video.mp4"), "application/octet-stream", $"episodio{episodio}.mp4")
                    : Results.NotFound());

            // episodiocompra
            api.MapPost("/episodiocompra/adicionaCompraEpisodio", (Compra compra) => Results.Json(dados.Comprar(compra)));
            api.MapGet("/episodiocompra/listarEpisodiosStore/{numero:int}", (int numero) => Ok(dados.Produtos(numero)));
            api.MapGet("/episodiocompra/listarEpisodiosByIdProduct/{produto}", (string produto) => Ok(dados.EpisodiosDoProduto(produto)));

            // processamento
            api.MapPost("/processamento/v1/upload", async (HttpRequest r, string token, int episodio, int resolucao, double tempoVideo) =>
            {
                var arquivo = r.HasFormContentType ? (await r.ReadFormAsync()).Files["arquivoUpload"] : null;
                if (arquivo == null || dados.PorToken(token) == null) return Falha("Envio recusado");
                using var conteudo = new MemoryStream();
                await arquivo.CopyToAsync(conteudo);
                return Ok(dados.Enviar(conteudo.ToArray(), token, episodio, resolucao, tempoVideo).Dto(Base(r)));
            });
            Func<string, HttpRequest, IResult> avancar = (chave, r) =>
                dados.Avancar(chave) is VideoEnviado v ? Ok(v.Dto(Base(r))) : Falha("Vídeo não encontrado");
            api.MapGet("/processamento/v1/processar/{chave}", avancar);
            api.MapGet("/processamento/v1/verificar/{chave}", avancar);

            // video
            api.MapGet("/video/excluir/{chave}", (string chave) => dados.Excluir(chave) ? Ok(null) : Falha("Vídeo não encontrado"));
            api.MapGet("/video/recuperarVideoArquivo/{numero:int}", (int numero, HttpRequest r) =>
                dados.Episodio(numero) != null ? Ok(Midia.Arquivo(Base(r), numero, "video.mp4", 2)) : Falha("Episódio não encontrado"));

            // comum: the parents' area page that Principal.btnPais_Clicked opens in its WebView
            api.MapGet("/comum/redir/pais", (HttpRequest r) =>
                dados.PorToken(r.Query["token"]) is Conta c
                    ? Results.Content(AreaDosPais(c, dados.Comprados(c.Codigo)), "text/html; charset=utf-8")
                    : Results.Text("Token inválido ou ausente", statusCode: 401));

            // media the answers point at
            app.MapGet("/midia/{numero:int}/{arquivo}", (int numero, string arquivo) =>
                dados.Episodio(numero) != null ? Results.File(Midia.Conteudo(arquivo), "application/octet-stream", arquivo) : Results.NotFound());
            app.MapGet("/videos/{chave}/{arquivo}", (string chave, string arquivo) =>
                dados.Video(chave) is VideoEnviado v && v.Situacao == Concluido
                    ? Results.File(arquivo == "processado.mp4" ? v.Conteudo : Midia.Conteudo(arquivo), "application/octet-stream")
                    : Results.NotFound());
            return app;
        }

        public const int Processando = 0, Concluido = 1;

        static string AreaDosPais(Conta c, List<EpisodioDados> comprados)
        {
            string H(string texto) => System.Net.WebUtility.HtmlEncode(texto ?? "");
            var episodios = string.Concat(comprados.Select(e => $"<li>{e.Numero} - {H(e.Nome)}</li>"));
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Área dos pais</title></head><body>"
                + $"<h1>Área dos pais</h1><p>Conta: {H(c.Email)}</p><p>Idade dos filhos: {H(c.IdadeFilhos)}</p>"
                + $"<h2>Episódios comprados</h2><ul>{episodios}</ul></body></html>";
        }

        static string Base(HttpRequest r) => $"{r.Scheme}://{r.Host}";

        static IResult Ok(object conteudo) => Results.Json(new { Erro = false, MensagemErro = (string)null, Conteudo = conteudo });

        static IResult Falha(string mensagem) => Results.Json(new { Erro = true, MensagemErro = mensagem });
    }

    /// <summary>The Usuario body the app sends.</summary>
    public class Usuario
    {
        public string Email { get; set; }
        public string Senha { get; set; }
        public string Nome { get; set; }
        public string ChaveAcesso { get; set; }
        public string IdadeFilhos { get; set; }
        public string FacebookIdUsuario { get; set; }
        public string FacebookToken { get; set; }
        public string FacebookPermissoes { get; set; }
        public DateTime? FacebookDataExpiracao { get; set; }
    }

    /// <summary>The EpisodioCompra body the app sends.</summary>
    public class Compra
    {
        public int NumeroEpisodio { get; set; }
        public int IdUsuario { get; set; }
        public string TokenCompra { get; set; }
        public string OrigemCompra { get; set; }
        public string ProdutoId { get; set; }
        public DateTime DataCompra { get; set; }
    }

    public class Conta
    {
        public int Codigo;
        public string Token, Email, Senha, Nome, ChaveAcesso, IdadeFilhos, FacebookIdUsuario, FacebookToken, FacebookPermissoes;
        public DateTime? FacebookDataExpiracao;
        public DateTime DataCadastro, DataEntrada;

        public void Copiar(Usuario u)
        {
            Nome = u.Nome ?? Nome;
            ChaveAcesso = u.ChaveAcesso ?? ChaveAcesso;
            IdadeFilhos = u.IdadeFilhos ?? IdadeFilhos;
            FacebookIdUsuario = u.FacebookIdUsuario ?? FacebookIdUsuario;
            FacebookToken = u.FacebookToken ?? FacebookToken;
            FacebookPermissoes = u.FacebookPermissoes ?? FacebookPermissoes;
            FacebookDataExpiracao = u.FacebookDataExpiracao ?? FacebookDataExpiracao;
        }

        public object Dto() => new
        {
            Codigo, DataCadastro, DataEntrada, Nome, Email, Senha, ChaveAcesso, IdadeFilhos, TokenUsuario = Token,
            FacebookIdUsuario, FacebookToken, FacebookPermissoes, FacebookDataExpiracao, VideoRotativoAtivado = false
        };
    }

    /// <summary>An episode of the data file; its media URLs are this server's paths, absent where the episode has none yet.</summary>
    public class EpisodioDados
    {
        public int Numero { get; set; }
        public string Nome { get; set; }
        public bool Ativo { get; set; }
        public DateTime DataDisponibilidade { get; set; }
        public string UrlImagem { get; set; }
        public string UrlImagemAtividade { get; set; }
        public string UrlVideo { get; set; }
        public string UrlClipe { get; set; }
        public string UrlImagemClipe { get; set; }

        static string Absoluta(string b, string url) => url == null ? null : b + url;

        public object Dto(string b) => new
        {
            Numero, Nome,
            UrlImagem = Absoluta(b, UrlImagem),
            UrlImagemAtividade = Absoluta(b, UrlImagemAtividade),
            UrlVideo = Absoluta(b, UrlVideo),
            UrlClipe = Absoluta(b, UrlClipe),
            UrlImagemClipe = Absoluta(b, UrlImagemClipe)
        };
    }

    public class Pacote
    {
        public string IdProduto { get; set; }
        public List<int> Episodios { get; set; }
    }

    public class VideoEnviado
    {
        public string Chave, Token;
        public int NumeroEpisodio, Resolucao, Passos = 2;
        public double TempoVideo;
        public byte[] Conteudo;
        public int Situacao => Passos > 0 ? Servidor.Processando : Servidor.Concluido;

        public object Dto(string b) => new
        {
            Chave, NumeroEpisodio, Resolucao, Situacao,
            UrlVideoProcessado = Situacao == Servidor.Concluido ? $"{b}/videos/{Chave}/processado.mp4" : null,
            UrlMiniatura = Situacao == Servidor.Concluido ? $"{b}/videos/{Chave}/miniatura.png" : null
        };
    }

    /// <summary>Placeholder media: blank bytes, a few chunks long so downloads report progress.</summary>
    public static class Midia
    {
        static readonly string[] Arquivos = { "clipe.mp4", "video.mp4", "imagem.png", "atividade.mp4", "imagem_clipe.png" };

        public static byte[] Conteudo(string arquivo) => new byte[arquivo.EndsWith(".mp4") ? 64 * 1024 : 1024];

        /// <summary>Identifiers are "episode-kind", kind being TipoRelacaoArquivo's number.</summary>
        public static string PorIdentificador(string identificador)
        {
            var partes = identificador.Split('-');
            return partes.Length == 2 && int.TryParse(partes[0], out var n) && int.TryParse(partes[1], out var t) && t >= 1 && t <= 5
                ? $"{n}/{Arquivos[t - 1]}" : null;
        }

        public static object Arquivo(string b, int numero, string nome, int tipo) => new
        {
            Identificador = $"{numero}-{tipo}", Nome = nome, Url = $"{b}/midia/{numero}/{nome}", Tipo = "application/octet-stream",
            TipoRelacao = tipo, Tamanho = Conteudo(nome).Length, CarimboData = DateTime.UtcNow.Ticks
        };
    }

    public class Dados
    {
        readonly object _trava = new object();
        readonly List<Conta> _contas = new List<Conta>();
        readonly List<Compra> _compras = new List<Compra>();
        readonly Dictionary<string, VideoEnviado> _videos = new Dictionary<string, VideoEnviado>();
        public List<EpisodioDados> Episodios { get; }
        public List<Pacote> Pacotes { get; }

        public Dados(string arquivo)
        {
            var json = JsonDocument.Parse(File.ReadAllText(arquivo)).RootElement;
            var opcoes = new JsonSerializerOptions(JsonSerializerDefaults.Web);
            Episodios = json.GetProperty("episodios").Deserialize<List<EpisodioDados>>(opcoes);
            Pacotes = json.GetProperty("pacotes").Deserialize<List<Pacote>>(opcoes);
        }

        public EpisodioDados Episodio(int numero) => Episodios.FirstOrDefault(e => e.Numero == numero);

        public Conta PorEmail(string email) { lock (_trava) return _contas.FirstOrDefault(c => string.Equals(c.Email, email, StringComparison.OrdinalIgnoreCase)); }

        public Conta PorToken(string token) { lock (_trava) return string.IsNullOrEmpty(token) ? null : _contas.FirstOrDefault(c => c.Token == token); }

        public Conta Criar(Usuario u)
        {
            lock (_trava)
            {
                if (string.IsNullOrEmpty(u.Email) || PorEmail(u.Email) != null) return null;
                var conta = new Conta { Codigo = _contas.Count + 1, Token = Guid.NewGuid().ToString("N"), Email = u.Email, Senha = u.Senha, DataCadastro = DateTime.Now, DataEntrada = DateTime.Now };
                conta.Copiar(u);
                _contas.Add(conta);
                return conta;
            }
        }

        public Conta Salvar(Usuario u, bool entrada)
        {
            lock (_trava)
            {
                var conta = PorEmail(u.Email);
                if (conta == null || (entrada && conta.Senha != u.Senha)) return null;
                conta.Copiar(u);
                if (entrada) conta.DataEntrada = DateTime.Now;
                return conta;
            }
        }

        public bool Possui(Conta conta, int episodio) { lock (_trava) return episodio == 1 || _compras.Any(c => c.IdUsuario == conta.Codigo && c.NumeroEpisodio == episodio); }

        public List<EpisodioDados> Comprados(int usuarioId)
        {
            lock (_trava)
                return Episodios.Where(e => _compras.Any(c => c.IdUsuario == usuarioId && c.NumeroEpisodio == e.Numero)).ToList();
        }

        public Compra Comprar(Compra compra) { lock (_trava) _compras.Add(compra); return compra; }

        /// <summary>Each episode sells as renvonor_episode_{n}, and inside every package that holds it.</summary>
        public List<object> Produtos(int numero)
        {
            var episodio = Episodio(numero);
            if (episodio == null) return new List<object>();
            var produtos = new List<object> { Produto(episodio, $"renvonor_episode_{numero}") };
            produtos.AddRange(Pacotes.Where(p => p.Episodios.Contains(numero)).Select(p => Produto(episodio, p.IdProduto)));
            return produtos;
        }

        public List<object> EpisodiosDoProduto(string produto)
        {
            var numeros = Pacotes.FirstOrDefault(p => p.IdProduto == produto)?.Episodios
                ?? (produto.StartsWith("renvonor_episode_") && int.TryParse(produto.Substring(17), out var n) ? new List<int> { n } : new List<int>());
            return numeros.Select(Episodio).Where(e => e != null).Select(e => Produto(e, produto)).ToList();
        }

        static object Produto(EpisodioDados e, string idProduto) =>
            new { NumeroEpisodio = e.Numero, IdEpisodioLoja = idProduto, DataDisponibilidade = e.DataDisponibilidade };

        public VideoEnviado Enviar(byte[] conteudo, string token, int episodio, int resolucao, double tempoVideo)
        {
            var video = new VideoEnviado { Chave = Guid.NewGuid().ToString("N"), Token = token, NumeroEpisodio = episodio, Resolucao = resolucao, TempoVideo = tempoVideo, Conteudo = conteudo };
            lock (_trava) _videos[video.Chave] = video;
            return video;
        }

        public VideoEnviado Video(string chave) { lock (_trava) return _videos.TryGetValue(chave, out var v) ? v : null; }

        /// <summary>processar and verificar each move processing one step on, to Concluido.</summary>
        public VideoEnviado Avancar(string chave)
        {
            lock (_trava)
            {
                var video = Video(chave);
                if (video != null && video.Passos > 0) video.Passos--;
                return video;
            }
        }

        public bool Excluir(string chave) { lock (_trava) return _videos.Remove(chave); }
    }
}
