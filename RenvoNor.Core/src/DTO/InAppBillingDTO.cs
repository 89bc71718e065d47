/*
 * Describes a purchasable product for display: name, description, product identifier and a price
 * already formatted as a localized string, so no amount or currency is kept as a number.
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

    public class InAppBillingDTO
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string ProductId { get; set; }

        public string LocalizedPrice { get; set; }
    }
}
