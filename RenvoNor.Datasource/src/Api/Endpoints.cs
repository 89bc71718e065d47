/*
 * Builds what the app needs to reach the remote API. The base URL comes from the RENVONOR_API_URL
 * variable or a fixed default. BaseRenvoNorHttpClient returns a new HttpClient on that address,
 * with a timeout in seconds and an optional token header.
 */
using System;
using System.Net.Http;
using Refit;

namespace RenvoNor.Datasource.Api
{
    public static class Endpoints
    {
        /// <summary>
        /// The RENVONOR_API_URL environment variable, when set, points the app at another server.
        /// </summary>
        public static string BaseEndpointUrl { get { return Environment.GetEnvironmentVariable("RENVONOR_API_URL") ?? "https://api.service.example/api"; } }

        public static HttpClient BaseRenvoNorHttpClient(double timeout = 35.0, string token = null)
        {
            HttpClient httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(BaseEndpointUrl);
            httpClient.Timeout = TimeSpan.FromSeconds(timeout);
            // The header is named "token" and is added only when a token is passed. An empty
            // string still adds it.
            if (token != null) httpClient.DefaultRequestHeaders.Add("token", token);

            return httpClient;
        }

        public static string BaseBlobStorageUrl = "https://blobstorage.example/episodios/";
    }
}
