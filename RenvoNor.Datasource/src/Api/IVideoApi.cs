namespace RenvoNor.Datasource.Api {
    using Refit;
    using System.Net.Http;
    using System.Threading.Tasks;

    public interface IVideoApi {

        //Excluir um video pela chave
        [Get("/video/excluir/{chave}")]
        Task<System.Net.Http.HttpResponseMessage> ExcluirVideo(string chave);

        //Recupera o video de um determinado episodio
        [Get("/video/recuperarVideoArquivo/{codigoEpisodio}")]
        Task<System.Net.Http.HttpResponseMessage> RecuperarVideoArquivo(int codigoEpisodio);
    }
}
