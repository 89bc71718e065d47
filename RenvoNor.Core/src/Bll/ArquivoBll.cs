/*
 * Reads, deletes and seeds the local Arquivo records that hold an episode's file entries, taking
 * the store from Injector as IPersistenceBase<Arquivo> on every call. ListarArquivos filters by
 * episode number. Excluir reuses it, listing first and then deleting what it found.
 * InsereArquivosEpisodio writes a fixed set of five records for an episode, one per
 * TipoRelacaoArquivo kind, and returns the same episode object. The synchronous members wait on
 * the store's task through Result instead of awaiting it.
 */
namespace RenvoNor.Core.Bll
{
    using RenvoNor.Core.Interfaces;
    using RenvoNor.Datasource.Repository.Base;
    using RenvoNor.Datasource.Repository.Entity;
    using Renvonor.Ioc.Injection;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using RenvoNor.Datasource.Api;

    /// <inheritdoc />
    public class ArquivoBll : IArquivoBll
    {
        /// <inheritdoc />
        public async Task<List<Arquivo>> ListarArquivos(int numeroEpisodio)
        {
            // The null-conditional turns a null result from GetList into a null list instead of an
            // exception, so callers must check for null as well as for an empty list.
            return ( await Injector.Resolver<IPersistenceBase<Arquivo>>().GetList(i => i.NumeroEpisodio == numeroEpisodio))?.ToList<Arquivo>();
        }

        /// <inheritdoc />
        public List<Arquivo> ListarTodosArquivos()
        {
            // No filter is applied, so every Arquivo row comes back, copied into a new list after
            // waiting synchronously for Get.
            return Injector.Resolver<IPersistenceBase<Arquivo>>().Get<List<Arquivo>>().Result.ToList();
        }

        /// <inheritdoc />
        public Arquivo ObterArquivo(int numeroEpisodio, int imagemClipe)
        {
            // TipoRelacao is stored and compared as an int, so the second argument is a
            // TipoRelacaoArquivo value cast to int; the call waits synchronously for the matching
            // record.
            return Injector.Resolver<IPersistenceBase<Arquivo>>().Get(i => i.NumeroEpisodio == numeroEpisodio && i.TipoRelacao == imagemClipe).Result;
        }

        /// <inheritdoc />
        public void Excluir(int numeroEpisodio)
        {
            // ListarArquivos is not awaited here, so resultList is the task itself; the null check
            // tests the task, and Result below waits for the list.
            var resultList = this.ListarArquivos(numeroEpisodio);
            if (resultList != null)
                Injector.Resolver<IPersistenceBase<Arquivo>>().DeleteAll(resultList.Result);
        }

        /// <inheritdoc />
        public async Task<Episodio> InsereArquivosEpisodio(Episodio episodio)
        {
            List<Arquivo> arquivoEpisodio = new List<Arquivo>();
            // One record per kind of file follows. The episode image keeps a bare local name,
            // episode3.png for episode 3; the other four join Endpoints.BaseBlobStorageUrl, the
            // number and a file name, giving …3/clipe.mp4. Size and CarimboData are fixed
            // literals, Alterado starts false, and each record gets a fresh Guid string as
            // Identificador.
            arquivoEpisodio.Add(new Arquivo() { NumeroEpisodio = episodio.Numero, Nome = "imagem.png", UrlLocal = $"{"episode"}{episodio.Numero}{".png"}", Tamanho = 141542, CarimboData = 636503616000000000, Tipo = "application/octet-stream", TipoRelacao = (int)RenvoNor.Shared.Enums.TipoRelacaoArquivo.ImagemEpisodio, Identificador = Guid.NewGuid().ToString(), Alterado = false });
            arquivoEpisodio.Add(new Arquivo() { NumeroEpisodio = episodio.Numero, Nome = "clipe.mp4", UrlLocal = $"{Endpoints.BaseBlobStorageUrl}{episodio.Numero}{"/clipe.mp4"}", Tamanho = 10051475, CarimboData = 636503616000000000, Tipo = "application/octet-stream", TipoRelacao = (int)RenvoNor.Shared.Enums.TipoRelacaoArquivo.VideoClip, Identificador = Guid.NewGuid().ToString(), Alterado = false });
            arquivoEpisodio.Add(new Arquivo() { NumeroEpisodio = episodio.Numero, Nome = "video.mp4", UrlLocal = $"{Endpoints.BaseBlobStorageUrl}{episodio.Numero}{"/video.mp4"}", Tamanho = 35959818, CarimboData = 636503616000000000, Tipo = "application/octet-stream", TipoRelacao = (int)RenvoNor.Shared.Enums.TipoRelacaoArquivo.VideoEpisodio, Identificador = Guid.NewGuid().ToString(), Alterado = false });
            arquivoEpisodio.Add(new Arquivo() { NumeroEpisodio = episodio.Numero, Nome = "atividade.mp4", UrlLocal = $"{Endpoints.BaseBlobStorageUrl}{episodio.Numero}{"/atividade.mp4"}", Tamanho = 35959818, CarimboData = 636503616000000000, Tipo = "application/octet-stream", TipoRelacao = (int)RenvoNor.Shared.Enums.TipoRelacaoArquivo.VideoAtividade, Identificador = Guid.NewGuid().ToString(), Alterado = false });
            arquivoEpisodio.Add(new Arquivo() { NumeroEpisodio = episodio.Numero, Nome = "imagem_clipe.png", UrlLocal = $"{Endpoints.BaseBlobStorageUrl}{episodio.Numero}{"/imagem_clipe.jpg"}", Tamanho = 141542, CarimboData = 636503616000000000, Tipo = "application/octet-stream", TipoRelacao = (int)RenvoNor.Shared.Enums.TipoRelacaoArquivo.ImagemClip, Identificador = Guid.NewGuid().ToString(), Alterado = false });
            // All five records go to InsertAll in one call. The episode is not changed, only
            // returned, so callers can assign or chain it.
            await Injector.Resolver<IPersistenceBase<Arquivo>>().InsertAll(arquivoEpisodio);

            return episodio;
        }
    }
}
