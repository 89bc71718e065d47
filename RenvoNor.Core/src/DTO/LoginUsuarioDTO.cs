/*
 * Holds a user's login data: name, email, password and access key, an IdUsuario with its Token,
 * Permissoes and an optional DataExpiracao, flags for a cancelled or anonymous login, and the
 * children's ages as one string. All members are plain settable properties.
 */
namespace RenvoNor.Core.DTO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Refit;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Net.Http.Headers;
    using RenvoNor.Shared.Enums;

    public class LoginUsuarioDTO
    {
        public string Nome { get; set; }

        public string Email { get; set; }

        public string Senha { get; set; }

        public string ChaveAcesso { get; set; }

        public string IdUsuario { get; set; }

        public string Token { get; set; }

        public string Permissoes { get; set; }

        public DateTime? DataExpiracao { get; set; }

        public bool Cancelado { get; set; }

        public bool Anonimo { get; set; }

        public string IdadeFilhos { get; set; }
    }
}
