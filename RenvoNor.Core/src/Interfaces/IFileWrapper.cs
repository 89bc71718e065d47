/*
 * Puts file-system work behind one interface. Callers name a location either as a Pasta folder
 * value plus a file name or as a plain path string. The same interface covers path lookup,
 * copying, reading, writing, deleting and existence checks. Downloads and uploads report int
 * progress through IProgress, and each has an overload that also takes a CancellationToken.
 * Uploads produce a byte array, and downloads produce no value.
 */
using RenvoNor.Shared.Enums;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace RenvoNor.Core.Interfaces
{
    public interface IFileWrapper
    {
        string GetFullPath(Pasta folder, string fileName);

        string GetPath(Pasta folder);

        void Copy(string file, Pasta folder);

        byte[] ReadAllBytes(string fullPathName);

        byte[] ReadAllBytes(Pasta folder, string fileName);

        Task DownloadFile(string urlToDownload, string filename, IProgress<int> progessReporter);

        Task DownloadFile(string urlToDownload, string filename, IProgress<int> progessReporter, CancellationToken cToken);

        Task<byte[]> UploadFile(string urlToUpload, string filename, IProgress<int> progessReporter);

        Task<byte[]> UploadFile(string urlToUpload, string filename, IProgress<int> progessReporter, CancellationToken cToken);

        void DeleteAllFiles(Pasta folder);

        void WriteFile(string path, Stream stream);

        string GetFileFromAssets(Pasta pasta, string video);

        void CreateDirectory(string path);

        void DeleteDirectory(string path);

        void DeleteFile(string path);

        bool DirectoryExists(string path);

        bool FileExists(string path);
    }
}
