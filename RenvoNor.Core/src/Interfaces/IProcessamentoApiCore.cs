/*
 * CriarMeuVideo sends raw video bytes with a file name, episode number, user, resolution and
 * length, can be cancelled by token, and yields a MeuVideoDTO. The other two calls take only a
 * string chave, to start processing or to read status.
 */
using RenvoNor.Core.DTO;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Shared.Enums;
using System.Threading;
using System.Threading.Tasks;

namespace RenvoNor.Core.Interfaces
{
    public interface IProcessamentoApiCore
    {
        Task IniciarProcessamento(string chave);

        Task<MeuVideoDTO> CriarMeuVideo(byte[] conteudoVideo, string nomeArquivo, int numeroEpisodio, Usuario usuario, Resolucao resolucao, CancellationToken cToken, double tempoVideo);

        Task<MeuVideoDTO> ObterSituacaoMeuVideo(string chave);
    }
}
