/*
 * Refit interface for episode purchases. One POST records a purchase, with the EpisodioCompra
 * serialized as JSON in the request body. Two GETs list episodes, one by episode number and one by
 * product id. Every response comes back unparsed as an HttpResponseMessage.
 */
using Refit;
using RenvoNor.Datasource.Repository.Entity;
using System.Net.Http;
using System.Threading.Tasks;

namespace RenvoNor.Datasource.Api {

    // Dados das apis de episodio compra
    public interface IEpisodioCompraApi {

        [Post("/episodiocompra/adicionaCompraEpisodio")]
        Task<System.Net.Http.HttpResponseMessage> AdicionaCompraEpisodio([Body(BodySerializationMethod.Json)] EpisodioCompra episodioCompra);

        [Get("/episodiocompra/listarEpisodiosStore/{numeroEpisodio}")]
        Task<System.Net.Http.HttpResponseMessage> ListarEpisodiosStore(int numeroEpisodio);

        [Get("/episodiocompra/listarEpisodiosByIdProduct/{productId}")]
        Task<System.Net.Http.HttpResponseMessage> ListarEpisodiosByIdProduct(string productId);
    }
}
