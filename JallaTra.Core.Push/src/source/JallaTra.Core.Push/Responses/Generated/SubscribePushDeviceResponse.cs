/*
 * Response carrying the new subscription identifier, null when absent.
 */
namespace JallaTra.Core.Push
{
    public class SubscribePushDeviceResponse
    {
        public string SubscriptionIdentifier { get; set; }
    }
}
