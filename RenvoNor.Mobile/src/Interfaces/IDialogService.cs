/*
 * Declares asynchronous dialogs: errors built from a text or an exception, plain messages, a
 * two-button message that returns a bool and also passes a bool to its callback, and a message
 * box.
 */
using System;
using System.Threading.Tasks;

namespace RenvoNor.Mobile.Interfaces
{
    public interface IDialogService
    {
        /// <summary>
        /// The callback is given to run after the dialog is hidden.
        /// </summary>
        Task ShowError(string message, string title, string buttonText, Action afterHideCallback);
        Task ShowError(Exception error, string title, string buttonText, Action afterHideCallback);


        Task ShowMessage(string message, string title);
        Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback);

        Task<bool> ShowMessage(string message,
                                    string title,
                                    string buttonConfirmText,
                                    string buttonCancelText,
                                    Action<bool> afterHideCallback);

        Task ShowMessageBox(string message, string title);
    }
}
