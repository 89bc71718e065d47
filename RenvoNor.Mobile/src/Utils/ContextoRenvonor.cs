using System.Threading.Tasks;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile.Helpers;
using Renvonor.Ioc.Injection;
using XLabs.Platform.Services;

namespace RenvoNor.Mobile.Utils
{
    /// <summary>
    /// Estado do app: o usuário logado e a conexão com a internet.
    /// </summary>
    public static class ContextoRenvonor
    {
        public static Usuario UsuarioLogado { get; private set; }

        public static bool IsNetworkConnected() => DSHelper.Network.InternetConnectionStatus() != NetworkStatus.NotReachable;

        // Grava no banco local o usuário como logado
        public static void SalvarContexto(Usuario usuario) => Injector.Resolver<IUsuarioBll>().SalvarUsuarioLogado(usuario, true);

        // Lê do banco local o usuário logado
        public static async Task ObterUsuarioLogado() => UsuarioLogado = await Injector.Resolver<IUsuarioBll>().RecuperarUsuarioLogado();
    }
}
