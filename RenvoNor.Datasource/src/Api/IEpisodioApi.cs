/*
 * Declares the episode GET calls as a Refit interface. Refit generates the client and fills each
 * {name} placeholder in a route from the argument of the same name. Every method returns the raw
 * HttpResponseMessage, so callers must check the status and read the body themselves.
 */
namespace RenvoNor.Datasource.Api {
    using Refit;
    using System.Net.Http;
    using System.Threading.Tasks;
    
    // Dados das apis de episódios
    public interface IEpisodioApi {
        
        [Get("/episodio")]
        Task<System.Net.Http.HttpResponseMessage> ListarEpisodios();
        
        [Get("/episodio/gerarUrl/{identificador}")]
        Task<System.Net.Http.HttpResponseMessage> ObterUrlEpisodio(string identificador);

        [Get("/episodio/verificarEpisodioDisponivel/{numeroEpisodio}")]
        Task<System.Net.Http.HttpResponseMessage> VerificarEpisodioDisponivel(int numeroEpisodio);

        [Get("/episodio/listarEpisodiosPorUsuario/{usuarioId}")]
        Task<System.Net.Http.HttpResponseMessage> ListarEpisodiosPorUsuario(int usuarioId);

        [Get("/episodio/listarEpisodiosDisponiveis")]
        Task<System.Net.Http.HttpResponseMessage> ListarEpisodiosDisponiveis();

        /// <summary>
        /// Both arguments are substituted inside the path after /baixarEpisodio/; for example,
        /// chave abc and episodio 3 give /episodio/baixarEpisodio/chave=abc&amp;episodio=3.
        /// </summary>
        [Get("/episodio/baixarEpisodio/chave={chave}&episodio={episodio}")]
        Task<System.Net.Http.HttpResponseMessage> BaixarEpisodio(string chave, int episodio);
    }
}
