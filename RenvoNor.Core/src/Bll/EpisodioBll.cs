/*
 * Builds Episodio objects from two sources: the remote episode API, whose items are copied field
 * by field into new entities, and the local store, which holds active episodes and their Arquivo
 * rows. CarregarInformacoesEpisodio and CarregarInformacoesEpisodioOnline fill an episode's Local*
 * fields from those rows through IArquivoBll. When no rows exist, the first falls back to fixed
 * bundled paths, and the second seeds rows through InsereArquivosEpisodio, also reseeding when
 * fewer than five exist. Every collaborator is resolved from Injector at the moment of use, so
 * App.RegistrarClasses must run first.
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
    using Newtonsoft.Json;
    using RenvoNor.Shared.Enums;
    using Xamarin.Forms;
    using RenvoNor.Datasource.Api;

    /// <inheritdoc />
    public class EpisodioBll : IEpisodioBll
    {
        /// <inheritdoc />
        public async Task<List<Episodio>> ListaEpisodioDisponivelUsuario(int codigoUsuario)
        {
            var episodioRetorno = new List<Episodio>();
            var episodios = await Injector.Resolver<IEpisodioApiCore>().ListarEpisodioPorUsuario(codigoUsuario);
            // Count > 0 on a null reference yields false, so a null reply and an empty reply both
            // end in a fresh empty list.
            if (episodios?.Count > 0)
            {
                foreach (var episodio in episodios)
                {
                    // The API item's Url* values are stored unchanged in the Local* fields, so
                    // after this mapping those fields hold whatever the API sent, not paths from
                    // Arquivo rows.
                    var ep = new Datasource.Repository.Entity.Episodio();
                    ep.Nome = episodio.Nome;
                    ep.Numero = episodio.Numero;
                    ep.LocalImagem = episodio.UrlImagem;
                    ep.LocalVideo = episodio.UrlVideo;
                    ep.LocalAtividade = episodio.UrlImagemAtividade;
                    ep.LocalClip = episodio.UrlClipe;
                    ep.LocalImagemClipe = episodio.UrlImagemClipe;
                    episodioRetorno.Add(ep);
                }
                return episodioRetorno;
            }
            else return new List<Episodio>();
        }

        /// <inheritdoc />
        public async Task<List<Episodio>> ListaEpisodioDisponivelDownload()
        {
            var episodioRetorno = new List<Episodio>();
            var episodios = await Injector.Resolver<IEpisodioApiCore>().ListarEpisodiosDisponiveis();
            // Same mapping as ListaEpisodioDisponivelUsuario, fed by the list of episodes
            // available for download; comparing Any() with true folds a null reply into the
            // empty-list branch.
            if ((episodios?.Any() == true))
            {
                foreach (var episodio in episodios)
                {
                    var episodioLocal = new Episodio();
                    episodioLocal.Nome = episodio.Nome;
                    episodioLocal.Numero = episodio.Numero;
                    episodioLocal.LocalImagem = episodio.UrlImagem;
                    episodioLocal.LocalVideo = episodio.UrlVideo;
                    episodioLocal.LocalAtividade = episodio.UrlImagemAtividade;
                    episodioLocal.LocalClip = episodio.UrlClipe;
                    episodioLocal.LocalImagemClipe = episodio.UrlImagemClipe;
                    episodioRetorno.Add(episodioLocal);
                }
                return episodioRetorno;
            }
            else return new List<Episodio>();
        }

        /// <inheritdoc />
        public async Task<List<Episodio>> ListarEpisodiosLocal()
        {
            // Only rows with Ativo set are read. They are then ordered by Numero descending, so
            // episodes 1, 3 and 2 come back as 3, 2, 1.
            var episodios = await Injector.Resolver<IPersistenceBase<Episodio>>().Get<Episodio>(i => i.Ativo);
            if (episodios != null)
            {
                var episodioRetorno = episodios.ToList().OrderByDescending(x => x.Numero).ToList();
                return episodioRetorno;
            }
            else return new List<Episodio>();
        }

        /// <inheritdoc />
        public async Task<bool> CarregarInformacoesEpisodio(Episodio episodio)
        {
            // The episode's Arquivo rows decide the result. With at least one row, every Local*
            // field is filled from them and true is returned. With none, the bundled defaults are
            // applied and false is returned.
            var arquivos = await Injector.Resolver<IArquivoBll>().ListarArquivos(episodio.Numero);
            if (arquivos?.Count > 0)
            {
                // Each field takes the UrlLocal of the first row of its kind, and a kind with no
                // row sets its field to null. Unlike the online variant, this method also fills
                // the pre-sale and promotional images.
                episodio.LocalImagem = arquivos.Where(i => i.TipoRelacao == Convert.ToInt32(TipoRelacaoArquivo.ImagemEpisodio)).Select(i => i.UrlLocal).FirstOrDefault();
                episodio.LocalAtividade = arquivos.Where(i => i.TipoRelacao == Convert.ToInt32(TipoRelacaoArquivo.VideoAtividade)).Select(i => i.UrlLocal).FirstOrDefault();
                episodio.LocalVideo = arquivos.Where(i => i.TipoRelacao == Convert.ToInt32(TipoRelacaoArquivo.VideoEpisodio)).Select(i => i.UrlLocal).FirstOrDefault();
                episodio.LocalClip = arquivos.Where(i => i.TipoRelacao == Convert.ToInt32(TipoRelacaoArquivo.VideoClip)).Select(i => i.UrlLocal).FirstOrDefault();
                episodio.LocalImagemClipe = arquivos.Where(i => i.TipoRelacao == Convert.ToInt32(TipoRelacaoArquivo.ImagemClip)).Select(i => i.UrlLocal).FirstOrDefault();
                episodio.LocalImagemPrevenda = arquivos.Where(i => i.TipoRelacao == Convert.ToInt32(TipoRelacaoArquivo.ImagemPreVenda)).Select(i => i.UrlLocal).FirstOrDefault();
                episodio.LocalImagemPromocional = arquivos.Where(i => i.TipoRelacao == Convert.ToInt32(TipoRelacaoArquivo.ImagemPromocional)).Select(i => i.UrlLocal).FirstOrDefault();

                return true;
            }
            else
            {
                CarregarInformacoesEpisodioLocal(episodio);
                return false;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Carregar o video do episodio a partir do bd local
        /// </summary>
        public async Task<Episodio> CarregarInformacoesEpisodioOnline(Episodio episodio)
        {
            // The row count picks the path: null or zero rows seeds the five defaults, one to four
            // rows deletes and reseeds, and five or more rows reads the paths from the rows.
            var arquivo = await Injector.Resolver<IArquivoBll>().ListarArquivos(episodio.Numero);
            // InsereArquivosEpisodio returns the same object it received, so after seeding, the
            // episode's Local* fields keep their earlier values rather than being read from the
            // new rows.
            if (arquivo == null || arquivo?.Count == 0) episodio = await Injector.Resolver<IArquivoBll>().InsereArquivosEpisodio(episodio);
            else if (arquivo?.Count < 5)
            {
                // A partial set, for example three of the five kinds, is removed through Excluir
                // before the full default set is inserted again.
                Injector.Resolver<IArquivoBll>().Excluir(episodio.Numero);
                episodio = await Injector.Resolver<IArquivoBll>().InsereArquivosEpisodio(episodio);
            }
            else
            {
                // This branch is reached only with five or more records. Each field takes the
                // record of its own kind of file; a kind that is absent leaves its field null.
                episodio.LocalImagem = arquivo != null ? arquivo.FirstOrDefault(x => x.TipoRelacao == (int)TipoRelacaoArquivo.ImagemEpisodio)?.UrlLocal : null;
                episodio.LocalClip = arquivo != null ? arquivo.FirstOrDefault(x => x.TipoRelacao == (int)TipoRelacaoArquivo.VideoClip)?.UrlLocal : null;
                episodio.LocalVideo = arquivo != null ? arquivo.FirstOrDefault(x => x.TipoRelacao == (int)TipoRelacaoArquivo.VideoEpisodio)?.UrlLocal : null;
                episodio.LocalAtividade = arquivo != null ? arquivo.FirstOrDefault(x => x.TipoRelacao == (int)TipoRelacaoArquivo.VideoAtividade)?.UrlLocal : null;
                episodio.LocalImagemClipe = arquivo != null ? arquivo.FirstOrDefault(x => x.TipoRelacao == (int)TipoRelacaoArquivo.ImagemClip)?.UrlLocal : null;
            }

            return episodio;
        }

        /// <inheritdoc />
        public void CarregarInformacoesEpisodioLocal(Episodio episodio)
        {
            // These fixed paths point any episode at the bundled episode-1 files, whatever its
            // number. The pre-sale and promotional images are set to empty strings rather than
            // null.
            episodio.LocalImagem = "episode1.png";
            episodio.LocalAtividade = "assets://episodio_1_atividade.mp4";
            episodio.LocalVideo = "assets://episodio_1_video.mp4";
            episodio.LocalClip = "assets://episodio_1_clipe.mp4";
            episodio.LocalImagemClipe = "assets://episodio_1_imagem.jpg";
            episodio.LocalImagemPrevenda = "";
            episodio.LocalImagemPromocional = "";
        }

        /// <inheritdoc />
        public async Task<bool> Atualizar(bool suprimirErro)
        {
            return false;
        }

        /// <inheritdoc />
        public void SalvarEpisodio(Episodio episodio)
        {
            // Stores changes to an already saved episode through the Episodio store's Update.
            Injector.Resolver<IPersistenceBase<Episodio>>().Update(episodio);
        }
    }
}
