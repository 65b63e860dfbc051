/*
 * Response holding the topic list, filled by Json.NET through the constructor because there is no
 * parameterless one.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Push
{
    public class GetTopicsResponse
    {
        public List<PushTopic> Topics { get; private set; }

        public GetTopicsResponse(List<PushTopic> topics)
        {
            this.Topics = topics;
        }
    }
}
