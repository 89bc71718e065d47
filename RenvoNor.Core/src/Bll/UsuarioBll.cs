/*
 * Runs account logic on the device, keeping a local copy of each Usuario and turning to the remote
 * account API when that copy cannot answer. Registration and login send the plain password to the
 * API, then store only a salted PBKDF2 hash locally, which later logins on the same device check
 * against. The Logado flag on the stored record marks the current session, and
 * RecuperarUsuarioLogado reads it back.
 */
using Renvonor.Ioc;
using Renvonor.Ioc.Injection;
using RenvoNor.Core.DTO;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Base;
using RenvoNor.Datasource.Repository.Entity;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace RenvoNor.Core.Bll
{
    public class UsuarioBll : IUsuarioBll
    {
        public async Task<Usuario> Criar(LoginUsuarioDTO dto)
        {
            // An existing local record with the same e-mail is reused and overwritten with the
            // form values.
            var logado = await Injector.Resolver<IPersistenceBase<Usuario>>()
                                       .Get(i => i.Email == dto.Email);

            if (logado == null)
            {
                logado = new Usuario();
            }

            logado.Nome = dto.Nome;
            logado.Email = dto.Email;
            logado.Senha = dto.Senha;
            logado.ChaveAcesso = dto.ChaveAcesso;
            logado.IdadeFilhos = dto.IdadeFilhos;
            logado.FacebookToken = dto.Token;
            logado.FacebookIdUsuario = dto.IdUsuario;
            logado.FacebookPermissoes = dto.Permissoes;
            logado.FacebookDataExpiracao = dto.DataExpiracao;

            // The API receives logado while Senha still holds the plain password; the hash
            // replaces it only after this call, right before the local insert.
            var usuario = await Injector.Resolver<IUsuarioAcessoApiCore>().CriarUsuario(logado);

            if (usuario != null)
            {
                logado.CodigoUsuario = usuario.Codigo;
                logado.Token = usuario.TokenUsuario;
                logado.Senha = GerarHashSenha(dto.Senha);
                logado.Logado = true;

                await Injector.Resolver<IPersistenceBase<Usuario>>().Insert(logado);
            }
            else
            {
                logado = new Usuario();
            }

            return logado;
        }

        public async Task<Usuario> Login(string email, string senha)
        {
            var logado = await Injector.Resolver<IPersistenceBase<Usuario>>()
                                       .Get(i => i.Email.Equals(email));

            // The API is asked only when there is no local record, the record has no token, or the
            // typed password does not match the stored hash. A stored Senha that is not in
            // sal:hash form always fails this check.
            if (logado == null || string.IsNullOrEmpty(logado?.Token) || !ConferirSenha(logado.Senha, senha))
            {
                logado = new Usuario()
                {
                    Email = email,
                    Senha = senha
                };

                var usuarioApi = await Injector.Resolver<IUsuarioAcessoApiCore>().Login(logado);

                if (usuarioApi?.Codigo > 0)
                {
                    logado.ChaveAcesso = usuarioApi.ChaveAcesso;
                    logado.CodigoUsuario = usuarioApi.Codigo;
                    logado.Email = usuarioApi.Email;
                    logado.FacebookDataExpiracao = usuarioApi.FacebookDataExpiracao;
                    logado.FacebookIdUsuario = usuarioApi.FacebookIdUsuario;
                    logado.FacebookPermissoes = usuarioApi.FacebookPermissoes;
                    logado.FacebookToken = usuarioApi.FacebookToken;
                    logado.IdadeFilhos = usuarioApi.IdadeFilhos;
                    logado.Nome = usuarioApi.Nome;
                    logado.Token = usuarioApi.TokenUsuario;
                    logado.Senha = GerarHashSenha(senha);
                    logado.Logado = true;

                    await Injector.Resolver<IPersistenceBase<Usuario>>().Insert(logado);
                }
            }

            // A failed remote login leaves a Usuario with no Token, so the caller gets null; a
            // local match is returned unchanged.
            return (string.IsNullOrEmpty(logado?.Token) || string.IsNullOrEmpty(logado?.Senha)) ? null : logado;
        }

        public async Task<Usuario> LoginFacebook(string email)
        {
            var logado = await Injector.Resolver<IPersistenceBase<Usuario>>()
                                       .Get(i => i.Email.Equals(email));

            // No password is checked here; a local record with a token is enough.
            if (logado == null || string.IsNullOrEmpty(logado?.Token))
            {
                logado = new Usuario()
                {
                    Email = email,
                    Senha = string.Empty
                };

                var usuarioApi = await Injector.Resolver<IUsuarioAcessoApiCore>().LoginFacebook(logado);

                if (usuarioApi?.Codigo > 0)
                {
                    logado.ChaveAcesso = usuarioApi.ChaveAcesso;
                    logado.CodigoUsuario = usuarioApi.Codigo;
                    logado.Email = usuarioApi.Email;
                    logado.FacebookDataExpiracao = usuarioApi.FacebookDataExpiracao;
                    logado.FacebookIdUsuario = usuarioApi.FacebookIdUsuario;
                    logado.FacebookPermissoes = usuarioApi.FacebookPermissoes;
                    logado.FacebookToken = usuarioApi.FacebookToken;
                    logado.IdadeFilhos = usuarioApi.IdadeFilhos;
                    logado.Nome = usuarioApi.Nome;
                    logado.Token = usuarioApi.TokenUsuario;
                    // The API's Senha is hashed if present, and an empty one stays empty. For that
                    // reason this method, unlike Login, checks only the Token before returning.
                    logado.Senha = GerarHashSenha(usuarioApi.Senha);
                    logado.Logado = true;

                    await Injector.Resolver<IPersistenceBase<Usuario>>().Insert(logado);
                }
            }

            return string.IsNullOrEmpty(logado?.Token) ? null : logado;
        }

        public async Task<bool> VerificarUsuarioExiste(string email, string senha)
        {
            var usuario = new Usuario()
            {
                Email = email,
                Senha = senha,
                Token = string.Empty
            };

            return await Injector.Resolver<IUsuarioAcessoApiCore>().VerificarUsuarioExiste(usuario);
        }

        public async Task<bool> ValidarToken(string token) => await Injector.Resolver<IUsuarioAcessoApiCore>().ValidarToken(token);

        public void SalvarUsuarioLogado(Usuario usuario, bool logado)
        {
            usuario.Logado = logado;
            // The flag is set on the passed instance before Update, so the caller's object and the
            // stored row carry the same value.
            Injector.Resolver<IPersistenceBase<Usuario>>().Update(usuario);
        }

        public async Task<Usuario> RecuperarUsuarioLogado()
        {
            var usuarios = await Injector.Resolver<IPersistenceBase<Usuario>>().Get();

            // A null or empty store yields a new blank Usuario, while a non-empty store with no
            // Logado record yields null.
            if (usuarios?.Count > 0)
            {
                Usuario usuarioLogado = usuarios.Where(s => s.Logado == true).FirstOrDefault();
                return usuarioLogado;
            }

            return new Usuario();
        }

        /// <summary>
        /// A senha guardada no banco local: sal e hash PBKDF2 (SHA-256) em base64, "sal:hash".
        /// Uma conta sem senha (criada pelo Facebook) continua sem senha.
        /// </summary>
        static string GerarHashSenha(string senha, byte[] sal = null)
        {
            if (string.IsNullOrEmpty(senha)) return senha;
            // A fresh 16-byte salt is drawn unless one is passed in; ConferirSenha passes the
            // stored salt so the same string is produced again.
            sal = sal ?? RandomNumberGenerator.GetBytes(16);
            // With 100000 iterations and a 32-byte SHA-256 output, the result is 24 salt
            // characters, a colon and 44 hash characters: 69 characters in all.
            return $"{Convert.ToBase64String(sal)}:{Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(senha, sal, 100000, HashAlgorithmName.SHA256, 32))}";
        }

        static bool ConferirSenha(string guardada, string senha)
        {
            var sal = new byte[16];
            // A 16-byte salt encodes to exactly 24 base64 characters, so the first 24 characters
            // are decoded back into the salt. The typed password is then hashed again with that
            // salt, and the whole string is compared. A stored value of 24 characters or fewer, or
            // one whose first 24 characters are not valid base64, fails.
            return guardada?.Length > 24 && Convert.TryFromBase64String(guardada.Substring(0, 24), sal, out _) && guardada == GerarHashSenha(senha, sal);
        }
    }
}
