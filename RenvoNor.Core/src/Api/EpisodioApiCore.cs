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
            var bst = await RestService.For<IEpisodioApi>(Endpoints.BaseRenvoNorHttpClient()).ListarEpisodios();

            if (bst.IsSuccessStatusCode)
            {
                var conteudo = await bst.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<RespostaDTO<List<EpisodioDTO>>>(conteudo).Conteudo;
            }

            return new List<EpisodioDTO>();
        }

        public async Task<List<EpisodioDTO>> ListarEpisodiosDisponiveis()
        {
            try
            {
                var bst = await RestService.For<IEpisodioApi>(Endpoints.BaseRenvoNorHttpClient()).ListarEpisodiosDisponiveis();

                if (bst.IsSuccessStatusCode)
                {
                    var conteudo = await bst.Content.ReadAsStringAsync();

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
            var bst = await RestService.For<IEpisodioApi>(Endpoints.BaseRenvoNorHttpClient()).VerificarEpisodioDisponivel(numeroEpisodio);

            if (bst.IsSuccessStatusCode)
            {
                var conteudo = await bst.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<RespostaDTO<bool>>(conteudo).Conteudo;
            }

            return false;
        }

        public async Task<List<EpisodioDTO>> ListarEpisodioPorUsuario(int usuarioId)
        {
            var bst = await RestService.For<IEpisodioApi>(Endpoints.BaseRenvoNorHttpClient()).ListarEpisodiosPorUsuario(usuarioId);

            if (bst.IsSuccessStatusCode)
            {
                var conteudo = await bst.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<RespostaDTO<List<EpisodioDTO>>>(conteudo).Conteudo;
            }

            return new List<EpisodioDTO>();
        }

        public async Task<List<EpisodioDTO>> BaixarEpisodio(string chave, int episodio)
        {
            var bst = await RestService.For<IEpisodioApi>(Endpoints.BaseRenvoNorHttpClient()).BaixarEpisodio(chave, episodio);

            if (bst.IsSuccessStatusCode)
            {
                var conteudo = await bst.Content.ReadAsStreamAsync();
            }

            return new List<EpisodioDTO>();
        }

        public async Task<string> ObterUrlEpisodio(string chave, string token)
        {
            var bst = await RestService.For<IEpisodioApi>(Endpoints.BaseRenvoNorHttpClient(35, token)).ObterUrlEpisodio(chave);

            if (bst.IsSuccessStatusCode)
            {
                var conteudo = await bst.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<RespostaDTO<string>>(conteudo).Conteudo;
            }

            return string.Empty;
        }
    }
}
