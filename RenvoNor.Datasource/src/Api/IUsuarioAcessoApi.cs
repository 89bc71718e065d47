/*
 * Refit interface for user access calls. Apart from the token check in ValidarExpiracao, each call
 * is a POST that sends a whole Usuario serialized as JSON in the request body. Results are raw
 * HttpResponseMessage values that the caller must inspect for status and content.
 */
namespace RenvoNor.Datasource.Api {
    using Refit;
    using RenvoNor.Datasource.Repository.Entity;
    using System.Net.Http;
    using System.Threading.Tasks;
    
    public interface IUsuarioAcessoApi {
        
        /// <summary>
        /// Unlike every other call in this interface, the value travels in the URL path instead of
        /// a JSON body.
        /// </summary>
        [Get("/acesso/validarExpiracao/{token}")]
        Task<System.Net.Http.HttpResponseMessage> ValidarExpiracao(string token);

        [Post("/acesso/criarUsuario")]
        Task<System.Net.Http.HttpResponseMessage> CriarUsuario([Body(BodySerializationMethod.Json)] Usuario usuario);

        [Post("/acesso/login")]
        Task<System.Net.Http.HttpResponseMessage> Login([Body(BodySerializationMethod.Json)] Usuario usuario);

        [Post("/acesso/recuperaUsuarioLogin")]
        Task<System.Net.Http.HttpResponseMessage> RecuperaUsuarioLogin([Body(BodySerializationMethod.Json)] Usuario usuario);

        [Post("/acesso/recuperaUsuarioFacebook")]
        Task<System.Net.Http.HttpResponseMessage> RecuperaUsuarioFacebook([Body(BodySerializationMethod.Json)] Usuario usuario);

        [Post("/acesso/salvarUsuario")]
        Task<System.Net.Http.HttpResponseMessage> SalvarUsuario([Body(BodySerializationMethod.Json)] Usuario usuario);

        [Post("/acesso/verificarUsuarioExiste")]
        Task<System.Net.Http.HttpResponseMessage> VerificarUsuarioExiste([Body(BodySerializationMethod.Json)] Usuario usuario);
    }
}
