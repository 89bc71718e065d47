/*
 * Downloads an episode file with the plugin's download manager and records it in the local
 * database when it completes. DownloadFileAndSaveInFolder creates the download, sets a path
 * callback on the shared manager, attaches a status and progress handler, and only then starts it.
 * When the manager asks for the path, the callback builds the episode folder and file name and
 * prepares an Arquivo entity. On COMPLETED the handler inserts that entity and raises
 * FinishedDownloadCallback, while byte counts become a percentage string for PercentageCallback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using RenvoNor.Core.DTO;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Base;
using RenvoNor.Mobile.Utils;
using RenvoNor.Shared.Enums;
using Renvonor.Ioc.Injection;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;

namespace RenvoNor.Mobile.Android.Utils
{
    public class DownloadManagerHelper : IDownloadManagerHelper
    {
        /// <summary>
        /// Only the most recently started download is held, so IsDownloading and AbortDownloading
        /// act on that one alone.
        /// </summary>
        IDownloadFile _downloadFile;
        private DownloadManagerImplementation DM { get; set; }

        public Action<string> PercentageCallback { get; set; }
        public Action UpdateEpisodiosListaCallback { get; set; }
        public Action FinishedDownloadCallback { get; set; }

        IList<ArquivosDownloadDTO> Arquivos = new List<ArquivosDownloadDTO>();

        RenvoNor.Datasource.Repository.Entity.Arquivo _arquivoEntity;

        public DownloadManagerHelper()
        {
            DM = CrossDownloadManager.Current as DownloadManagerImplementation;
            // Downloads started here appear in the system Downloads list.
            DM.IsVisibleInDownloadsUi = true;
        }

        public void AbortDownloading()
        {
            CrossDownloadManager.Current.Abort(_downloadFile);
        }

        public void DownloadFileAndSaveInFolder(int numeroEpisodio, ArquivoDTO arquivoDTO, string url)
        {
            _downloadFile = DM.CreateDownloadFile(url);

            // PathNameForDownloadedFile belongs to the shared manager, so each call replaces the
            // previous callback. It captures this episode and DTO, and besides returning the path
            // it builds _arquivoEntity for the completion handler to save.
            DM.PathNameForDownloadedFile = file =>
            {
                //set the path to save the file to
                var fileWrapper = Injector.Resolver<IFileWrapper>();
                // Example: episode 3, video gives <external
                // storage>/Renvonor/3/episodio3.video.mp4.
                var rootFolder = fileWrapper.GetPath(Pasta.Dcim) + "/Renvonor/";
                var path = Path.Combine(rootFolder, numeroEpisodio.ToString());

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // The suffix follows the relation type: episode 3 as a clip gives
                // episodio3.clipe.mp4, and as an activity gives episodio3.atividade.mp4.
                string nomeArquivo = string.Empty;
                switch (arquivoDTO.TipoRelacao)
                {
                    case TipoRelacaoArquivo.Video:
                        nomeArquivo = $"episodio{numeroEpisodio}.video.mp4";
                        break;

                    case TipoRelacaoArquivo.Clip:
                        nomeArquivo = $"episodio{numeroEpisodio}.clipe.mp4";
                        break;

                    case TipoRelacaoArquivo.Atividade:
                        nomeArquivo = $"episodio{numeroEpisodio}.atividade.mp4";
                        break;
                }                                        

                CreateNewArquivo(arquivoDTO, numeroEpisodio, Path.Combine(path + "/", nomeArquivo));

                return Path.Combine(path + "/", nomeArquivo);
            };

            // The handler is attached before Start so that no status or progress change is missed.
            OnFilePropertyChanged();

            DM.Start(_downloadFile, true);
        }

        public bool IsDownloading()
        {
            if (_downloadFile == null)
                return false;

            // Paused and pending downloads still count as in progress; only completed, canceled
            // and failed ones do not.
            switch (_downloadFile.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PAUSED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                    return true;
                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.FAILED:
                    return false;
            }

            // Any status outside these seven values throws.
            throw new ArgumentOutOfRangeException();
        }


        void OnFilePropertyChanged()
        {
            _downloadFile.PropertyChanged += (sender, e) =>
            {
                var file = (IDownloadFile)sender;

                // FAILED and CANCELED are matched but do nothing, so no entity is stored and
                // FinishedDownloadCallback is not raised for them.
                if (e.PropertyName == "Status")
                {
                    switch (file.Status)
                    {
                        case DownloadFileStatus.COMPLETED:
                            InsertArquivoAfterDownload();
                            FinishedDownloadCallback?.Invoke();
                            break;
                        case DownloadFileStatus.FAILED:
                        case DownloadFileStatus.CANCELED:
                            break;
                    }
                }
                if (e.PropertyName == "TotalBytesWritten" || e.PropertyName == "TotalBytesExpected")
                {
                    var total = file.TotalBytesExpected;
                    var written = file.TotalBytesWritten;

                    // Progress is reported only once the expected size is known, so no division by
                    // a zero total occurs; the rounded value is sent as text such as "50%".
                    if (total > 0)
                    {
                        double percentage = Math.Round(Convert.ToDouble(written / total * 100));

                        PercentageCallback?.Invoke($"{percentage}%");
                    }
                }
            };
        }

        /// <summary>
        /// This only builds the entity in memory; it reaches the database in
        /// InsertArquivoAfterDownload, after the download completes.
        /// </summary>
        void CreateNewArquivo(ArquivoDTO arquivoDTO, int numeroEpisodio, string urlLocal)
        {
            /// Arquivo no banco local
            _arquivoEntity = new RenvoNor.Datasource.Repository.Entity.Arquivo
            {
                NumeroEpisodio = numeroEpisodio,
                Identificador = arquivoDTO.Identificador,
                Nome = arquivoDTO.Nome,
                UrlLocal = urlLocal,                
                TipoRelacao = Convert.ToInt32(arquivoDTO.TipoRelacao),
                Tipo = "application/octet-stream",
                Tamanho = 141542,
                CarimboData = 636503616000000000,
            };
        }

        async void InsertArquivoAfterDownload()
        {            
            // Nothing is stored if the path callback never ran or if the episode number is not
            // positive.
            if (_arquivoEntity != null && _arquivoEntity.NumeroEpisodio > 0)
            {
                // Insere o arquivo na base local
                await Injector.Resolver<IPersistenceBase<RenvoNor.Datasource.Repository.Entity.Arquivo>>().Insert(_arquivoEntity);
            }            
        }
    }
}
