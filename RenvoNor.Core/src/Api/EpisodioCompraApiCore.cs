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
            var bst = await RestService.For<IEpisodioCompraApi>(Endpoints.BaseRenvoNorHttpClient()).AdicionaCompraEpisodio(episodioCompra);

            if (bst.IsSuccessStatusCode)
            {
                var conteudo = await bst.Content.ReadAsStringAsync();

                var response = JsonConvert.DeserializeObject<EpisodioCompraDTO>(conteudo);
            }
        }

        public async Task<List<EpisodioDisponivelDTO>> ListarEpisodiosStore(int numeroEpisodio)
        {
            var bst = await RestService.For<IEpisodioCompraApi>(Endpoints.BaseRenvoNorHttpClient()).ListarEpisodiosStore(numeroEpisodio);

            if (bst.IsSuccessStatusCode)
            {
                var conteudo = await bst.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<RespostaDTO<List<EpisodioDisponivelDTO>>>(conteudo).Conteudo;
            }

            return new List<EpisodioDisponivelDTO>();
        }

        public async Task<List<EpisodioDisponivelDTO>> ListarEpisodiosByIdProduct(string productId)
        {
            var bst = await RestService.For<IEpisodioCompraApi>(Endpoints.BaseRenvoNorHttpClient()).ListarEpisodiosByIdProduct(productId);

            if (bst.IsSuccessStatusCode)
            {
                var conteudo = await bst.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<RespostaDTO<List<EpisodioDisponivelDTO>>>(conteudo).Conteudo;
            }

            return new List<EpisodioDisponivelDTO>();
        }
    }
}
