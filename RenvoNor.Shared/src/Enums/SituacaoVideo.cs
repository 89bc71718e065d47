namespace RenvoNor.Shared.Enums
{
    /// <summary>
    /// Situação do processamento de um vídeo gravado no servidor.
    /// </summary>
    public enum SituacaoVideo
    {
        Processando,
        Concluido
    }
}
