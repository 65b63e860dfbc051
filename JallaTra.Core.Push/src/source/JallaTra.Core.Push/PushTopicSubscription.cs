/*
 * Links a service-assigned subscription identifier to its topic identifier; both values are set
 * only by the constructor.
 */
namespace JallaTra.Core.Push
{
    public class PushTopicSubscription
    {
        public string Identifier { get; private set; }
        public string TopicIdentifier { get; private set; }

        public PushTopicSubscription(string identifier, string topicIdentifier)
        {
            Identifier = identifier;
            TopicIdentifier = topicIdentifier;
        }
    }
}
