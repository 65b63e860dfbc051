/*
 * Read-only Json.NET converter: it hands the reader straight to the serializer as TConcrete.
 */
using System;
using Newtonsoft.Json;

namespace JallaTra.Core.Converters
{
    // Reads a value declared as TInterface into a TConcrete.
    public class ConcreteInterfaceConverter<TInterface, TConcrete> : JsonConverter where TConcrete : TInterface
    {
        /// <summary>
        /// With CanWrite false the serializer writes these values its usual way and never calls
        /// WriteJson.
        /// </summary>
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            // Exact match only: properties typed as TConcrete or another subtype are not routed
            // here.
            return objectType == typeof(TInterface);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return serializer.Deserialize<TConcrete>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
