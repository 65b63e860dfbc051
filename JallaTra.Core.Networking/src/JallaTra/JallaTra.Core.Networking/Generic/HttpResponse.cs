/*
 * Holds the status code, the raw response text and the typed body of an HTTP response.
 */
using System.Net;
using JallaTra.Core.Networking.Interfaces;

namespace JallaTra.Core.Networking.Generic
{
    public class HttpResponse<TResponseBody> : IHttpResponse<TResponseBody> where TResponseBody : class
    {
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// This is virtual so that JsonResponse can parse the body whenever the text is assigned.
        /// </summary>
        public virtual string ResponseString { get; set; }

        public TResponseBody ResponseBody { get; set; }
    }
}
