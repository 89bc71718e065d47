/*
 * Wraps an operation's outcome. The base type carries an error flag and a message, and
 * RespostaDTO<T> adds a Conteudo payload. The static Criar overloads choose the shape: no argument
 * gives a success with Erro false, a string gives a failure with Erro true and that message, and
 * any other value gives a typed success.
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

    public class RespostaDTO
    {
        public RespostaDTO()
        {
        }

        public bool Erro { get; set; }

        public string MensagemErro { get; set; }

        public static RespostaDTO Criar()
        {
            return new RespostaDTO();
        }

        /// <summary>
        /// A string argument binds to this non-generic overload ahead of Criar&lt;T&gt;, so
        /// Criar("x") builds a failure, not a RespostaDTO&lt;string&gt;.
        /// </summary>
        public static RespostaDTO Criar(string mensagemErro)
        {
            return new RespostaDTO() { MensagemErro = mensagemErro, Erro = true };
        }

        /// <summary>
        /// Erro stays false, so a result built here never signals failure whatever the content,
        /// including null.
        /// </summary>
        public static RespostaDTO<T> Criar<T>(T conteudo)
        {
            return new RespostaDTO<T>() { Conteudo = conteudo };
        }
    }
}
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

    public class RespostaDTO<T> : RespostaDTO
    {
        public RespostaDTO()
        {
        }

        /// <summary>
        /// Sets only Conteudo, leaving Erro false as Criar&lt;T&gt; does.
        /// </summary>
        public RespostaDTO(T conteudo)
        {
            Conteudo = conteudo;
        }

        public T Conteudo { get; set; }
    }
}
