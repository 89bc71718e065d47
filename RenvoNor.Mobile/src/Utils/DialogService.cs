/*
 * Shows alerts and yes/no confirmations through Acr.UserDialogs' shared instance, and waits for
 * the dialog to close before it runs the optional callback. Every plain-message overload ends in
 * the string ShowError, so errors and messages look the same. Every confirmation ends in the
 * five-argument ShowMessage.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using RenvoNor.Mobile.Interfaces;

namespace RenvoNor.Mobile.Utils
{
    /// <summary>
    /// IDialogService over Acr.UserDialogs.
    /// </summary>
    public class DialogService : IDialogService
    {
        public static DialogService Instance { get; } = new DialogService();

        public async Task ShowError(string message, string title, string buttonText, Action afterHideCallback)
        {
            // The callback runs only after the alert has been dismissed, and a null callback is
            // skipped.
            await UserDialogs.Instance.AlertAsync(message, title, buttonText);
            afterHideCallback?.Invoke();
        }

        public Task ShowError(Exception error, string title, string buttonText, Action afterHideCallback) =>
            ShowError(error.Message, title, buttonText, afterHideCallback);

        public Task ShowMessage(string message, string title) => ShowMessage(message, title, "OK", null);

        public Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback) =>
            ShowError(message, title, buttonText, afterHideCallback);

        public async Task<bool> ShowMessage(string message, string title, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback)
        {
            // resposta is true when the confirm button was chosen, and both the callback and the
            // caller receive it.
            var resposta = await UserDialogs.Instance.ConfirmAsync(message, title, buttonConfirmText, buttonCancelText);
            afterHideCallback?.Invoke(resposta);
            return resposta;
        }

        public Task ShowMessageBox(string message, string title) => ShowMessage(message, title);

        public Task<bool> Confirmar(string message, string title, Action<bool> afterHideCallback) =>
            ShowMessage(message, title, "Sim", "Não", afterHideCallback);
    }
}
