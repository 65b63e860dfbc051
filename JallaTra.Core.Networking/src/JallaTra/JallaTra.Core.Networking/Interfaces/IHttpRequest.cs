/*
 * Describes a request as a read-only path and a settable map of query parameters.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Networking.Interfaces
{
    public interface IHttpRequest
    {
        string Path { get; }
        Dictionary<string, string> QueryParameters { get; set; }
    }
}
