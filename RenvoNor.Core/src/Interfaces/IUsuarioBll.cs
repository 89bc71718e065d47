/*
 * Works from plain credentials or a LoginUsuarioDTO and yields Usuario entities. It covers
 * creation, login by email and password, Facebook login by email alone and an existence check, and
 * it stores and reads back the logged-in user with a logado flag.
 */
using RenvoNor.Core.DTO;
using RenvoNor.Datasource.Repository.Entity;
using System.Threading.Tasks;

namespace RenvoNor.Core.Interfaces
{
    public interface IUsuarioBll
    {
        Task<Usuario> Criar(LoginUsuarioDTO dto);

        Task<Usuario> Login(string email, string senha);

        void SalvarUsuarioLogado(Usuario usuario, bool logado);

        Task<Usuario> RecuperarUsuarioLogado();

        Task<bool> VerificarUsuarioExiste(string email, string senha);

        Task<Usuario> LoginFacebook(string email);
    }
}
