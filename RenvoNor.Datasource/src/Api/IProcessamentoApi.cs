namespace RenvoNor.Datasource.Api {
    using Refit;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// The chave returned from upload is what processing start and status checks refer to.
    /// </summary>
    public interface IProcessamentoApi {

        //Requerer processamento de um determinado video pelo codigo de referencia
        [Get("/processamento/v1/processar/{chave}")]
        Task<System.Net.Http.HttpResponseMessage> IniciarProcessamento(string chave);

        //Requerer situacao do video transcodificado pelo codigo de referencia
        [Get("/processamento/v1/verificar/{chave}")]
        Task<System.Net.Http.HttpResponseMessage> ObterSituacaoMeuVideo(string chave);

        //Enviar o arquivo de video para processamento
        [Multipart]
        [Post("/processamento/v1/upload?token={usuarioToken}&episodio={numeroEpisodio}&resolucao={resolucao}&tempoVideo={tempoVideo}")]
        Task<System.Net.Http.HttpResponseMessage> CriarMeuVideo([AliasAs("arquivoUpload")] ByteArrayPart arquivoUpload,
                                          [AliasAs("usuarioToken")] string usuarioToken, [AliasAs("numeroEpisodio")] int numeroEpisodio,
                                          [AliasAs("resolucao")] int resolucao, [AliasAs("tempoVideo")] double tempoVideo, CancellationToken cToken);
    }
}
