using Android.Widget;
using RenvoNor.Core.Interfaces;
using System.Threading.Tasks;
using System;
using Xamarin.Forms;
using XLabs.Enums;

namespace RenvoNor.Mobile.Android.Extensoes
{
    using System.IO;
    using System.Threading.Tasks;

    using global::Android.Content;
    using global::Android.Runtime;

    using RenvoNor.Core.Interfaces;


    public class UtilsImpl : IUtils
    {
        /// <summary>
        /// Posts the action to the UI thread and returns at once, without waiting for it to run.
        /// </summary>
        public void OnUIThread(Action action)
        {
            var tcs = new TaskCompletionSource<bool>();
            var mainActivity = (MainActivity)Forms.Context;
            mainActivity.RunOnUiThread(() =>
            {
                try
                {
                    action();
                    tcs.SetResult(true);
                }
                catch (Exception exc)
                {
                    tcs.SetException(exc);
                }
            });
        }

        /// <summary>
        /// Posts the function to the UI thread and blocks the caller on Task.Result until it
        /// finishes. An exception thrown by the function comes back wrapped in an
        /// AggregateException.
        /// </summary>
        public TResult OnUIThread<TResult>(Func<TResult> func)
        {
            var tcs = new TaskCompletionSource<TResult>();
            var mainActivity = (MainActivity)Forms.Context;
            mainActivity.RunOnUiThread(
                () =>
                    {
                        try
                        {
                            TResult resultado = func();
                            tcs.SetResult(resultado);
                        }
                        catch (Exception exc)
                        {
                            tcs.SetException(exc);
                        }
                    });

            return tcs.Task.Result;
        }

        public string GetFullPathAssets(string file)
        {
            var embeddedImage = file.StartsWith("assets://", StringComparison.InvariantCultureIgnoreCase);
            if (embeddedImage)
            {
                return file.Substring(9);
            }

            return file;

        }

        /// <summary>
        /// The path is relative to the app's asset folder, as returned by GetFullPathAssets.
        /// </summary>
        public Stream OpenAssets(string file)
        {
            return Forms.Context.Assets.Open(file);
        }

        /// <summary>
        /// Shows no prompt and completes immediately with null.
        /// </summary>
        public Task<string> DisplayPrompt(string titulo, string texto, string ok, string cancelar)
        {
            return Task.FromResult<string>(null);
        }
    }
}
