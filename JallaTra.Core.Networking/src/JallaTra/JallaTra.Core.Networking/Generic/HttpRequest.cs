/*
 * Pairs a path and query parameters with a typed body and turns that body into JSON content for a
 * POST. Property names are mapped through SnakeCasePropertyNamesContractResolver.
 */
using JallaTra.Core.Networking.Interfaces;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text;
using JallaTra.Core.Converters;

namespace JallaTra.Core.Networking.Generic
{
    public class HttpContentRequest<TRequestBody> : HttpRequest, IHttpContentRequest<TRequestBody>
    {
        /// <summary>
        /// When no body is passed, requestBody is default(TRequestBody). For a reference type that
        /// is null, which JsonConvert serializes as the JSON text null.
        /// </summary>
        public HttpContentRequest(string path, Dictionary<string, string> queryParameters, TRequestBody requestBody = default(TRequestBody))
            : base(path, queryParameters)
        {
            this.RequestBody = requestBody;
        }

        public TRequestBody RequestBody { get; set; }

        public HttpContent ToHttpContent()
        {
            // New settings are built on each call and carry only the contract resolver, so none of
            // the converters JsonResponse registers apply to request bodies.
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                ContractResolver = new SnakeCasePropertyNamesContractResolver()
            };
            return new StringContent(JsonConvert.SerializeObject(RequestBody, settings), Encoding.UTF8, "application/json");
        }
    }
}
