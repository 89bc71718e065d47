/*
 * Declares UI-thread dispatch with and without a result, and asset access either as a full path or
 * as an open Stream. It also declares an asynchronous prompt that takes a title, text and two
 * button labels and returns a string.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace RenvoNor.Core.Interfaces
{
    public interface IUtils
    {
        void OnUIThread(Action action);

        TResult OnUIThread<TResult>(Func<TResult> func);

        string GetFullPathAssets(string file);

        Stream OpenAssets(string file);

        Task<string> DisplayPrompt(string titulo, string texto, string ok, string cancelar);
    }
}
