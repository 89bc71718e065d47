/*
 * Exception whose message is either a given text or a RespostaDTO's MensagemErro, so a failed
 * response can be thrown; the RespostaDTO constructor reads the argument's property, so passing
 * null throws NullReferenceException.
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

    public class ExceptionDTO : global::System.Exception
    {
        public ExceptionDTO(string mensagemErro)
        : base (mensagemErro)
        {
        }

        public ExceptionDTO(RespostaDTO resposta)
        : base (resposta.MensagemErro)
        {
        }
    }
}
