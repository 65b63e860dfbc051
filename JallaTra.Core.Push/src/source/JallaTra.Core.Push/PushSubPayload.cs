/*
 * Two property holders: one subscription's user, subscription, device and product ids, and a
 * wrapper holding one under payload.
 */
namespace JallaTra.Core.Push
{
    public class PushSubPayload
    {
        public string user_id { get; set; }
        public string subscription_token { get; set; }
        public string device_token { get; set; }
        public string user_product_id { get; set; }
    }

    public class BigPushSubPayload
    {
        public PushSubPayload payload { get; set; }
    }
}
