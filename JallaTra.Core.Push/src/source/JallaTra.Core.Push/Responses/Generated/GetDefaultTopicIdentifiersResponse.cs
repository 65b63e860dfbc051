/*
 * Response holding the server's default topic identifiers; with no parameterless constructor,
 * Json.NET fills it through the constructor parameter.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Push
{
    public class GetDefaultTopicIdentifiersResponse
    {
        public List<string> DefaultTopicIdentifiers { get; private set; }

        public GetDefaultTopicIdentifiersResponse(List<string> defaultTopicIdentifiers)
        {
            this.DefaultTopicIdentifiers = defaultTopicIdentifiers;
        }
    }
}
