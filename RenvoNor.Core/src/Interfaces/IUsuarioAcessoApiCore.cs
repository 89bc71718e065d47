/*
 * Declares asynchronous user-access calls built around a Usuario entity: create, save, login and
 * Facebook login, plus bool checks for token validity and for whether the user exists.
 */
using RenvoNor.Core.DTO;
using RenvoNor.Datasource.Repository.Entity;
using System.Threading.Tasks;

namespace RenvoNor.Core.Interfaces
{
    public interface IUsuarioAcessoApiCore
    {
        Task<UsuarioDTO> CriarUsuario(Usuario usuario);

        Task SalvarUsuario(Usuario usuario);

        Task<UsuarioDTO> Login(Usuario usuario);

        Task<bool> ValidarToken(string token);

        Task<bool> VerificarUsuarioExiste(Usuario usuario);

        Task<UsuarioDTO> LoginFacebook(Usuario usuario);
    }
}
