/*
 * Starts the app: the constructor creates the local database and its tables, registers factories
 * with Injector, calls EpisodeFreeHelper.InsereEpisodio1Gratis, and only then shows Principal and
 * exposes its navigation. The order matters because the Bll and persistence classes resolve their
 * collaborators from Injector on each call, so nothing that uses them may run before
 * RegistrarClasses. OnSleep and OnResume re-raise the lifecycle as static events for any
 * subscriber.
 */
using System;
using RenvoNor.Core.Api;
using RenvoNor.Core.Bll;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Helpers;
using RenvoNor.Datasource.Repository.Base;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile.Pages;
using Renvonor.Ioc.Injection;
using Xamarin.Forms;

namespace RenvoNor.Mobile
{
    public class App : Application
    {
        /// <summary>
        /// Navigation of the main page, where the app's pages are pushed.
        /// </summary>
        public static INavigation Navigation { get; private set; }

        /// <summary>
        /// Shows or hides the wait indicator; Principal hands its spinner to it.
        /// </summary>
        public static Action<bool> Carregando { get; set; }

        /// <summary>
        /// Static events keep each subscriber referenced until it removes its handler.
        /// </summary>
        public static event EventHandler onSleep;
        public static event EventHandler onResume;

        public App()
        {
            var banco = new DatabaseHelper();
            banco.CreateDatabase();
            banco.CreateTables();
            // Runs after the tables exist and before the helper call and Principal below, which
            // come after every registration is in place.
            RegistrarClasses();
            EpisodeFreeHelper.InsereEpisodio1Gratis();

            MainPage = new Principal();
            // Taken right after MainPage is set, so Navigation is null until the constructor
            // reaches this line.
            Navigation = MainPage.Navigation;
        }

        /// <summary>
        /// Registers with Injector every class the app resolves there.
        /// </summary>
        public static void RegistrarClasses()
        {
            // IPersistenceBase is registered once per entity type; each line pairs one closed
            // generic interface with its concrete PersistenceBase.
            Injector.Registrar<IPersistenceBase<Arquivo>>(() => new PersistenceBase<Arquivo>());
            Injector.Registrar<IPersistenceBase<DadosApp>>(() => new PersistenceBase<DadosApp>());
            Injector.Registrar<IPersistenceBase<Episodio>>(() => new PersistenceBase<Episodio>());
            Injector.Registrar<IPersistenceBase<EpisodioCompra>>(() => new PersistenceBase<EpisodioCompra>());
            Injector.Registrar<IPersistenceBase<MeuVideo>>(() => new PersistenceBase<MeuVideo>());
            Injector.Registrar<IPersistenceBase<Usuario>>(() => new PersistenceBase<Usuario>());

            Injector.Registrar<IArquivoBll>(() => new ArquivoBll());
            Injector.Registrar<IDadosAppBll>(() => new DadosAppBll());
            Injector.Registrar<IEpisodioBll>(() => new EpisodioBll());
            Injector.Registrar<IMeuVideoBll>(() => new MeuVideoBll());
            Injector.Registrar<IUsuarioBll>(() => new UsuarioBll());

            Injector.Registrar<IEpisodioApiCore>(() => new EpisodioApiCore());
            Injector.Registrar<IEpisodioCompraApiCore>(() => new EpisodioCompraApiCore());
            Injector.Registrar<IProcessamentoApiCore>(() => new ProcessamentoApiCore());
            Injector.Registrar<IUsuarioAcessoApiCore>(() => new UsuarioAcessoApiCore());
            Injector.Registrar<IVideoApiCore>(() => new VideoApiCore());

            // Registered by the platform in DependencyService.
            Injector.Registrar<IFileWrapper>(() => DependencyService.Get<IFileWrapper>());
        }

        /// <summary>
        /// With no subscribers the null-conditional skips the call; handlers receive the App as
        /// sender and empty arguments.
        /// </summary>
        protected override void OnSleep() => onSleep?.Invoke(this, EventArgs.Empty);

        protected override void OnResume() => onResume?.Invoke(this, EventArgs.Empty);
    }
}
