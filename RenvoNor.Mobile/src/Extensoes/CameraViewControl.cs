using System;
using RenvoNor.Shared.Enums;
using Xamarin.Forms;

namespace RenvoNor.Mobile.Extensoes
{
    /// <summary>
    /// Camera preview and recording, drawn by the platform renderer. Configurar names the file to
    /// record to and must come first; the renderer answers IniciarCamera with PreviewPreparado and
    /// reports the recorded time through AtualizarTempo.
    /// </summary>
    public class CameraViewControl : View
    {
        public event EventHandler<string> OnConfigurar;
        public event EventHandler OnIniciarCamera;
        public event EventHandler OnGravar;
        public event EventHandler OnParar;
        public event EventHandler Preparado;

        public Resolucao Resolucao { get; set; }

        /// <summary>
        /// Bit rate of the recording, in kbps.
        /// </summary>
        public int BitRate { get; set; } = 1000;

        public TimeSpan Tempo { get; private set; }

        public void Configurar(string nomeArquivo) => OnConfigurar?.Invoke(this, nomeArquivo);

        public void IniciarCamera() => OnIniciarCamera?.Invoke(this, EventArgs.Empty);

        public void Gravar() => OnGravar?.Invoke(this, EventArgs.Empty);

        public void Parar() => OnParar?.Invoke(this, EventArgs.Empty);

        public void PreviewPreparado() => Preparado?.Invoke(this, EventArgs.Empty);

        public void AtualizarTempo(TimeSpan tempo) => Tempo = tempo;
    }
}
