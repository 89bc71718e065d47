/*
 * Records one episode purchase: the episode number, the user's IdUsuario, a purchase token, the
 * purchase origin, a product identifier and the DataCompra date, all as plain settable properties.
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

    public class EpisodioCompraDTO
    {
        public int NumeroEpisodio { get; set; }

        public int IdUsuario { get; set; }

        public string TokenCompra { get; set; }

        public string OrigemCompra { get; set; }

        public string ProdutoId { get; set; }

        public DateTime DataCompra { get; set; }
    }
}
