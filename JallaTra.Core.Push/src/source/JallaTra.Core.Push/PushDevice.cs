/*
 * Holds the stored record for one device: the service-assigned identifier, the platform token, the
 * application identifier, and the list of topic subscriptions that PushManager adds to and removes
 * from.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Push
{
    public class PushDevice
    {
        public string Identifier { get; set; }
        public string DeviceToken { get; private set; }
        public string ApplicationIdentifier { get; private set; }
        public List<PushTopicSubscription> Subscriptions { get; set; }

        /// <summary>
        /// A null subscriptions argument becomes an empty list, so Subscriptions is non-null after
        /// construction.
        /// </summary>
        public PushDevice(string applicationIdentifier, string deviceToken, List<PushTopicSubscription> subscriptions = null)
        {
            UpdateDevice(applicationIdentifier, deviceToken);
            Subscriptions = subscriptions ?? new List<PushTopicSubscription>();
        }

        /// <summary>
        /// Replaces only the token and application identifier; Identifier and Subscriptions are
        /// kept.
        /// </summary>
        public void UpdateDevice(string applicationIdentifier, string deviceToken)
        {
            DeviceToken = deviceToken;
            ApplicationIdentifier = applicationIdentifier;
        }

        public void AddSubscription(PushTopicSubscription subscription)
        {
            Subscriptions.Add(subscription);
        }

        public void RemoveSubscription(PushTopicSubscription subscription)
        {
            // PushTopicSubscription does not override Equals, so Remove matches by reference and
            // the argument must be the same instance held in the list.
            Subscriptions.Remove(subscription);
        }
    }
}
