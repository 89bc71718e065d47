namespace RenvoNor.Shared.Enums
{
    /// <summary>
    /// Pastas do aparelho onde o app grava e lê arquivos (ver IFileWrapper.GetPath).
    /// </summary>
    public enum Pasta
    {
        Dcim,
        Download,
        MeusVideos,
        Temporaria
    }
}
