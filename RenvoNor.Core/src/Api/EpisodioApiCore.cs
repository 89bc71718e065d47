/*
 * Wraps the remote service's episode endpoints for the rest of the core. Every method builds a
 * fresh Refit client for IEpisodioApi from Endpoints.BaseRenvoNorHttpClient() and awaits one call.
 * On a success status it reads the body as text and returns the Conteudo of the RespostaDTO
 * envelope. A non-success status is mapped to an empty list, false or string.Empty instead of an
 * exception, while network and deserialization exceptions still propagate to the caller. No state
 * is kept between calls.
 */
using Renvonor.Ioc;
using Renvonor.Ioc.Injection;
using RenvoNor.Core.DTO;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Api;
using Newtonsoft.Json;
using Refit;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenvoNor.Core.Api
{
    public class EpisodioApiCore : IEpisodioApiCore
    {
        public async Task<List<EpisodioDTO>> ListarEpisodiosApi()
        {
            var resposta = await RestService.For<IEpisodioApi>(Endpoints.BaseRenvoNorHttpClient()).ListarEpisodios();

            if (resposta.IsSuccessStatusCode)
            {
                var conteudo = await resposta.Content.ReadAsStringAsync();

                // The body must deserialize to a RespostaDTO envelope; a body of JSON null makes
                // DeserializeObject return null, and reading Conteudo then throws
                // NullReferenceException.
                return JsonConvert.DeserializeObject<RespostaDTO<List<EpisodioDTO>>>(conteudo).Conteudo;
            }

            return new List<EpisodioDTO>();
        }

        public async Task<List<EpisodioDTO>> ListarEpisodiosDisponiveis()
        {
            try
            {
                var resposta = await RestService.For<IEpisodioApi>(Endpoints.BaseRenvoNorHttpClient()).ListarEpisodiosDisponiveis();

                if (resposta.IsSuccessStatusCode)
                {
                    var conteudo = await resposta.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<RespostaDTO<List<EpisodioDTO>>>(conteudo).Conteudo;
                }
            }
            catch (Exception exeption)
            {
                throw exeption;
            }

            return new List<EpisodioDTO>();
        }

        public async Task<bool> VerificarEpisodioDisponivel(int numeroEpisodio)
        {
            // The episode number goes straight to the API; the result is false both when the
            // server answers no and when the status is not a success.
            var resposta = await RestService.For<IEpisodioApi>(Endpoints.BaseRenvoNorHttpClient()).VerificarEpisodioDisponivel(numeroEpisodio);

            if (resposta.IsSuccessStatusCode)
            {
                var conteudo = await resposta.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<RespostaDTO<bool>>(conteudo).Conteudo;
            }

            return false;
        }

        public async Task<List<EpisodioDTO>> ListarEpisodioPorUsuario(int usuarioId)
        {
            var resposta = await RestService.For<IEpisodioApi>(Endpoints.BaseRenvoNorHttpClient()).ListarEpisodiosPorUsuario(usuarioId);

            if (resposta.IsSuccessStatusCode)
            {
                var conteudo = await resposta.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<RespostaDTO<List<EpisodioDTO>>>(conteudo).Conteudo;
            }

            return new List<EpisodioDTO>();
        }

        public async Task<List<EpisodioDTO>> BaixarEpisodio(string chave, int episodio)
        {
            var resposta = await RestService.For<IEpisodioApi>(Endpoints.BaseRenvoNorHttpClient()).BaixarEpisodio(chave, episodio);

            if (resposta.IsSuccessStatusCode)
            {
                var conteudo = await resposta.Content.ReadAsStreamAsync();
            }

            return new List<EpisodioDTO>();
        }

        public async Task<string> ObterUrlEpisodio(string chave, string token)
        {
            // Unlike the other calls here, this one builds its client with the overload taking 35
            // and the caller's token, so the URL request carries that token.
            var resposta = await RestService.For<IEpisodioApi>(Endpoints.BaseRenvoNorHttpClient(35, token)).ObterUrlEpisodio(chave);

            if (resposta.IsSuccessStatusCode)
            {
                var conteudo = await resposta.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<RespostaDTO<string>>(conteudo).Conteudo;
            }

            return string.Empty;
        }
    }
}
