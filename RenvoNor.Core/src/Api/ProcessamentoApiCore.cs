/*
 * Talks to the video-processing endpoints: it uploads a recorded video, asks the server to start
 * processing a key, and polls the state of a processed video. Each call creates its own Refit
 * client for IProcessamentoApi. The upload returns the server's MeuVideoDTO, whose Chave later
 * identifies the video in the status query. Unexpected upload failures are turned into a
 * user-facing ExceptionDTO.
 */
using Renvonor.Ioc;
using Renvonor.Ioc.Injection;
using RenvoNor.Core.DTO;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Api;
using RenvoNor.Datasource.Repository.Entity;
using Newtonsoft.Json;
using Refit;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RenvoNor.Core.Api
{
    public class ProcessamentoApiCore : IProcessamentoApiCore
    {
        public async Task<MeuVideoDTO> CriarMeuVideo(byte[] conteudoVideo, string nomeArquivo, int numeroEpisodio, Usuario usuario, RenvoNor.Shared.Enums.Resolucao resolucao, CancellationToken cToken, double tempoVideo)
        {
            try
            {
                var responseDTO = new RespostaDTO<MeuVideoDTO>();

                var api = RestService.For<IProcessamentoApi>(Endpoints.BaseRenvoNorHttpClient(50, usuario.Token));

                // The bytes travel as a multipart file part named after nomeArquivo. The token,
                // episode number, the resolution's enum integer value and the duration are sent
                // alongside.
                var content = new ByteArrayPart(conteudoVideo, nomeArquivo);

                var resposta = await api.CriarMeuVideo(content, usuario?.Token, numeroEpisodio, Convert.ToInt32(resolucao), tempoVideo, cToken);

                if (resposta.IsSuccessStatusCode)
                {
                    var conteudo = await resposta.Content.ReadAsStringAsync();

                    responseDTO = JsonConvert.DeserializeObject<RespostaDTO<MeuVideoDTO>>(conteudo);
                }

                return responseDTO?.Conteudo;
            }
            catch (TaskCanceledException)
            {
                // Cancellation through cToken, and HttpClient timeouts, surface as
                // TaskCanceledException and yield null instead of an error.
                return null;
            }
            catch (Exception exception)
            {
                // Any other failure becomes a connectivity message, unless an ExceptionDTO is
                // already present directly or as the inner exception; in that case it is rethrown
                // unchanged.
                if (!(exception is ExceptionDTO) && !(exception.InnerException is ExceptionDTO))
                {
                    throw new ExceptionDTO("Verifique seu acesso à internet");
                }

                throw exception;
            }
        }

        public async Task IniciarProcessamento(string chave)
        {
            var resposta = await RestService.For<IProcessamentoApi>(Endpoints.BaseRenvoNorHttpClient()).IniciarProcessamento(chave);

            if (resposta.IsSuccessStatusCode)
            {
                var conteudo = await resposta.Content.ReadAsStringAsync();
            }
        }

        public async Task<MeuVideoDTO> ObterSituacaoMeuVideo(string chave)
        {
            var responseDTO = new RespostaDTO<MeuVideoDTO>();

            var api = RestService.For<IProcessamentoApi>(Endpoints.BaseRenvoNorHttpClient());

            var resposta = await api.ObterSituacaoMeuVideo(chave);

            if (resposta.IsSuccessStatusCode)
            {
                var conteudo = await resposta.Content.ReadAsStringAsync();

                responseDTO = JsonConvert.DeserializeObject<RespostaDTO<MeuVideoDTO>>(conteudo);
            }

            return responseDTO?.Conteudo;
        }
    }
}
