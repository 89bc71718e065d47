/*
 * Flat episode shape with a number, a name and five Url* strings for image, activity image, video,
 * clip and clip image, the same names EpisodioBll reads from API items when filling Local* fields.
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

    public class EpisodioDTO
    {
        public int Numero { get; set; }

        public string Nome { get; set; }

        public string UrlImagem { get; set; }

        public string UrlImagemAtividade { get; set; }

        public string UrlVideo { get; set; }

        public string UrlClipe { get; set; }

        public string UrlImagemClipe { get; set; }
    }
}
