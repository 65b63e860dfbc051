/*
 * Extends a request with a typed body and a way to turn it into HttpContent.
 */
using System.Net.Http;

namespace JallaTra.Core.Networking.Interfaces
{
    public interface IHttpContentRequest<T> : IHttpRequest
    {
        T RequestBody { get; set; }

        HttpContent ToHttpContent();
    }
}
