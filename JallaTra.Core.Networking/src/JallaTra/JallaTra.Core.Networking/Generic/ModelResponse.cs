/*
 * Generic shapes of that envelope: ModelResponse wraps a single result, and ModelListResponse
 * wraps an array and exposes it through ModelObjects.
 */
namespace JallaTra.Core.Networking.Generic
{
    // The JallaTra API's envelope: {"data": {"results": ...}}
    public class ModelResponseBody<TModel>
    {
        public ModelResponseData<TModel> Data { get; set; }
    }

    public class ModelResponseData<TModel>
    {
        public TModel Results { get; set; }
    }

    public class ModelResponse<TModel> : JsonResponse<ModelResponseBody<TModel>>
    {
    }

    public class ModelListResponse<TModel> : JsonResponse<ModelResponseBody<TModel[]>>
    {
        /// <summary>
        /// Null when the body, its data or the results are missing; nothing here throws on a
        /// partial envelope.
        /// </summary>
        public TModel[] ModelObjects => ResponseBody?.Data?.Results;
    }
}
