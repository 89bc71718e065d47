/*
 * Tracks one file download: its URL and file name, a size and a completion percentage (both
 * floats), and a SituacaoDownload state; all members are plain settable properties.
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

    public class ArquivosDownloadDTO
    {
        public string Url { get; set; }

        public string Arquivo { get; set; }

        public float Tamanho { get; set; }

        public float Percentual { get; set; }

        public RenvoNor.Shared.Enums.SituacaoDownload Situacao { get; set; }
    }
}
