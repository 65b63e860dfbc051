/*
 * Request body naming the subscription to cancel; the property is get-only and set only by the
 * constructor.
 */
namespace JallaTra.Core.Push
{
    public class UnsubscribePushDeviceRequest
    {
        public string SubscriptionIdentifier { get; }

        public UnsubscribePushDeviceRequest(string subscriptionIdentifier)
        {
            this.SubscriptionIdentifier = subscriptionIdentifier;
        }
    }
}
