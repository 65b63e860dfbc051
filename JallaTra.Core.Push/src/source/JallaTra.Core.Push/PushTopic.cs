/*
 * Defines a push topic as an identifier with a display title, plus category types that group
 * topics under a title; the category types' lower-case property names match their JSON keys as
 * written.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Push
{
    public class PushTopic
    {
        public string Identifier { get; private set; }
        public string Title { get; private set; }

        public PushTopic(string identifier, string title)
        {
            this.Identifier = identifier;
            this.Title = title;
        }
    }
    public class PushCategory
    {
        public string title { get; set; }
        public List<PushTopic> topics { get; set; }
    }
    public class PushCategoryObject
    {
        public List<PushCategory> categories { get; set; }
    }
}
