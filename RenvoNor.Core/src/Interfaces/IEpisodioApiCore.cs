/*
 * Declares asynchronous queries that return EpisodioDTO lists for all episodes, for one user id or
 * for available episodes. It also declares a bool check for one episode number and a string URL
 * lookup that takes a key and a token.
 */
using RenvoNor.Core.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenvoNor.Core.Interfaces
{
    public interface IEpisodioApiCore
    {
        Task<List<EpisodioDTO>> ListarEpisodiosApi();

        Task<bool> VerificarEpisodioDisponivel(int numeroEpisodio);

        Task<List<EpisodioDTO>> ListarEpisodioPorUsuario(int usuarioId);

        Task<List<EpisodioDTO>> ListarEpisodiosDisponiveis();

        Task<string> ObterUrlEpisodio(string chave, string token);
    }
}
