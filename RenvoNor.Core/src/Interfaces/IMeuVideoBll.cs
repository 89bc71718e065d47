/*
 * Declares the lifecycle of a MeuVideo entity. It is created from a file path, an Episodio, a
 * Resolucao, a user token and a video length, and it can be listed for a Usuario. One video or the
 * stored files can be deleted. Uploading, refreshing the status and downloading the processed
 * video are asynchronous, and the two transfers take a CancellationToken.
 */
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Shared.Enums;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenvoNor.Core.Interfaces
{
    public interface IMeuVideoBll
    {
        void Excluir(MeuVideo meuVideo);

        Task<MeuVideo> Criar(string arquivo, Episodio episodio, Resolucao resolucao, string tokenUsuario, double tempoVideo);

        Task<List<MeuVideo>> ListarVideosByUsuario(Usuario usuarioLogado);

        void ExcluirArquivos();

        Task SubirVideo(MeuVideo meuVideo, CancellationToken cToken, string EndVideoOriginal, int NumeroEpisodio, Resolucao Resolucao, Usuario usuarioLogado);

        Task AtualizarSituacao(MeuVideo meuVideo);

        Task BaixarVideoProcessado(MeuVideo meuVideo, CancellationToken cToken);
    }
}
