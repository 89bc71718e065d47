/*
 * Keeps the local records of a user's generated videos and links them to the processing service. A
 * video goes through four steps: Criar inserts a MeuVideo pointing at the original file;
 * SubirVideo uploads it and stores the server's Chave; AtualizarSituacao polls by that Chave; and
 * BaixarVideoProcessado saves the processed video and its thumbnail locally. ListarVideosByUsuario
 * returns only finished videos whose two local files still exist. Records are stored through
 * IPersistenceBase<MeuVideo>, and files are reached through the platform IFileWrapper.
 */
using Renvonor.Ioc;
using Renvonor.Ioc.Injection;
using RenvoNor.Core.DTO;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Base;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Shared.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenvoNor.Core.Bll
{
    public class MeuVideoBll : IMeuVideoBll
    {
        /// <summary>
        /// Resolved from the Xamarin.Forms DependencyService on every access, so each platform
        /// supplies its own file implementation.
        /// </summary>
        public IFileWrapper FileWrapper => DependencyService.Get<IFileWrapper>();

        public void Excluir(MeuVideo meuVideo) => Injector.Resolver<IPersistenceBase<MeuVideo>>().Delete(meuVideo);

        public async Task<MeuVideo> Criar(string arquivo, Episodio episodio, Resolucao resolucao, string tokenUsuario, double tempoVideo)
        {
            try
            {
                var novoVideo = new MeuVideo
                {
                    TokenUsuario = tokenUsuario,
                    DataGeracao = DateTime.Now,
                    EndVideoOriginal = arquivo,
                    NumeroEpisodio = episodio.Numero,
                    Resolucao = Convert.ToInt32(resolucao),
                    TempoVideo = tempoVideo
                };

                await Injector.Resolver<IPersistenceBase<MeuVideo>>().Insert(novoVideo);

                // The inserted instance itself is returned, so the caller can pass it to
                // SubirVideo and later updates reach this same record.
                return novoVideo;
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public async Task<List<MeuVideo>> ListarVideosByUsuario(Usuario usuarioLogado)
        {
            var videosValidos = new List<MeuVideo>();

            var situacao = Convert.ToInt32(SituacaoVideo.Concluido);

            var videos = await Injector.Resolver<IPersistenceBase<MeuVideo>>()
                                       .GetList(i => i.Situacao == situacao && i.TokenUsuario.Equals(usuarioLogado.Token));

            if (videos.Count > 0)
            {
                // The results are copied so records can be removed from the returned list while
                // the loop walks the original. For example, with three finished videos and one
                // missing its thumbnail, two are returned and the third is deleted from the local
                // store.
                videosValidos = videos.ToList();

                foreach (var video in videos)
                {
                    if (!FileWrapper.FileExists(video.EndVideoLocal) || !FileWrapper.FileExists(video.EndMiniaturaLocal))
                    {
                        videosValidos.Remove(video);
                        Excluir(video);
                    }
                }
            }

            return videosValidos;
        }

        public void ExcluirArquivos()
        {
        }

        public async Task SubirVideo(MeuVideo meuVideo, CancellationToken cToken, string EndVideoOriginal, int NumeroEpisodio, Resolucao Resolucao, Usuario usuarioLogado)
        {
            var conteudoVideo = FileWrapper.ReadAllBytes(EndVideoOriginal);

            var response = await Injector.Resolver<IProcessamentoApiCore>().CriarMeuVideo(conteudoVideo, Path.GetFileName(EndVideoOriginal), NumeroEpisodio, usuarioLogado, Resolucao, cToken, meuVideo.TempoVideo);

            // Without a Chave from the server, nothing is saved and the generic ExceptionDTO is
            // raised; a null reply takes this path too.
            if (response?.Chave != null)
            {
                meuVideo.Chave = response.Chave;
                meuVideo.Situacao = Convert.ToInt32(response.Situacao);
                meuVideo.Resolucao = Convert.ToInt32(response.Resolucao);
                meuVideo.NumeroEpisodio = response.NumeroEpisodio;
                meuVideo.UrlMiniaturaRemoto = response.UrlMiniatura;
                meuVideo.UrlVideoRemoto = response.UrlVideoProcessado;

                await Injector.Resolver<IPersistenceBase<MeuVideo>>().Update(meuVideo);
            }
            else
            {
                throw new ExceptionDTO("Ocorreu um erro no processamento do vídeo, tente novamente mais tarde.");
            }
        }

        public async Task AtualizarSituacao(MeuVideo meuVideo)
        {
            var response = await Injector.Resolver<IProcessamentoApiCore>().ObterSituacaoMeuVideo(meuVideo.Chave);

            // The record is written only when the situation has changed, and the remote URLs are
            // replaced only when the new situation is Concluido.
            if (response != null && meuVideo.Situacao != Convert.ToInt32(response.Situacao))
            {
                meuVideo.Situacao = Convert.ToInt32(response.Situacao);

                if (response.Situacao == SituacaoVideo.Concluido)
                {
                    meuVideo.UrlVideoRemoto = response.UrlVideoProcessado;
                    meuVideo.UrlMiniaturaRemoto = response.UrlMiniatura;
                }

                await Injector.Resolver<IPersistenceBase<MeuVideo>>().Update(meuVideo);
            }
        }

        public async Task BaixarVideoProcessado(MeuVideo meuVideo, CancellationToken cToken)
        {
            // File names come from the Chave: for Chave abc, the files are
            // video_abc_processado.mp4 and miniatura_abc.png in the MeusVideos folder.
            var nomeArquivoGerado = FileWrapper.GetFullPath(Pasta.MeusVideos, $"video_{meuVideo.Chave}_processado.mp4");

            await FileWrapper.DownloadFile(meuVideo.UrlVideoRemoto, nomeArquivoGerado, new Progress<int>(), cToken);

            meuVideo.EndVideoLocal = nomeArquivoGerado;

            var nomeArquivoMiniatura = FileWrapper.GetFullPath(Pasta.MeusVideos, $"miniatura_{meuVideo.Chave}.png");

            await FileWrapper.DownloadFile(meuVideo.UrlMiniaturaRemoto, nomeArquivoMiniatura, new Progress<int>(), cToken);

            meuVideo.EndMiniaturaLocal = nomeArquivoMiniatura;

            // Both local paths are persisted together, only after both downloads finish; if either
            // download throws, the stored record keeps its old paths.
            await Injector.Resolver<IPersistenceBase<MeuVideo>>().Update(meuVideo);
        }
    }
}
