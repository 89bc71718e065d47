/*
 * Describes a recorded video: its code, an int identifier and its episode number, public URLs of
 * the client video and of the processed video, and a SituacaoVideo state. MensagemErro and
 * Resolucao can only be set from within the same assembly.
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

    public class VideoGravadoDTO
    {
        public int Codigo { get; set; }

        public int Identificador { get; set; }

        public int NumeroEpisodio { get; set; }

        public string UrlPublicaVideoCliente { get; set; }

        public string UrlPublicaVideoProcessado { get; set; }

        public RenvoNor.Shared.Enums.SituacaoVideo Situacao { get; set; }

        public string MensagemErro { get; internal set; }

        public RenvoNor.Shared.Enums.Resolucao Resolucao { get; internal set; }
    }
}
