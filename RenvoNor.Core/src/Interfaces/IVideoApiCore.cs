/*
 * VideoApiCore implements this, and when the response is not successful it returns a newly
 * constructed ArquivoDTO rather than null.
 */
using RenvoNor.Core.DTO;
using System.Threading.Tasks;

namespace RenvoNor.Core.Interfaces
{
    public interface IVideoApiCore
    {
        Task<ArquivoDTO> RecuperarVideoArquivo(int codigoEpisodio);
    }
}
