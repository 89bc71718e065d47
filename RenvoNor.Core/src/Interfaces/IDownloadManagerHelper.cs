/*
 * Declares a download contract: start one from an episode number, an ArquivoDTO and a URL, ask
 * whether one is running, or abort it. Callers set three callbacks: PercentageCallback receives
 * strings, and the other two take no arguments.
 */
using RenvoNor.Core.DTO;
using System;

namespace RenvoNor.Core.Interfaces
{
    public interface IDownloadManagerHelper
    {
        void DownloadFileAndSaveInFolder(int numeroEpisodio, ArquivoDTO arquivoDTO, string url);

        bool IsDownloading();

        void AbortDownloading();

        Action<string> PercentageCallback { get; set; }

        Action UpdateEpisodiosListaCallback { get; set; }

        Action FinishedDownloadCallback { get; set; }
    }
}
