/*
 * Declares an asynchronous file download from a URL that reports progress as a double and takes a
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using System;

namespace RenvoNor.Mobile.Interfaces
{
    public interface IDownloaderFileHelper
    {
        Task DownloadFileAsync(string url, IProgress<double> progress, 
                       CancellationToken token);
    }
}
