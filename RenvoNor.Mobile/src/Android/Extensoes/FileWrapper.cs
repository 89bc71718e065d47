/*
 * Gives shared code Android file access and HTTP transfers. Directory, delete, timestamp and
 * stream calls go to the XLabs device file manager, while existence checks, copies, reads, moves
 * and writes use System.IO directly. GetPath turns a Pasta value into a real folder and
 * GetFullPath appends a file name, so Copy, ReadAllBytes and GetFileFromAssets resolve locations
 * the same way. Downloads and uploads run through a WebClient while the current Activity's window
 * is kept awake, report percent progress, follow a CancellationToken and rethrow any error their
 * completion event carries.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Provider;
using RenvoNor.Core.Interfaces;
using RenvoNor.Shared.Enums;
using Xamarin.Forms;
using XLabs.Platform.Device;
using XLabs.Platform.Services.IO;
using Encoding = System.Text.Encoding;

namespace RenvoNor.Mobile.Android.Extensoes
{
    public class FileWrapper : IFileWrapper, IFileManager
    {
        private readonly IFileManager _fm;

        public FileWrapper()
        {
            // The device file manager is captured once and every delegating member uses this
            // instance.
            _fm = AndroidDevice.CurrentDevice.FileManager;
        }

        public void CreateDirectory(string path)
        {
            _fm.CreateDirectory(path);
        }

        public void DeleteDirectory(string path)
        {
            _fm.DeleteDirectory(path);
        }

        public void DeleteFile(string path)
        {
            _fm.DeleteFile(path);
        }

        public bool DirectoryExists(string path)
        {
            return _fm.DirectoryExists(path);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public void DeleteAllFiles(Pasta folder)
        {
            // Only files directly in the folder are deleted; subfolders and their contents remain,
            // and a missing folder makes GetFiles throw.
            var files = Directory.GetFiles(GetPath(folder));

            foreach (var file in files)
            {
                File.Delete(file);
            }
        }

        public void Copy(string file, Pasta folder)
        {
            // The source file name is kept: copying /a/b/x.mp4 to Pasta.Temporaria gives <cache
            // dir>/x.mp4, and since no overwrite flag is passed, an existing file there makes
            // File.Copy throw.
            File.Copy(file, GetFullPath(folder, Path.GetFileName(file)));
        }

        public string GetFullPath(Pasta folder, string fileName)
        {
            return Path.Combine(GetPath(folder), fileName);
        }

        public string GetPath(Pasta folder)
        {
            switch (folder)
            {
                // Download maps to the app's Personal folder, Temporaria to the app cache, and
                // Dcim and any other value fall through to the external storage root.
                case Pasta.Download:
                    return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

                case Pasta.Temporaria:
                    return Forms.Context.CacheDir.AbsolutePath;

                case Pasta.Dcim:
                default:
                    return global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
            }
        }

        public DateTimeOffset GetLastWriteTime(string path)
        {
            return _fm.GetLastWriteTime(path);
        }

        public Stream OpenFile(string path, XLabs.Platform.Services.IO.FileMode mode, XLabs.Platform.Services.IO.FileAccess access)
        {
            return _fm.OpenFile(path, mode, access);
        }

        public Stream OpenFile(string path, XLabs.Platform.Services.IO.FileMode mode, XLabs.Platform.Services.IO.FileAccess access, XLabs.Platform.Services.IO.FileShare share)
        {
            return _fm.OpenFile(path, mode, access, share);
        }

        public byte[] ReadAllBytes(string fullPathName)
        {
            return File.ReadAllBytes(fullPathName);
        }

        public byte[] ReadAllBytes(Pasta folder, string fileName)
        {
            return ReadAllBytes(GetFullPath(folder, fileName));
        }

        public async Task DownloadFile(string urlToDownload, string filename, IProgress<int> progessReporter)
        {
            // This overload passes CancellationToken.None, so its transfer cannot be cancelled.
            await DownloadFile(urlToDownload, filename, progessReporter, CancellationToken.None);
        }

        /// <summary>
        /// Errors, cancellation and a non-Activity Forms.Context reach the caller, so a failed
        /// download is never taken for a finished one.
        /// </summary>
        public async Task DownloadFile(string urlToDownload, string filename, IProgress<int> progessReporter, CancellationToken cToken)
        {
            var window = (Forms.Context as global::Android.App.Activity).Window;
            // The screen is turned on and kept on so the device does not sleep during a long
            // transfer.
            window.AddFlags(global::Android.Views.WindowManagerFlags.KeepScreenOn | global::Android.Views.WindowManagerFlags.TurnScreenOn);
            window.SetFlags(global::Android.Views.WindowManagerFlags.KeepScreenOn,
                global::Android.Views.WindowManagerFlags.KeepScreenOn);

            using (var client = new WebClient())
            {
                Exception _error;

                // Cancelling the token calls CancelAsync, which ends the pending transfer; the
                // registration is disposed when the method leaves this scope.
                using var registro = cToken.Register(() => client.CancelAsync());
                _error = null;
                // The completion error is recorded here so it can be rethrown after the await.
                client.DownloadFileCompleted += (sender, e) => _error = e.Error;
                client.DownloadProgressChanged += (sender, e) => { progessReporter.Report(e.ProgressPercentage); };
                await client.DownloadFileTaskAsync(new Uri(urlToDownload), filename);
                if (_error != null)
                    throw _error;
            }
        }

        public async Task<byte[]> UploadFile(string urlToUpload, string filename, IProgress<int> progessReporter)
        {
            return await UploadFile(urlToUpload, filename, progessReporter, CancellationToken.None);
        }

        public async Task<byte[]> UploadFile(string urlToUpload, string filename, IProgress<int> progessReporter, CancellationToken cToken)
        {
            // As in DownloadFile, a non-Activity context, cancellation or upload error reaches
            // the caller.
            var window = (Forms.Context as global::Android.App.Activity).Window;
            window.AddFlags(global::Android.Views.WindowManagerFlags.KeepScreenOn | global::Android.Views.WindowManagerFlags.TurnScreenOn);
            window.SetFlags(global::Android.Views.WindowManagerFlags.KeepScreenOn,
                global::Android.Views.WindowManagerFlags.KeepScreenOn);

            using (var client = new WebClient())
            {
                byte[] _result;
                Exception _error;

                using var registro = cToken.Register(() => client.CancelAsync());
                _result = null;
                _error = null;
                client.UploadFileCompleted += (sender, e) =>
                {
                    // The response is read only when there is no error, because Result throws on a
                    // failed or cancelled upload.
                    _error = e.Error;                          
                    if (_error == null)
                        _result = e.Result;
                };

                client.UploadProgressChanged +=
                   (sender, e) => { progessReporter.Report(e.ProgressPercentage); };

                // WebClient sends the file as a multipart form POST; the returned bytes are the
                // server's response body.
                await client.UploadFileTaskAsync(new Uri(urlToUpload), "POST", filename);
                if (_error != null)
                    throw _error;
                return _result;
            }
        }

        public void MoveFile(string originalPath, string newPath)
        {            
           // File.Move throws when newPath already exists or the source is missing.
           File.Move(originalPath, newPath);           
        }

        public void WriteFile(string path, Stream stream)
        {
            using (var outStream = File.OpenWrite(path))
            {
                stream.CopyTo(outStream);
            }
        }

        /// <summary>
        /// Retorna caminho completo do vídeo
        /// </summary>
        /// <param name="video"></param>
        /// <returns></returns>
        public string GetFileFromAssets(Pasta pasta, string video)
        {
            // The asset is copied out to the folder only once; later calls find the file and
            // return the same path. The asset name also serves as the target file name.
            string path = GetFullPath(pasta, video);

            if (!FileExists(path))
            {
                using (var asset = Forms.Context.Assets.Open(video))
                {
                    this.WriteFile(path, asset);
                }
            }

            return path;
        }
    }
}
