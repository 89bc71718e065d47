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

    public class UsuarioDTO
    {
        /// <summary>Código sequencial do usuario, controlado pelo servidor</summary>
        public int Codigo { get; set; }

        /// <summary>Data de cadastro do usuario</summary>
        public DateTime DataCadastro { get; set; }

        /// <summary>Data da entrada do usuario, controlado pelo servidor</summary>
        public DateTime DataEntrada { get; set; }

        /// <summary>Nome do usuário</summary>
        public string Nome { get; set; }

        /// <summary>E-mail do usuário</summary>
        public string Email { get; set; }

        /// <summary>Senha do usuário</summary>
        public string Senha { get; set; }

        /// <summary>Chave de acesso do usuário</summary>
        public string ChaveAcesso { get; set; }

        /// <summary>Idade dos filhos do usuário</summary>
        public string IdadeFilhos { get; set; }

        /// <summary>Token de segurança do app, controlado pelo servidor</summary>
        public string TokenUsuario { get; set; }

        /// <summary>Código de identificação do usuário dentro do facebook</summary>
        public string FacebookIdUsuario { get; set; }

        /// <summary>Token gerado no login do facebook</summary>
        public string FacebookToken { get; set; }

        /// <summary>Permissões de acesso ao facebook</summary>
        public string FacebookPermissoes { get; set; }

        /// <summary>Data em que a chave de login do facebook irá expirar</summary>
        public DateTime? FacebookDataExpiracao { get; set; }

        /// <summary>Video rotativo ativado/desativado na home page do app</summary>
        public bool VideoRotativoAtivado { get; set; }
    }
}
