/*
 * Extends the framework HttpClient to serve the app's IHttpClient. Each request becomes a URI
 * built from an optional base URI, the request path, its query parameters and an optional API key.
 * The request is then sent as a GET or as a POST with the request's own content. The reply is
 * wrapped in a new TResponse holding the status code and the body as a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using JallaTra.Core.Networking.Interfaces;

namespace JallaTra.Android
{
	public class HttpClient : System.Net.Http.HttpClient, IHttpClient
	{
		private readonly string BaseUri;
		private readonly string ApiKey;

		/// <summary>
		/// Both values are optional: with no base URI the request path must be a full URI, and with
		/// no key nothing is added to the query.
		/// </summary>
		public HttpClient(string baseUri = null, string apiKey = null)
		{
			BaseUri = baseUri;
			ApiKey = apiKey;
		}

		public async Task<TResponse> GetAsync<TResponse>(IHttpRequest request) where TResponse : IHttpResponse, new()
		{
			return await ToResponse<TResponse>(await GetAsync(RequestUri(request)));
		}

		public async Task<TResponse> PostAsync<TRequestBody, TResponse>(IHttpContentRequest<TRequestBody> request) where TResponse : IHttpResponse, new()
		{
			return await ToResponse<TResponse>(await PostAsync(RequestUri(request), request.ToHttpContent()));
		}

		private Uri RequestUri(IHttpRequest request)
		{
			// Copies the request's parameters so adding the key leaves the request's own
			// dictionary unchanged; null parameters count as none.
			var parameters = new Dictionary<string, string>(request.QueryParameters ?? new Dictionary<string, string>());
			// The key goes in under "key" only when the request has not set that parameter itself.
			if (ApiKey != null && !parameters.ContainsKey("key"))
				parameters["key"] = ApiKey;

			// Joins base and path with exactly one slash: base "base/" and path "/games" become
			// "base/games".
			var uri = BaseUri == null ? request.Path : BaseUri.TrimEnd('/') + "/" + request.Path.TrimStart('/');
			// Escapes each key and value and sends a null value as empty: {"key": "a b"} becomes
			// "key=a%20b".
			var query = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
			// Adds the query with "&" if the path already carries a "?", else with "?".
			// Uri(string) accepts only absolute URIs, so without a base URI the path must already
			// be absolute.
			return new Uri(query.Length == 0 ? uri : uri + (uri.Contains("?") ? "&" : "?") + query);
		}

		private static async Task<TResponse> ToResponse<TResponse>(HttpResponseMessage message) where TResponse : IHttpResponse, new()
		{
			// Status codes that are not success are not thrown; the body is read and returned in
			// every case, so callers must check StatusCode.
			var response = new TResponse();
			response.StatusCode = message.StatusCode;
			response.ResponseString = await message.Content.ReadAsStringAsync();
			return response;
		}
	}
}
