namespace RenvoNor.Shared.Enums
{
    /// <summary>
    /// Resolução da gravação enviada ao servidor junto com o vídeo.
    /// </summary>
    public enum Resolucao
    {
        _400x500
    }
}
