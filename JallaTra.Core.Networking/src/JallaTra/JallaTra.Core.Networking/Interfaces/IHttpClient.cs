/*
 * Describes a disposable client that sends GET and POST requests. The new() constraint lets it
 * create the response object to fill.
 */
using System;
using System.Threading.Tasks;
using JallaTra.Core.Networking.Generic;

namespace JallaTra.Core.Networking.Interfaces
{
    public interface IHttpClient : IDisposable
    {
        Task<TResponse> GetAsync<TResponse>(IHttpRequest request) where TResponse : IHttpResponse, new();
        Task<TResponse> PostAsync<TRequestBody, TResponse>(IHttpContentRequest<TRequestBody> request) where TResponse : IHttpResponse, new();
    }
}
