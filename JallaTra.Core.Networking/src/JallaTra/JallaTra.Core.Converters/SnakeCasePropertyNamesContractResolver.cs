using Newtonsoft.Json.Serialization;

namespace JallaTra.Core.Converters
{
    // IconName <-> icon_name; names given by [JsonProperty] and dictionary keys stay as they are.
    public class SnakeCasePropertyNamesContractResolver : DefaultContractResolver
    {
        public SnakeCasePropertyNamesContractResolver()
        {
            // Without this the base resolver keeps C# member names unchanged.
            NamingStrategy = new SnakeCaseNamingStrategy();
        }
    }
}
