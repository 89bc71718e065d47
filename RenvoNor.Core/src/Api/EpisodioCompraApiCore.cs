/*
 * Wraps the purchase-related episode endpoints of IEpisodioCompraApi, building a new Refit client
 * per call from the default Endpoints client. The two listing methods unwrap the RespostaDTO
 * envelope on a success status and fall back to an empty list otherwise, while recording a
 * purchase returns nothing to the caller.
 */
using Renvonor.Ioc;
using Renvonor.Ioc.Injection;
using RenvoNor.Core.DTO;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Api;
using RenvoNor.Datasource.Repository.Entity;
using Newtonsoft.Json;
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenvoNor.Core.Api
{
    public class EpisodioCompraApiCore : IEpisodioCompraApiCore
    {
        public async Task AdicionaCompraEpisodio(EpisodioCompra episodioCompra)
        {
            var resposta = await RestService.For<IEpisodioCompraApi>(Endpoints.BaseRenvoNorHttpClient()).AdicionaCompraEpisodio(episodioCompra);

            if (resposta.IsSuccessStatusCode)
            {
                var conteudo = await resposta.Content.ReadAsStringAsync();

                // Unlike the listings, this reply is read as a bare EpisodioCompraDTO, not inside
                // a RespostaDTO envelope.
                var response = JsonConvert.DeserializeObject<EpisodioCompraDTO>(conteudo);
            }
        }

        public async Task<List<EpisodioDisponivelDTO>> ListarEpisodiosStore(int numeroEpisodio)
        {
            var resposta = await RestService.For<IEpisodioCompraApi>(Endpoints.BaseRenvoNorHttpClient()).ListarEpisodiosStore(numeroEpisodio);

            if (resposta.IsSuccessStatusCode)
            {
                var conteudo = await resposta.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<RespostaDTO<List<EpisodioDisponivelDTO>>>(conteudo).Conteudo;
            }

            return new List<EpisodioDisponivelDTO>();
        }

        /// <summary>
        /// The product id is passed as the given string; the reply uses the same envelope and the
        /// same empty-list fallback as ListarEpisodiosStore.
        /// </summary>
        public async Task<List<EpisodioDisponivelDTO>> ListarEpisodiosByIdProduct(string productId)
        {
            var resposta = await RestService.For<IEpisodioCompraApi>(Endpoints.BaseRenvoNorHttpClient()).ListarEpisodiosByIdProduct(productId);

            if (resposta.IsSuccessStatusCode)
            {
                var conteudo = await resposta.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<RespostaDTO<List<EpisodioDisponivelDTO>>>(conteudo).Conteudo;
            }

            return new List<EpisodioDisponivelDTO>();
        }
    }
}
