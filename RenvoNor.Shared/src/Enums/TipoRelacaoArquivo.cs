namespace RenvoNor.Shared.Enums
{
    /// <summary>
    /// Papel de um arquivo no episódio, gravado em Arquivo.TipoRelacao. Video, Clip e Atividade
    /// são os nomes usados pelo download para os mesmos tipos de VideoEpisodio, VideoClip e
    /// VideoAtividade.
    /// </summary>
    public enum TipoRelacaoArquivo
    {
        VideoClip = 1,
        VideoEpisodio = 2,
        ImagemEpisodio = 3,
        VideoAtividade = 4,
        ImagemClip = 5,
        ImagemPreVenda = 6,
        ImagemPromocional = 7,

        Clip = VideoClip,
        Video = VideoEpisodio,
        Atividade = VideoAtividade
    }
}
