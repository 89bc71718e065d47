using System.Diagnostics.CodeAnalysis;

namespace RenvoNor.Core.RefitInternalGenerated
{
    [ExcludeFromCodeCoverage]
    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Event | global::System.AttributeTargets.Field | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Struct)]
    sealed class PreserveAttribute : global::System.Attribute { public bool AllMembers; public bool Conditional; }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    /// <summary>
    /// Tracks one file being downloaded: where it comes from, its size, its progress and its state.
    /// </summary>
    public class ArquivosDownloadDTO
    {
        public string Url { get; set; }

        public string Arquivo { get; set; }

        public float Tamanho { get; set; }

        public float Percentual { get; set; }

        public RenvoNor.Shared.Enums.SituacaoDownload Situacao { get; set; }
    }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    /// <summary>
    /// One file of an episode as the server describes it. TipoRelacao says which role the file
    /// plays in the episode.
    /// </summary>
    public class ArquivoDTO
    {
        public string Identificador { get; set; }

        public string Nome { get; set; }

        public string Url { get; set; }

        public string Tipo { get; set; }

        public RenvoNor.Shared.Enums.TipoRelacaoArquivo TipoRelacao { get; set; }

        public decimal Tamanho { get; set; }

        public long CarimboData { get; set; }
    }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    public class EpisodioCompraDTO
    {
        public int NumeroEpisodio { get; set; }

        public int IdUsuario { get; set; }

        public string TokenCompra { get; set; }

        public string OrigemCompra { get; set; }

        public string ProdutoId { get; set; }

        public DateTime DataCompra { get; set; }
    }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    public class EpisodioDisponivelDTO
    {
        public int NumeroEpisodio { get; set; }

        public string IdEpisodioLoja { get; set; }

        public DateTime DataDisponibilidade { get; set; }
    }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    /// <summary>
    /// An episode as returned by the server, with its full list of files.
    /// </summary>
    public class EpisodioApiDTO
    {
        public int Numero { get; set; }

        public string Nome { get; set; }

        public List<ArquivoDTO> Arquivos { get; set; }
    }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    /// <summary>
    /// An episode with one flat URL for each kind of file, which is the shape copied into the local
    /// Episodio entity.
    /// </summary>
    public class EpisodioDTO
    {
        public int Numero { get; set; }

        public string Nome { get; set; }

        public string UrlImagem { get; set; }

        public string UrlImagemAtividade { get; set; }

        public string UrlVideo { get; set; }

        public string UrlClipe { get; set; }

        public string UrlImagemClipe { get; set; }
    }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    public class ExceptionDTO : global::System.Exception
    {
        /// <summary>
        /// Carries a server error message so it can be thrown as an exception.
        /// </summary>
        public ExceptionDTO(string mensagemErro)
        : base (mensagemErro)
        {
        }

        /// <summary>
        /// resposta must not be null, since its MensagemErro is read while the base constructor is
        /// called.
        /// </summary>
        public ExceptionDTO(RespostaDTO resposta)
        : base (resposta.MensagemErro)
        {
        }
    }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    public class InAppBillingDTO
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string ProductId { get; set; }

        public string LocalizedPrice { get; set; }
    }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    public class MeuVideoDTO
    {
        public string Chave { get; set; }

        public int NumeroEpisodio { get; set; }

        public string UrlVideoProcessado { get; set; }

        public string UrlMiniatura { get; set; }

        public RenvoNor.Shared.Enums.SituacaoVideo Situacao { get; set; }

        /// <summary>
        /// Only code inside this assembly can set this member.
        /// </summary>
        public string MensagemErro { get; internal set; }

        /// <summary>
        /// Only code inside this assembly can set this member.
        /// </summary>
        public RenvoNor.Shared.Enums.Resolucao Resolucao { get; internal set; }
    }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    /// <summary>
    /// Base reply envelope from the server. Erro set to true means the call failed, and
    /// MensagemErro holds the reason.
    /// </summary>
    public class RespostaDTO
    {
        public RespostaDTO()
        {
        }

        public bool Erro { get; set; }

        public string MensagemErro { get; set; }

        /// <summary>
        /// Builds a successful reply: Erro keeps its default of false.
        /// </summary>
        public static RespostaDTO Criar()
        {
            return new RespostaDTO();
        }

        /// <summary>
        /// Any reply built with a message is marked as an error.
        /// </summary>
        public static RespostaDTO Criar(string mensagemErro)
        {
            return new RespostaDTO() { MensagemErro = mensagemErro, Erro = true };
        }

        /// <summary>
        /// Builds a successful reply that carries conteudo, with Erro left false.
        /// </summary>
        public static RespostaDTO<T> Criar<T>(T conteudo)
        {
            return new RespostaDTO<T>() { Conteudo = conteudo };
        }
    }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    /// <summary>
    /// A reply that also carries typed content in Conteudo, alongside the error fields it inherits.
    /// </summary>
    public class RespostaDTO<T> : RespostaDTO
    {
        public RespostaDTO()
        {
        }

        public RespostaDTO(T conteudo)
        {
            Conteudo = conteudo;
        }

        public T Conteudo { get; set; }
    }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    public class LoginUsuarioDTO
    {
        public string Nome { get; set; }

        public string Email { get; set; }

        public string Senha { get; set; }

        public string ChaveAcesso { get; set; }

        public string IdUsuario { get; set; }

        public string Token { get; set; }

        public string Permissoes { get; set; }

        public DateTime? DataExpiracao { get; set; }

        public bool Cancelado { get; set; }

        public bool Anonimo { get; set; }

        public string IdadeFilhos { get; set; }
    }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    public class UsuarioDTO
    {
        /// <summary>Código sequencial do usuario, controlado pelo servidor</summary>
        public int Codigo { get; set; }

        /// <summary>Data de cadastro do usuario</summary>
        public DateTime DataCadastro { get; set; }

        /// <summary>Data da entrada do usuario, controlado pelo servidor</summary>
        public DateTime DataEntrada { get; set; }

        /// <summary>Nome do usuário</summary>
        public string Nome { get; set; }

        /// <summary>E-mail do usuário</summary>
        public string Email { get; set; }

        /// <summary>Senha do usuário</summary>
        public string Senha { get; set; }

        /// <summary>Chave de acesso do usuário</summary>
        public string ChaveAcesso { get; set; }

        /// <summary>Idade dos filhos do usuário</summary>
        public string IdadeFilhos { get; set; }

        /// <summary>Token de segurança do app, controlado pelo servidor</summary>
        public string TokenUsuario { get; set; }

        /// <summary>Código de identificação do usuário dentro do facebook</summary>
        public string FacebookIdUsuario { get; set; }

        /// <summary>Token gerado no login do facebook</summary>
        public string FacebookToken { get; set; }

        /// <summary>Permissões de acesso ao facebook</summary>
        public string FacebookPermissoes { get; set; }

        /// <summary>Data em que a chave de login do facebook irá expirar</summary>
        public DateTime? FacebookDataExpiracao { get; set; }

        /// <summary>Video rotativo ativado/desativado na home page do app</summary>
        public bool VideoRotativoAtivado { get; set; }
    }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    public class UsuarioLoginDTO
    {
        public string Token { get; set; }

        public bool VideoRotativoAtivado { get; set; }
    }
}
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    public class VideoGravadoDTO
    {
        public int Codigo { get; set; }

        public int Identificador { get; set; }

        public int NumeroEpisodio { get; set; }

        public string UrlPublicaVideoCliente { get; set; }

        public string UrlPublicaVideoProcessado { get; set; }

        public RenvoNor.Shared.Enums.SituacaoVideo Situacao { get; set; }

        /// <summary>
        /// Only code inside this assembly can set this member.
        /// </summary>
        public string MensagemErro { get; internal set; }

        /// <summary>
        /// Only code inside this assembly can set this member.
        /// </summary>
        public RenvoNor.Shared.Enums.Resolucao Resolucao { get; internal set; }
    }
}
namespace RenvoNor.Core.Bll
{
    using RenvoNor.Core.Interfaces;
    using RenvoNor.Datasource.Repository.Base;
    using RenvoNor.Datasource.Repository.Entity;
    using Renvonor.Ioc.Injection;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using RenvoNor.Datasource.Api;

    /// <inheritdoc />
    public class ArquivoBll : IArquivoBll
    {
        /// <inheritdoc />
        public async Task<List<Arquivo>> ListarArquivos(int numeroEpisodio)
        {
            // The null-conditional keeps a null result from the store as null instead of throwing.
            // Callers must handle both null and an empty list.
            return ( await Injector.Resolver<IPersistenceBase<Arquivo>>().GetList(i => i.NumeroEpisodio == numeroEpisodio))?.ToList<Arquivo>();
        }

        /// <inheritdoc />
        public List<Arquivo> ListarTodosArquivos()
        {
            // Blocks on Result until every stored Arquivo has been read.
            return Injector.Resolver<IPersistenceBase<Arquivo>>().Get<List<Arquivo>>().Result.ToList();
        }

        /// <inheritdoc />
        public Arquivo ObterArquivo(int numeroEpisodio, int imagemClipe)
        {
            // Returns the first record matching both the episode and the relation kind, or
            // whatever the store gives when there is none. This blocks on Result until the query
            // finishes.
            return Injector.Resolver<IPersistenceBase<Arquivo>>().Get(i => i.NumeroEpisodio == numeroEpisodio && i.TipoRelacao == imagemClipe).Result;
        }

        /// <inheritdoc />
        public void Excluir(int numeroEpisodio)
        {
            // ListarArquivos returns a Task, which is never null, so the check below always
            // passes. A null list inside the task is only seen when Result is read in DeleteAll.
            var resultList = this.ListarArquivos(numeroEpisodio);
            if (resultList != null)
                Injector.Resolver<IPersistenceBase<Arquivo>>().DeleteAll(resultList.Result);
        }

        /// <inheritdoc />
        public async Task<Episodio> InsereArquivosEpisodio(Episodio episodio)
        {
            List<Arquivo> arquivoEpisodio = new List<Arquivo>();
            // Builds the five default file records for one episode: episode image, clip, full
            // video, activity video and clip image. Each record gets a new Guid as Identificador,
            // so calling this twice for the same episode stores duplicates rather than replacing
            // the first set.
            arquivoEpisodio.Add(new Arquivo() { NumeroEpisodio = episodio.Numero, Nome = "imagem.png", UrlLocal = $"{"episode"}{episodio.Numero}{".png"}", Tamanho = 141542, CarimboData = 636503616000000000, Tipo = "application/octet-stream", TipoRelacao = (int)RenvoNor.Shared.Enums.TipoRelacaoArquivo.ImagemEpisodio, Identificador = Guid.NewGuid().ToString(), Alterado = false });
            arquivoEpisodio.Add(new Arquivo() { NumeroEpisodio = episodio.Numero, Nome = "clipe.mp4", UrlLocal = $"{Endpoints.BaseBlobStorageUrl}{episodio.Numero}{"/clipe.mp4"}", Tamanho = 10051475, CarimboData = 636503616000000000, Tipo = "application/octet-stream", TipoRelacao = (int)RenvoNor.Shared.Enums.TipoRelacaoArquivo.VideoClip, Identificador = Guid.NewGuid().ToString(), Alterado = false });
            arquivoEpisodio.Add(new Arquivo() { NumeroEpisodio = episodio.Numero, Nome = "video.mp4", UrlLocal = $"{Endpoints.BaseBlobStorageUrl}{episodio.Numero}{"/video.mp4"}", Tamanho = 35959818, CarimboData = 636503616000000000, Tipo = "application/octet-stream", TipoRelacao = (int)RenvoNor.Shared.Enums.TipoRelacaoArquivo.VideoEpisodio, Identificador = Guid.NewGuid().ToString(), Alterado = false });
            arquivoEpisodio.Add(new Arquivo() { NumeroEpisodio = episodio.Numero, Nome = "atividade.mp4", UrlLocal = $"{Endpoints.BaseBlobStorageUrl}{episodio.Numero}{"/atividade.mp4"}", Tamanho = 35959818, CarimboData = 636503616000000000, Tipo = "application/octet-stream", TipoRelacao = (int)RenvoNor.Shared.Enums.TipoRelacaoArquivo.VideoAtividade, Identificador = Guid.NewGuid().ToString(), Alterado = false });
            arquivoEpisodio.Add(new Arquivo() { NumeroEpisodio = episodio.Numero, Nome = "imagem_clipe.png", UrlLocal = $"{Endpoints.BaseBlobStorageUrl}{episodio.Numero}{"/imagem_clipe.jpg"}", Tamanho = 141542, CarimboData = 636503616000000000, Tipo = "application/octet-stream", TipoRelacao = (int)RenvoNor.Shared.Enums.TipoRelacaoArquivo.ImagemClip, Identificador = Guid.NewGuid().ToString(), Alterado = false });
            // The whole batch is inserted in a single InsertAll call after all five records are
            // built.
            await Injector.Resolver<IPersistenceBase<Arquivo>>().InsertAll(arquivoEpisodio);

            return episodio;
        }
    }
}
namespace RenvoNor.Core.Bll
{
    using RenvoNor.Core.Interfaces;
    using RenvoNor.Datasource.Repository.Base;
    using RenvoNor.Datasource.Repository.Entity;
    using Renvonor.Ioc.Injection;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Linq;

    /// <inheritdoc />
    public class DadosAppBll : IDadosAppBll
    {
        /// <inheritdoc />
        public async Task<DadosApp> RecuperaDadosApp()
        {
            // App data is kept as a single row with Codigo 1.
            var dadosApp = await Injector.Resolver<IPersistenceBase<DadosApp>>().Get(x => x.Codigo == 1);
            // When that row is missing, a new DadosApp with default values is returned. Nothing is
            // saved here.
            if (dadosApp != null) return dadosApp;
            else return new DadosApp();
        }
    }
}
namespace RenvoNor.Core.Bll
{
    using RenvoNor.Core.Interfaces;
    using RenvoNor.Datasource.Repository.Base;
    using RenvoNor.Datasource.Repository.Entity;
    using Renvonor.Ioc.Injection;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using RenvoNor.Shared.Enums;
    using Xamarin.Forms;
    using RenvoNor.Datasource.Api;

    /// <inheritdoc />
    public class EpisodioBll : IEpisodioBll
    {
        /// <inheritdoc />
        public async Task<List<Episodio>> ListaEpisodioDisponivelUsuario(int codigoUsuario)
        {
            var episodioRetorno = new List<Episodio>();
            var episodios = await Injector.Resolver<IEpisodioApiCore>().ListarEpisodioPorUsuario(codigoUsuario);
            // A null or empty server list yields an empty list, so callers never receive null.
            if (episodios?.Count > 0)
            {
                foreach (var episodio in episodios)
                {
                    // Copies the server fields straight into a new entity, with the server URLs
                    // used as the Local paths. Nothing is written to the database.
                    var ep = new Datasource.Repository.Entity.Episodio();
                    ep.Nome = episodio.Nome;
                    ep.Numero = episodio.Numero;
                    ep.LocalImagem = episodio.UrlImagem;
                    ep.LocalVideo = episodio.UrlVideo;
                    ep.LocalAtividade = episodio.UrlImagemAtividade;
                    ep.LocalClip = episodio.UrlClipe;
                    ep.LocalImagemClipe = episodio.UrlImagemClipe;
                    episodioRetorno.Add(ep);
                }
                return episodioRetorno;
            }
            else return new List<Episodio>();
        }

        /// <inheritdoc />
        public async Task<List<Episodio>> ListaEpisodioDisponivelDownload()
        {
            var episodioRetorno = new List<Episodio>();
            var episodios = await Injector.Resolver<IEpisodioApiCore>().ListarEpisodiosDisponiveis();
            // The == true comparison treats a null list the same as an empty one.
            if ((episodios?.Any() == true))
            {
                foreach (var episodio in episodios)
                {
                    var episodioLocal = new Episodio();
                    episodioLocal.Nome = episodio.Nome;
                    episodioLocal.Numero = episodio.Numero;
                    episodioLocal.LocalImagem = episodio.UrlImagem;
                    episodioLocal.LocalVideo = episodio.UrlVideo;
                    episodioLocal.LocalAtividade = episodio.UrlImagemAtividade;
                    episodioLocal.LocalClip = episodio.UrlClipe;
                    episodioLocal.LocalImagemClipe = episodio.UrlImagemClipe;
                    episodioRetorno.Add(episodioLocal);
                }
                return episodioRetorno;
            }
            else return new List<Episodio>();
        }

        /// <inheritdoc />
        public async Task<List<Episodio>> ListarEpisodiosLocal()
        {
            // Only active episodes are read.
            var episodios = await Injector.Resolver<IPersistenceBase<Episodio>>().Get<Episodio>(i => i.Ativo);
            if (episodios != null)
            {
                // Newest episode first, ordered by descending Numero.
                var episodioRetorno = episodios.ToList().OrderByDescending(x => x.Numero).ToList();
                return episodioRetorno;
            }
            else return new List<Episodio>();
        }

        /// <inheritdoc />
        public async Task<bool> CarregarInformacoesEpisodio(Episodio episodio)
        {
            var arquivos = await Injector.Resolver<IArquivoBll>().ListarArquivos(episodio.Numero);
            // Any non-empty file list counts as loaded. Each field takes the first record of its
            // TipoRelacao, and a kind with no record leaves that field null.
            if (arquivos?.Count > 0)
            {
                episodio.LocalImagem = arquivos.Where(i => i.TipoRelacao == Convert.ToInt32(TipoRelacaoArquivo.ImagemEpisodio)).Select(i => i.UrlLocal).FirstOrDefault();
                episodio.LocalAtividade = arquivos.Where(i => i.TipoRelacao == Convert.ToInt32(TipoRelacaoArquivo.VideoAtividade)).Select(i => i.UrlLocal).FirstOrDefault();
                episodio.LocalVideo = arquivos.Where(i => i.TipoRelacao == Convert.ToInt32(TipoRelacaoArquivo.VideoEpisodio)).Select(i => i.UrlLocal).FirstOrDefault();
                episodio.LocalClip = arquivos.Where(i => i.TipoRelacao == Convert.ToInt32(TipoRelacaoArquivo.VideoClip)).Select(i => i.UrlLocal).FirstOrDefault();
                episodio.LocalImagemClipe = arquivos.Where(i => i.TipoRelacao == Convert.ToInt32(TipoRelacaoArquivo.ImagemClip)).Select(i => i.UrlLocal).FirstOrDefault();
                episodio.LocalImagemPrevenda = arquivos.Where(i => i.TipoRelacao == Convert.ToInt32(TipoRelacaoArquivo.ImagemPreVenda)).Select(i => i.UrlLocal).FirstOrDefault();
                episodio.LocalImagemPromocional = arquivos.Where(i => i.TipoRelacao == Convert.ToInt32(TipoRelacaoArquivo.ImagemPromocional)).Select(i => i.UrlLocal).FirstOrDefault();

                return true;
            }
            else
            {
                // With no stored files, the episode is filled from bundled defaults and the method
                // returns false. Callers can use this to tell stored data apart from fallback
                // data.
                CarregarInformacoesEpisodioLocal(episodio);
                return false;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Carregar o video do episodio a partir do bd local
        /// </summary>
        public async Task<Episodio> CarregarInformacoesEpisodioOnline(Episodio episodio)
        {
            var arquivo = await Injector.Resolver<IArquivoBll>().ListarArquivos(episodio.Numero);
            // An empty or missing file list gets the five default records. A list of one to four
            // records is deleted and replaced by the five defaults, so an episode ends up with
            // exactly one record per file kind it needs.
            if (arquivo == null || arquivo?.Count == 0) episodio = await Injector.Resolver<IArquivoBll>().InsereArquivosEpisodio(episodio);
            else if (arquivo?.Count < 5)
            {
                // Excluir starts its own lookup and delete here, and InsereArquivosEpisodio runs
                // right after it.
                Injector.Resolver<IArquivoBll>().Excluir(episodio.Numero);
                episodio = await Injector.Resolver<IArquivoBll>().InsereArquivosEpisodio(episodio);
            }
            else
            {
                // This branch is reached only with five or more records. The numbers 3, 1, 2, 4
                // and 5 are compared directly against TipoRelacao, each one matching a single kind
                // of file. A kind that is absent leaves its field null.
                episodio.LocalImagem = arquivo != null ? arquivo.FirstOrDefault(x => x.TipoRelacao == 3)?.UrlLocal : null;
                episodio.LocalClip = arquivo != null ? arquivo.FirstOrDefault(x => x.TipoRelacao == 1)?.UrlLocal : null;
                episodio.LocalVideo = arquivo != null ? arquivo.FirstOrDefault(x => x.TipoRelacao == 2)?.UrlLocal : null;
                episodio.LocalAtividade = arquivo != null ? arquivo.FirstOrDefault(x => x.TipoRelacao == 4)?.UrlLocal : null;
                episodio.LocalImagemClipe = arquivo != null ? arquivo.FirstOrDefault(x => x.TipoRelacao == 5)?.UrlLocal : null;
            }

            return episodio;
        }

        /// <inheritdoc />
        public void CarregarInformacoesEpisodioLocal(Episodio episodio)
        {
            // These are fixed asset paths that are the same for every episode whatever its Numero.
            // Prevenda and Promocional are set to empty strings, not null.
            episodio.LocalImagem = "episode1.png";
            episodio.LocalAtividade = "assets://episodio_1_atividade.mp4";
            episodio.LocalVideo = "assets://episodio_1_video.mp4";
            episodio.LocalClip = "assets://episodio_1_clipe.mp4";
            episodio.LocalImagemClipe = "assets://episodio_1_imagem.jpg";
            episodio.LocalImagemPrevenda = "";
            episodio.LocalImagemPromocional = "";
        }

        /// <inheritdoc />
        public async Task<bool> Atualizar(bool suprimirErro)
        {
            return false;
        }

        /// <inheritdoc />
        public void SalvarEpisodio(Episodio episodio)
        {
            // Update writes the existing row. An episode not yet stored is not inserted here.
            Injector.Resolver<IPersistenceBase<Episodio>>().Update(episodio);
        }
    }
}
