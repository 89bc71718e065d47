/*
 * Loads the app-data row whose Codigo is 1 from the local store and falls back to a new empty
 * DadosApp when none exists, so callers never receive null.
 */
namespace RenvoNor.Core.Bll
{
    using RenvoNor.Core.Interfaces;
    using RenvoNor.Datasource.Repository.Base;
    using RenvoNor.Datasource.Repository.Entity;
    using Renvonor.Ioc.Injection;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Linq;

    /// <inheritdoc />
    public class DadosAppBll : IDadosAppBll
    {
        /// <inheritdoc />
        public async Task<DadosApp> RecuperaDadosApp()
        {
            var dadosApp = await Injector.Resolver<IPersistenceBase<DadosApp>>().Get(x => x.Codigo == 1);
            if (dadosApp != null) return dadosApp;
            else return new DadosApp();
        }
    }
}
