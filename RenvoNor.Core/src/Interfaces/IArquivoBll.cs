/*
 * Declares operations on Arquivo entities keyed by an episode number: an asynchronous list, a
 * lookup that takes a second int, deletion, a list of every Arquivo, and insertion for an Episodio
 * that returns an Episodio.
 */
using RenvoNor.Datasource.Repository.Entity;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenvoNor.Core.Interfaces
{
    public interface IArquivoBll
    {
        Task<List<Arquivo>> ListarArquivos(int numeroEpisodio);

        Arquivo ObterArquivo(int numeroEpisodio, int imagemClipe);

        void Excluir(int numeroEpisodio);

        List<Arquivo> ListarTodosArquivos();

        Task<Episodio> InsereArquivosEpisodio(Episodio episodio);
    }
}
