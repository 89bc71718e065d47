using RenvoNor.Core.DTO;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Api;
using Newtonsoft.Json;
using Refit;
using System.Net.Http;
using System.Threading.Tasks;

namespace RenvoNor.Core.Api
{
    public class VideoApiCore : IVideoApiCore
    {
        public async Task<ArquivoDTO> RecuperarVideoArquivo(int codigoEpisodio)
        {
            // Builds a new Refit client for every call. The 35 and null arguments go to
            // Endpoints.BaseRenvoNorHttpClient as they are.
            var apiClient = RestService.For<IVideoApi>(Endpoints.BaseRenvoNorHttpClient(35, null));

            var response = await apiClient.RecuperarVideoArquivo(codigoEpisodio);
            // A non-success status does not throw here. It falls through to the empty DTO below.
            if (response.IsSuccessStatusCode)
            {
                // Reads the body and unwraps the Conteudo field of the RespostaDTO envelope. A
                // null body or null Conteudo makes this return null.
                return JsonConvert.DeserializeObject<RespostaDTO<ArquivoDTO>>(await response.Content.ReadAsStringAsync()).Conteudo;
            }

            // On failure callers get an empty ArquivoDTO, not null. A failed request therefore
            // looks the same as an episode with no file.
            return new ArquivoDTO();
        }
    }
}
