/*
 * Seeds the local database with a free first episode. It queries the Arquivo repository for files
 * of episode 1 and, only when that list is empty, builds five file records and one Episodio
 * record. Both record kinds are inserted through repositories resolved from Injector. The single
 * static method is async void, so a caller gets no task back: it cannot wait for the seed to
 * finish or catch its exceptions, and the inserts run on after the first await yields.
 */
using System.Collections.Generic;
using RenvoNor.Datasource.Repository.Base;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Shared.Enums;
using Renvonor.Ioc.Injection;

namespace RenvoNor.Mobile
{
    public class EpisodeFreeHelper
    {
        /// <summary>
        /// Seeds episode 1 and its five files only when no Arquivo row has NumeroEpisodio 1, so
        /// repeat calls after a seed insert nothing. A null list from GetList also skips the seed,
        /// because null?.Count is null, not 0.
        /// </summary>
        public static async void InsereEpisodio1Gratis()
        {
            // The filter is passed as an expression, so a repository like PersistenceBase can
            // apply it as a query Where rather than loading every file row.
            if ((await Injector
                    .Resolver<IPersistenceBase<Arquivo>>()
                    .GetList(x => x.NumeroEpisodio == 1))
                    ?.Count == 0)
            {
                // All five files share NumeroEpisodio 1, Alterado false and a fixed Identificador,
                // so every install seeds rows with the same identifiers.
                List<Arquivo> lstArquivos = new List<Arquivo>();
                // Each entry uses a different TipoRelacaoArquivo value, one for each role a file
                // plays for the episode: episode image, clip video, episode video, activity video
                // and clip image.
                lstArquivos.Add(new Arquivo
                {
                    NumeroEpisodio = 1,
                    Nome = "imagem.png",
                    UrlLocal = "episodio_1_imagem.png",
                    Tamanho = 141542,
                    CarimboData = 636503616000000000,
                    Tipo = "application/octet-stream",
                    TipoRelacao = (int)TipoRelacaoArquivo.ImagemEpisodio,
                    Identificador = "4ba8302a-58d2-4265-9a3b-8e25c6c6e205",
                    Alterado = false
                });
                lstArquivos.Add(new Arquivo
                {
                    NumeroEpisodio = 1,
                    Nome = "clipe.mp4",
                    UrlLocal = "assets://episodio_1_clipe.mp4",
                    Tamanho = 10051475,
                    CarimboData = 636503616000000000,
                    Tipo = "application/octet-stream",
                    TipoRelacao = (int)TipoRelacaoArquivo.VideoClip,
                    Identificador = "c0aae619-0a13-4203-acfc-e941224b43f4",
                    Alterado = false
                });
                lstArquivos.Add(new Arquivo
                {
                    NumeroEpisodio = 1,
                    Nome = "video.mp4",
                    UrlLocal = "assets://episodio_1_video.mp4",
                    Tamanho = 35959818,
                    CarimboData = 636503616000000000,
                    Tipo = "application/octet-stream",
                    TipoRelacao = (int)TipoRelacaoArquivo.VideoEpisodio,
                    Identificador = "683f4b29-59ee-4a03-a78e-e47d701c16f5",
                    Alterado = false
                });
                lstArquivos.Add(new Arquivo
                {
                    NumeroEpisodio = 1,
                    Nome = "atividade.mp4",
                    UrlLocal = "assets://episodio_1_atividade.mp4",
                    Tamanho = 35959818,
                    CarimboData = 636503616000000000,
                    Tipo = "application/octet-stream",
                    TipoRelacao = (int)TipoRelacaoArquivo.VideoAtividade,
                    Identificador = "54540924-1feb-408a-a8d8-f12810fdaf15",
                    Alterado = false
                });
                lstArquivos.Add(new Arquivo
                {
                    NumeroEpisodio = 1,
                    Nome = "imagem_clipe.png",
                    UrlLocal = "assets://episodio_1_imagem.png",
                    Tamanho = 141542,
                    CarimboData = 636503616000000000,
                    Tipo = "application/octet-stream",
                    TipoRelacao = (int)TipoRelacaoArquivo.ImagemClip,
                    Identificador = "d049b6f3-278d-4861-819d-36b4ed520c50",
                    Alterado = false
                });

                // Numero 1 matches the NumeroEpisodio of the five files, and that shared number is
                // the only link between the episode and its files built here.
                var ep = new Episodio()
                {
                    Numero = 1,
                    Nome = "episodio 1",
                    PreVenda = false,
                    Ativo = true
                };
                // The episode is inserted before its files, in two separate calls. The guard above
                // checks only Arquivo rows, so it does not see an Episodio row left from an
                // earlier run.
                await Injector.Resolver<IPersistenceBase<Episodio>>().Insert(ep);
                // If the resolved repository is PersistenceBase, InsertAll wraps the five inserts
                // in one transaction, so either all the files are stored or none are.
                await Injector.Resolver<IPersistenceBase<Arquivo>>().InsertAll(lstArquivos);
            }
        }
    }
}
