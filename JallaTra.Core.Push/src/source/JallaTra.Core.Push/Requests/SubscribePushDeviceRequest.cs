/*
 * Request body for subscribing a device to a topic; PushApiClient serializes it with the keys
 * deviceIdentifier and topicIdentifier.
 */
namespace JallaTra.Core.Push
{
    public class SubscribePushDeviceRequest
    {
        public string DeviceIdentifier { get; private set; }
        public string TopicIdentifier { get; private set; }

        public SubscribePushDeviceRequest(string deviceIdentifier, string topicIdentifier)
        {
            this.DeviceIdentifier = deviceIdentifier;
            this.TopicIdentifier = topicIdentifier;
        }
    }
}
