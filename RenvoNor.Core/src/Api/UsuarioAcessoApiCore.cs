/*
 * Wraps the account endpoints of IUsuarioAcessoApi: creating and saving users, e-mail and Facebook
 * login, checking whether a user exists, and validating a token. Each call builds a fresh Refit
 * client with the default Endpoints settings and, on a success status, unwraps a RespostaDTO
 * envelope. The methods that return a user fall back to an empty UsuarioDTO rather than null, and
 * UsuarioBll tests Codigo > 0 on these results.
 */
using RenvoNor.Core.DTO;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Api;
using RenvoNor.Datasource.Repository.Entity;
using Newtonsoft.Json;
using Refit;
using System;
using System.Threading.Tasks;

namespace RenvoNor.Core.Api
{
    public class UsuarioAcessoApiCore : IUsuarioAcessoApiCore
    {
        public async Task<UsuarioDTO> CriarUsuario(Usuario usuario)
        {
            try
            {
                // The user is sent with whatever Senha it holds. UsuarioBll.Criar passes the plain
                // password here and hashes it only afterwards, for local storage.
                var resposta = await RestService.For<IUsuarioAcessoApi>(Endpoints.BaseRenvoNorHttpClient()).CriarUsuario(usuario);

                if (resposta.IsSuccessStatusCode)
                {
                    var conteudo = await resposta.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<RespostaDTO<UsuarioDTO>>(conteudo).Conteudo;
                }
            }
            catch (Exception exeption)
            {
                throw exeption;
            }

            return new UsuarioDTO();
        }

        public async Task SalvarUsuario(Usuario usuario)
        {
            var resposta = await RestService.For<IUsuarioAcessoApi>(Endpoints.BaseRenvoNorHttpClient()).SalvarUsuario(usuario);

            if (resposta.IsSuccessStatusCode)
            {
                var conteudo = await resposta.Content.ReadAsStringAsync();
            }
        }

        public async Task<UsuarioDTO> Login(Usuario usuario)
        {
            try
            {
                // UsuarioBll.Login builds this Usuario with only the e-mail and the plain
                // password.
                var resposta = await RestService.For<IUsuarioAcessoApi>(Endpoints.BaseRenvoNorHttpClient()).RecuperaUsuarioLogin(usuario);

                if (resposta.IsSuccessStatusCode)
                {
                    var conteudo = await resposta.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<RespostaDTO<UsuarioDTO>>(conteudo).Conteudo;
                }
            }
            catch (Exception exeption)
            {
                throw exeption;
            }

            return new UsuarioDTO();
        }

        public async Task<UsuarioDTO> LoginFacebook(Usuario usuario)
        {
            try
            {
                var resposta = await RestService.For<IUsuarioAcessoApi>(Endpoints.BaseRenvoNorHttpClient()).RecuperaUsuarioFacebook(usuario);

                if (resposta.IsSuccessStatusCode)
                {
                    var conteudo = await resposta.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<RespostaDTO<UsuarioDTO>>(conteudo).Conteudo;
                }
            }
            catch (Exception exeption)
            {

                throw exeption;
            }

            return new UsuarioDTO();
        }

        public async Task<bool> VerificarUsuarioExiste(Usuario usuario)
        {
            try
            {
                var resposta = await RestService.For<IUsuarioAcessoApi>(Endpoints.BaseRenvoNorHttpClient()).VerificarUsuarioExiste(usuario);

                if (resposta.IsSuccessStatusCode)
                {
                    var conteudo = await resposta.Content.ReadAsStringAsync();
                    var response = JsonConvert.DeserializeObject<RespostaDTO<string>>(conteudo);

                    if (response != null)
                    {
                        // The answer is the envelope's Erro flag, not Conteudo; a reply with Erro
                        // false makes this method return false.
                        return response.Erro;
                    }
                }
            }
            catch (Exception exeption)
            {
                throw exeption;
            }

            // A non-success status, or a body that deserializes to null, yields true.
            return true;
        }

        public async Task<bool> ValidarToken(string token)
        {
            // The token is passed as an argument to ValidarExpiracao; the client itself is built
            // without it.
            var bst = await RestService.For<IUsuarioAcessoApi>(Endpoints.BaseRenvoNorHttpClient()).ValidarExpiracao(token);

            if (bst.IsSuccessStatusCode)
            {
                var conteudo = await bst.Content.ReadAsStringAsync();

                var response = JsonConvert.DeserializeObject<RespostaDTO<string>>(conteudo);

                // Conteudo arrives as text. Convert.ToBoolean accepts "True" or "false" in any
                // letter case, maps null to false and throws FormatException for any other text.
                return Convert.ToBoolean(response.Conteudo);
            }

            return false;
        }
    }
}
