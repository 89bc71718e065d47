/*
 * Shapes an episode as a list of files rather than fixed URLs: a number, a name and one ArquivoDTO
 * per file in Arquivos, which stays null when nothing assigns it.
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

    public class EpisodioApiDTO
    {
        public int Numero { get; set; }

        public string Nome { get; set; }

        public List<ArquivoDTO> Arquivos { get; set; }
    }
}
