/*
 * Declares asynchronous calls that record an EpisodioCompra and return EpisodioDisponivelDTO lists
 * looked up either by an int episode number or by a string product id.
 */
using RenvoNor.Core.DTO;
using RenvoNor.Datasource.Repository.Entity;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenvoNor.Core.Interfaces
{
    public interface IEpisodioCompraApiCore
    {
        Task AdicionaCompraEpisodio(EpisodioCompra episodioCompra);

        Task<List<EpisodioDisponivelDTO>> ListarEpisodiosStore(int numeroEpisodio);
        Task<List<EpisodioDisponivelDTO>> ListarEpisodiosByIdProduct(string productId);
    }
}
