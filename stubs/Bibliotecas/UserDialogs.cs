// Stand-in for Acr.UserDialogs: the dialogs the app opens. Nothing is drawn; each message it is
// asked to show is kept in Messages, and a confirmation is answered with ConfirmAnswer, on the
// main thread, where a user's tap on a dialog arrives.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum MaskType { None, Clear, Black, Gradient }

    public interface IProgressDialog : IDisposable
    {
    }

    public interface IUserDialogs
    {
        IProgressDialog Loading(string title, Action onCancel, string cancelText, bool show, MaskType? maskType);
        IDisposable Alert(string message, string title, string okText);
        Task AlertAsync(string message, string title, string okText);
        Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        /// <summary>What the app asked to show, oldest first.</summary>
        public List<string> Messages { get; } = new List<string>();

        /// <summary>The answer every confirmation gets.</summary>
        public bool ConfirmAnswer { get; set; } = true;

        public static void Init(object activity) { }

        public IProgressDialog Loading(string title, Action onCancel, string cancelText, bool show, MaskType? maskType) => new Progress();

        public IDisposable Alert(string message, string title, string okText)
        {
            lock (Messages) Messages.Add(message);
            return new Progress();
        }

        public Task AlertAsync(string message, string title, string okText)
        {
            Alert(message, title, okText);
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText)
        {
            Alert(message, title, okText);
            var resposta = new TaskCompletionSource<bool>();
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => resposta.SetResult(ConfirmAnswer));
            return resposta.Task;
        }

        class Progress : IProgressDialog
        {
            public void Dispose() { }
        }
    }
}
