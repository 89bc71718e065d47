using System.IO;
using System.Threading.Tasks;
using Plugin.SimpleAudioPlayer;
using RenvoNor.Datasource.Repository.Base;
using RenvoNor.Datasource.Repository.Entity;
using Renvonor.Ioc.Injection;
using Xamarin.Forms;
using Xunit;

namespace RenvoNor.Tests
{
    public class InicioTests
    {
        [Fact]
        public async Task Inicio_CriaBancoSemeiaTocaMusicaEMostraLogin()
        {
            Tela.NovaInstalacao();
            Tela.Iniciar();

            Assert.True(File.Exists(Path.Combine(Ambiente.Home, "Documents", "renvonor", "renvonor.db")));
            await Ambiente.Aguardar(async () => await Injector.Resolver<IPersistenceBase<Arquivo>>().Count(a => a.NumeroEpisodio == 1) == 5);
            Assert.True(CrossSimpleAudioPlayer.Current.IsPlaying);
            Tela.Esperar(() => Tela.Achar<View>(Tela.Principal, "vEntrada").IsVisible);
        }
    }
}
