/*
 * Calls a JSON push service through one shared HttpClient. Each public method builds a URL from
 * the base address, serializes an optional request object with camel-case keys, and reduces the
 * deserialized response to a single value. Every request goes through GetAsync or PostAsync. Each
 * chains the HTTP task to DeserializeResponseMessage with ContinueWith and Unwrap, then raises
 * RequestStarted with the resulting task before returning it. The client is built once in the
 * constructor with JSON Accept and no-cache headers, and is used until Dispose cancels pending
 * requests and releases it.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net.Http.Headers;
using System.Diagnostics;

namespace JallaTra.Core.Push
{
    /// <summary>
    /// Receives the task for a request that has just been sent; that task completes only after the
    /// response body has been deserialized.
    /// </summary>
    public delegate void RequestStarted(Task task);

    public class PushApiClient : IDisposable
    {
        public event RequestStarted RequestStarted;

        private string BaseUri { get; set; }
        /// <summary>
        /// Shared by every request; created once in the constructor and disposed only in Dispose.
        /// </summary>
        private HttpClient Client { get; set; }

        public PushApiClient(string baseUri, HttpClientHandler clientHandler)
        {
            BaseUri = baseUri;
            // HttpClient disposes its handler by default, so disposing this client in Dispose also
            // disposes the handler passed in here.
            Client = GetInternalClient(clientHandler);
        }

        /// <summary>
        /// Camel-case names turn a property such as DeviceToken into the JSON key deviceToken when
        /// sending; when reading, Json.NET also matches keys without regard to case.
        /// </summary>
        private static readonly JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings()
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        private static HttpClient GetInternalClient(HttpMessageHandler handler)
        {
            var result = new HttpClient(handler);
            // Accept is cleared first so that only application/json is sent, and the no-cache
            // directive goes out with every request.
            result.DefaultRequestHeaders.Accept.Clear();
            result.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            result.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue() {NoCache = true};
            return result;
        }

        public Task<string> RegisterPushDevice(string applicationIdentifier, string deviceToken)
        {
            var requestUri = GetUri(BaseUri, "push/register-push-device");
            var requestBody = new RegisterPushDeviceRequest(applicationIdentifier, deviceToken);

            Debug.WriteLine("requestUri = " + requestUri);
            Debug.WriteLine("deviceToken = " + deviceToken);
            Debug.WriteLine("applicationIdentifier = " + applicationIdentifier);

            // The result is null when the response has no deviceIdentifier; if the request or
            // parsing fails, reading task.Result throws and the returned task faults with an
            // AggregateException.
            return this.PostAsync<RegisterPushDeviceRequest, RegisterPushDeviceResponse>(requestUri, requestBody).ContinueWith(task =>
            {
                return task.Result.DeviceIdentifier;
            });
        }

        public Task<PushTopic[]> GetTopics()
        {
            var requestUri = GetUri(BaseUri, "push/get-topics");

            Debug.WriteLine("uri = {0}", requestUri);
            Debug.WriteLine("get topics");

            return this.GetAsync<GetTopicsResponse>(requestUri).ContinueWith(task =>
            {
                // ToArray copies the deserialized list; a response without a topics key leaves
                // Topics null, and this line then throws, faulting the returned task.
                return task.Result.Topics.ToArray();
            });
        }

        public Task<PushTopic[]> GetPremiumTopics()
        {
            // Same response shape and handling as GetTopics; only the endpoint path differs.
            var requestUri = GetUri(BaseUri, "push/get-topics-with-premium");

            Debug.WriteLine("uri = {0}", requestUri);
            Debug.WriteLine("get topics");

            return this.GetAsync<GetTopicsResponse>(requestUri).ContinueWith(task =>
            {
                return task.Result.Topics.ToArray();
            });
        }

        public Task<string[]> GetDefaultTopicIdentifiers()
        {
            var requestUri = GetUri(BaseUri, "push/get-default-topic-identifiers");

            return this.GetAsync<GetDefaultTopicIdentifiersResponse>(requestUri).ContinueWith(task =>
            {
                return task.Result.DefaultTopicIdentifiers.ToArray();
            });
        }

        public Task<string> SubscribePushDevice(string deviceIdentifier, string topicIdentifier)
        {
            var requestUri = GetUri(BaseUri, "push/subscribe-push-device");
            var requestBody = new SubscribePushDeviceRequest(deviceIdentifier, topicIdentifier);

            Debug.WriteLine("requestUri = " + requestUri);
            Debug.WriteLine("deviceIdentifier = " + requestBody.DeviceIdentifier);
            Debug.WriteLine("topicIdentifier = " + requestBody.TopicIdentifier);

            return this.PostAsync<SubscribePushDeviceRequest, SubscribePushDeviceResponse>(requestUri, requestBody).ContinueWith(task =>
            {
                var subscribePushDeviceResponse = task.Result;
                // Null when the response lacks a subscription identifier; PushManager treats null
                // as a failed subscribe.
                return subscribePushDeviceResponse.SubscriptionIdentifier;
            });
        }

        public Task<bool> UnsubscribePushDevice(string subscriptionIdentifier)
        {
            var requestUri = GetUri(BaseUri, "push/unsubscribe-push-device");
            var requestBody = new UnsubscribePushDeviceRequest(subscriptionIdentifier);

            return this.PostAsync<UnsubscribePushDeviceRequest, UnsubscribePushDeviceResponse>(requestUri, requestBody).ContinueWith(task =>
            {
                // A response without a success key deserializes to false.
                return task.Result.Success;
            });
        }

        /// <summary>
        /// The response status code is not checked, so the body of any response is parsed as T.
        /// </summary>
        private Task<T> GetAsync<T>(Uri requestUri)
        {
            // Unwrap flattens the Task<Task<T>> produced by the continuation, so the caller waits
            // for both the HTTP call and the body read.
            var result = this.Client.GetAsync(requestUri).ContinueWith(task =>
            {
                return DeserializeResponseMessage<T>(task.Result);
            }).Unwrap();

            // Raised synchronously after the request is issued, with the same task the caller
            // receives; the null-conditional call skips it when there are no subscribers.
            this.RequestStarted?.Invoke(result);

            return result;
        }

        private Task<TResponseBody> PostAsync<TRequestBody, TResponseBody>(Uri requestUri, TRequestBody requestBody)
        {
            // Serialization runs before the request is sent, so a serialization error throws from
            // this call rather than faulting the returned task.
            var content = SerializeRequestBody(requestBody);

            var result = this.Client.PostAsync(requestUri, content).ContinueWith(task =>
            {
                Debug.WriteLine("post async");
                return DeserializeResponseMessage<TResponseBody>(task.Result);
            }).Unwrap();

            this.RequestStarted?.Invoke(result);

            return result;
        }

        private static StringContent SerializeRequestBody<T>(T requestBody)
        {
            // Example: a SubscribePushDeviceRequest becomes a JSON object with deviceIdentifier
            // and topicIdentifier keys.
            var serializedContent = JsonConvert.SerializeObject(requestBody, DefaultSerializerSettings);
            var result = new StringContent(serializedContent, Encoding.UTF8, "application/json");
            return result;
        }

        private static Task<T> DeserializeResponseMessage<T>(HttpResponseMessage responseMessage)
        {
            // Reads the whole body as a string and then parses it; an empty body deserializes to
            // the default of T, which is null for these response classes.
            return responseMessage.Content.ReadAsStringAsync().ContinueWith(task =>
            {
                return JsonConvert.DeserializeObject<T>(task.Result, DefaultSerializerSettings);
            });
        }

        private static Uri GetUri(string baseUri, string path)
        {
            // Joins base and path with a single slash, so a base ending in a slash produces a
            // double slash; a base that is not an absolute URI makes the Uri constructor throw.
            return new Uri(string.Format("{0}/{1}", baseUri, path));
        }

        public void Dispose()
        {
            // In-flight requests are cancelled before disposal, so their returned tasks end
            // faulted or cancelled rather than completing normally.
            this.Client.CancelPendingRequests();
            this.Client.Dispose();
        }
    }
}
