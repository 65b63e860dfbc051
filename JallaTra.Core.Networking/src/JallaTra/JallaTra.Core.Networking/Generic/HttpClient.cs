/*
 * Declares callback signatures for the start, finish and failure of a request, each identified by
 * its request URI.
 */
using System;
using System.Threading.Tasks;
using JallaTra.Core.Networking.Interfaces;
using System.Net.Http;

namespace JallaTra.Core.Networking.Generic
{
    public delegate void RequestWillStart(Uri requestUri, Task requestTask);
    public delegate void RequestDidFinish(Uri requestUri, Task requestTask);
    public delegate void RequestDidFail(Uri requestUri, Exception ex);

}
