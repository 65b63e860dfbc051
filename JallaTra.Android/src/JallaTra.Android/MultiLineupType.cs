using Newtonsoft.Json;

namespace JallaTra.Android
{
    // A row of the multi-lineup list; MultiLineupTypeConverter reads it back as a Header (ObjType 101) or a ProjectionItem (102).
    [JsonConverter(typeof(MultiLineupTypeConverter))]
    public abstract class MultiLineupType
    {
        /// <summary>
        /// MultiLineupTypeConverter reads this value to choose the concrete subclass.
        /// </summary>
        public int ObjType { get; set; }
    }

    public class Header : MultiLineupType
    {
    }

    public class ProjectionItem : MultiLineupType
    {
    }
}
