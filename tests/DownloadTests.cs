/*
 * Exercises the two file-download helpers that the app registers in DependencyService. The first
 * test uses the callback-driven manager: it downloads an episode file from the test server into a
 * per-episode folder, records it in the Arquivo table, and then aborts a second download that
 * never gets an answer. The second test uses the awaitable downloader, which saves into
 * HOME/Documents/Assets under a name taken from the server. Par supplies scripted raw HTTP peers
 * for the odd cases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RenvoNor.Core.DTO;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Base;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile.Interfaces;
using RenvoNor.Shared.Enums;
using Renvonor.Ioc.Injection;
using Xamarin.Forms;
using Xunit;

namespace RenvoNor.Tests
{
    /// <summary>
    /// Episode file downloads, through the helpers MainActivity registers.
    /// </summary>
    public class DownloadTests
    {
        /// <summary>
        /// A peer on a loopback port that answers every request with the given raw reply, or
        /// never answers when it is null.
        /// </summary>
        static string Par(string resposta)
        {
            // Port 0 lets the system choose a free port, which is then read back from
            // LocalEndpoint to build the URL.
            var escuta = new TcpListener(IPAddress.Loopback, 0);
            escuta.Start();
            Task.Run(async () =>
            {
                // Only one connection is ever accepted, so each URL from Par serves a single
                // request.
                using (var cliente = await escuta.AcceptTcpClientAsync())
                {
                    var fluxo = cliente.GetStream();
                    // One read of up to 4096 bytes takes in the request; its content is ignored.
                    await fluxo.ReadAsync(new byte[4096], 0, 4096);
                    // With no reply given, the task waits forever, so the client stays stuck
                    // waiting for the response.
                    if (resposta == null) await Task.Delay(Timeout.Infinite);
                    var bytes = Encoding.ASCII.GetBytes(resposta);
                    await fluxo.WriteAsync(bytes, 0, bytes.Length);
                }
                // The listener stops once a reply has been written; it is never reached in the
                // silent case.
                escuta.Stop();
            });
            return $"http://127.0.0.1:{((IPEndPoint)escuta.LocalEndpoint).Port}/arquivo";
        }

        [Fact]
        public async Task DownloadManager_SalvaNaPastaDoEpisodioERegistraOArquivo()
        {
            Tela.NovaInstalacao();
            Tela.Iniciar();
            var downloads = DependencyService.Get<IDownloadManagerHelper>();
            var arquivos = Injector.Resolver<IPersistenceBase<Arquivo>>();
            var percentuais = new List<string>();
            var terminou = false;
            // The list is appended under a lock, and the test thread reads it after the download
            // ends.
            downloads.PercentageCallback = p => { lock (percentuais) percentuais.Add(p); };
            downloads.FinishedDownloadCallback = () => terminou = true;

            // This call returns no task, so completion is observed through the Arquivo record
            // appearing for episode 2.
            downloads.DownloadFileAndSaveInFolder(2, new ArquivoDTO { Identificador = "2-4", Nome = "atividade.mp4", TipoRelacao = TipoRelacaoArquivo.Atividade },
                Ambiente.Servidor + "/midia/2/atividade.mp4");
            await Ambiente.Aguardar(async () => await arquivos.Count(a => a.NumeroEpisodio == 2) == 1);

            Assert.True(terminou);
            Assert.False(downloads.IsDownloading());
            Assert.True(percentuais.Count > 1);
            // More than one progress report arrives, and the last one is the string "100%".
            Assert.Equal("100%", percentuais.Last());
            var salvo = Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Renvonor", "2", "episodio2.atividade.mp4");
            Assert.Equal(64 * 1024, new FileInfo(salvo).Length);
            var registro = await arquivos.Get(a => a.NumeroEpisodio == 2);
            // The file is registered with the type VideoAtividade although the request said
            // Atividade, and the identifier "2-4" is kept.
            Assert.Equal((salvo, (int)TipoRelacaoArquivo.VideoAtividade, "2-4"), (registro.UrlLocal, registro.TipoRelacao, registro.Identificador));

            // A download that is still waiting for its answer is aborted: no file, no record.
            downloads.DownloadFileAndSaveInFolder(3, new ArquivoDTO { Nome = "video.mp4", TipoRelacao = TipoRelacaoArquivo.Video }, Par(null));
            // The flag is already set right after the call, while the peer is still silent.
            Assert.True(downloads.IsDownloading());
            downloads.AbortDownloading();
            await Ambiente.Aguardar(() => Task.FromResult(!downloads.IsDownloading()));
            // After the flag clears, the extra pause gives any late write a chance to show up
            // before the checks for no record and no file.
            await Task.Delay(200);
            Assert.Equal(0, await arquivos.Count(a => a.NumeroEpisodio == 3));
            Assert.False(File.Exists(Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Renvonor", "3", "episodio3.video.mp4")));
        }

        class Progresso : IProgress<double>
        {
            public readonly List<double> Valores = new List<double>();
            /// <summary>
            /// Progress may be reported from another thread, so the list is appended under a lock.
            /// </summary>
            public void Report(double value) { lock (Valores) Valores.Add(value); }
        }

        [Fact]
        public async Task AndroidDownloader_SalvaEmAssetsComONomeDoServidor()
        {
            Tela.NovaInstalacao();
            var usuario = Tela.UsuarioGuardado();
            Tela.Iniciar();
            var baixar = DependencyService.Get<IDownloaderFileHelper>();
            var assets = Path.Combine(Ambiente.Home, "Documents", "Assets");

            var progresso = new Progresso();
            // The download is authorised by the user's token in the path; the file lands in Assets
            // as episodio1.mp4, 64 KiB, with 100 as the last progress value.
            await baixar.DownloadFileAsync($"{Ambiente.Servidor}/api/episodio/baixarEpisodio/chave={usuario.Token}&episodio=1", progresso, CancellationToken.None);
            Assert.Equal(64 * 1024, new FileInfo(Path.Combine(assets, "episodio1.mp4")).Length);
            Assert.Equal(100, progresso.Valores.Last());

            // The server's filename ".." is not used; the three body bytes end up in tmp.zip
            // instead.
            await baixar.DownloadFileAsync(Par("HTTP/1.1 200 OK\r\nContent-Disposition: attachment; filename=\"..\"\r\nContent-Length: 3\r\nConnection: close\r\n\r\nabc"),
                null, CancellationToken.None);
            Assert.Equal("abc", File.ReadAllText(Path.Combine(assets, "tmp.zip")));

            // A 404 reply makes the call throw.
            await Assert.ThrowsAnyAsync<Exception>(() => baixar.DownloadFileAsync(Par("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"), null, CancellationToken.None));
        }
    }
}
