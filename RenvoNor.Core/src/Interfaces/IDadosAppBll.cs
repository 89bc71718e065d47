/*
 * Declares one asynchronous, argument-free call that yields a DadosApp entity.
 */
using RenvoNor.Datasource.Repository.Entity;
using System.Threading.Tasks;

namespace RenvoNor.Core.Interfaces
{
    public interface IDadosAppBll
    {
        Task<DadosApp> RecuperaDadosApp();
    }
}
