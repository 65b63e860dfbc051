/*
 * Describes a response as a status code and text, and the generic form adds a typed body.
 */
using System.Net;

namespace JallaTra.Core.Networking.Interfaces
{
    public interface IHttpResponse
    {
        HttpStatusCode StatusCode { get; set; }

        string ResponseString { get; set; }
    }

    /// <summary>
    /// TResponseBody is limited to classes, which matches the constraint on HttpResponse and
    /// JsonResponse.
    /// </summary>
    public interface IHttpResponse<TResponseBody> : IHttpResponse where TResponseBody : class
    {
        TResponseBody ResponseBody { get; set; }
    }

}
