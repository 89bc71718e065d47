using System;
using System.Threading.Tasks;
using RenvoNor.Core.DTO;

namespace RenvoNor.Mobile.Utils
{
    public static class Uteis
    {
        /// <summary>
        /// Shows the message of an ExceptionDTO (the app's own errors), and a general one for any
        /// other exception.
        /// </summary>
        public static async Task MostrarExcessao(Exception erro)
        {
            var dto = erro as ExceptionDTO ?? erro?.InnerException as ExceptionDTO;
            await DialogService.Instance.ShowError(dto?.Message ?? "Ocorreu um erro inesperado, tente novamente mais tarde.", "Atenção", "OK", null);
        }

        public static void MostrarAguarde() => App.Carregando?.Invoke(true);

        public static void OcultarAguarde() => App.Carregando?.Invoke(false);

        /// <summary>
        /// Runs the action. Only iOS would pass through a parental check first (see Principal), and
        /// none is made here.
        /// </summary>
        public static Task ValidarControleParental(Action acao)
        {
            acao();
            return Task.CompletedTask;
        }
    }
}
