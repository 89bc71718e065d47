/*
 * Carries one file's metadata in API form: identifier, name, URL, a type string, its
 * TipoRelacaoArquivo kind, a decimal size and a long CarimboData; the local Arquivo record stores
 * the same kind as an int.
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

    public class ArquivoDTO
    {
        public string Identificador { get; set; }

        public string Nome { get; set; }

        public string Url { get; set; }

        public string Tipo { get; set; }

        public RenvoNor.Shared.Enums.TipoRelacaoArquivo TipoRelacao { get; set; }

        public decimal Tamanho { get; set; }

        public long CarimboData { get; set; }
    }
}
