using System;
using System.IO;
using System.Threading.Tasks;
using RenvoNor.Datasource.Helpers;
using RenvoNor.Mobile;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenvoNor.Tests
{
    /// <summary>
    /// Each test gets its own home folder and a new database. On Linux, MyDocuments and Personal
    /// are HOME/Documents, and only when that folder exists.
    /// </summary>
    static class Ambiente
    {
        public static string Home { get; private set; }

        public static void NovoBanco()
        {
            Home = Path.Combine(Path.GetTempPath(), "renvonor-testes", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Home);
            App.RegistrarClasses();
            var db = new DatabaseHelper();
            db.CreateDatabase();
            db.CreateTables();
        }

        /// <summary>
        /// The server's replacement, started once on a free loopback port; RENVONOR_API_URL points
        /// the app at it.
        /// </summary>
        public static string Servidor => _servidor.Value;

        static readonly Lazy<string> _servidor = new Lazy<string>(() =>
        {
            var escuta = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            escuta.Start();
            var url = $"http://127.0.0.1:{((System.Net.IPEndPoint)escuta.LocalEndpoint).Port}";
            escuta.Stop();
            RenvoNor.Servidor.Servidor.Criar(new[] { "--urls", url, "--Logging:LogLevel:Default=Warning" }).StartAsync().Wait();
            Environment.SetEnvironmentVariable("RENVONOR_API_URL", url + "/api");
            return url;
        });

        /// <summary>
        /// Waits for work the app starts without awaiting (async void seeds, unawaited deletes).
        /// </summary>
        public static async Task Aguardar(Func<Task<bool>> condicao, int segundos = 10)
        {
            var limite = DateTime.Now.AddSeconds(segundos);
            while (!await condicao())
            {
                if (DateTime.Now > limite) throw new TimeoutException("condição não atingida");
                await Task.Delay(50);
            }
        }
    }
}
