namespace RenvoNor.Shared.Enums
{
    /// <summary>
    /// Situação de um arquivo em download (ArquivosDownloadDTO).
    /// </summary>
    public enum SituacaoDownload
    {
    }
}
