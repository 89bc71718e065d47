/*
 * Declares Episodio operations: a local listing, listings for a user code or for download, and an
 * Atualizar step with a suprimirErro flag that yields a bool. An episode's information can be
 * filled in three ways: synchronously from local data, asynchronously with a bool result, or
 * online with an Episodio result.
 */
using RenvoNor.Datasource.Repository.Entity;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenvoNor.Core.Interfaces
{
    public interface IEpisodioBll
    {
        Task<List<Episodio>> ListarEpisodiosLocal();

        Task<bool> CarregarInformacoesEpisodio(Episodio episodio);

        void CarregarInformacoesEpisodioLocal(Episodio episodio);

        Task<bool> Atualizar(bool suprimirErro);

        Task<List<Episodio>> ListaEpisodioDisponivelUsuario(int codigoUsuario);

        Task<List<Episodio>> ListaEpisodioDisponivelDownload();

        Task<Episodio> CarregarInformacoesEpisodioOnline(Episodio episodio);
    }
}
