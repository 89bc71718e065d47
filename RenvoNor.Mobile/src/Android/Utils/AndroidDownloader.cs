/*
 * Downloads a URL into an Assets folder under the app's personal files folder, streaming the body
 * to disk in chunks and reporting percent progress when the size is known. The file name comes
 * from the Content-Disposition header, cut to its last path segment. It is replaced by tmp.zip
 * when it is empty, "." or "..", or when it would resolve outside the folder.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Threading;
using System.IO;

namespace RenvoNor.Mobile.Android.Utils
{
    public class AndroidDownloader : Interfaces.IDownloaderFileHelper
    {
        /// <summary>
        /// Download File -> path --    app files folder/Assets
        /// </summary>
        /// <param name="url"></param>
        public async Task DownloadFileAsync(string url, IProgress<double> progress, CancellationToken token)
        {
            using var httpClient = new HttpClient();

            var pathToNewFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Assets";
            if (!Directory.Exists(pathToNewFolder))
            {
                Directory.CreateDirectory(pathToNewFolder);
            }

            // ResponseHeadersRead returns once the headers arrive, so the body is streamed instead
            // of being buffered in memory; a non-success status throws before any file is created.
            using (var response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token))
            {
                if (!response.IsSuccessStatusCode)
                    throw new Exception($"The request returned with HTTP status code {response.StatusCode}");

                var fileName = Path.GetFileName(response.Content.Headers?.ContentDisposition?.FileName ?? string.Empty);
                if (string.IsNullOrWhiteSpace(fileName) || fileName == "." || fileName == "..")
                    fileName = "tmp.zip";

                var totalData = response.Content.Headers.ContentLength ?? -1L;
                // Without Content-Length no progress is reported; for example, 2,048 of 8,192
                // bytes read reports 25.
                var canSendProgress = (totalData != -1 && progress != null);

                string targetFileName = Path.Combine(pathToNewFolder, fileName);
                var baseFullPath = Path.GetFullPath(pathToNewFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // The folder path is compared with a trailing separator, so a sibling folder such
                // as Assets2 does not pass the prefix test.
                if (!Path.GetFullPath(targetFileName).StartsWith(baseFullPath, StringComparison.Ordinal))
                    targetFileName = Path.Combine(pathToNewFolder, "tmp.zip");
                using (Stream fileStream = OpenStream(targetFileName))
                {
                    using (Stream stream = await response.Content.ReadAsStreamAsync())
                    {
                        long totalRead = 0L;
                        var buffer = new byte[bufferSize];
                        var isMoreDataToRead = true;
                        do
                        {
                            // Cancellation is checked before every read and is also passed to
                            // ReadAsync; a cancelled download leaves the partly written file
                            // behind.
                            token.ThrowIfCancellationRequested();

                            var read = await stream.ReadAsync(buffer, 0, buffer.Length, token);
                            if (read == 0)
                                isMoreDataToRead = false;
                            else
                            {
                                await fileStream.WriteAsync(buffer, 0, read);

                                totalRead += read;
                                if (canSendProgress)
                                    progress.Report((totalRead * 1d) / (totalData * 1d) * 100);
                            }

                        } while (isMoreDataToRead);
                    }
                }
            }
        }
        /// <summary>
        /// Used both as the read buffer length and as the FileStream buffer size.
        /// </summary>
        int bufferSize = 4095;

        Stream OpenStream(string path)
        {
            // FileMode.Create truncates an existing file with the same name, so a repeated
            // download overwrites it.
            return new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None, bufferSize);
        }
    }
}
