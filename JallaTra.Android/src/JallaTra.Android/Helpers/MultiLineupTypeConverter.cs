/*
 * Lets Json.NET read MultiLineupType values polymorphically: ReadJson loads each object, reads its
 * integer ObjType and deserializes it as Header for 101 or ProjectionItem for 102. The nested
 * deserialization uses SpecifiedSubclassConversion, whose resolver removes this converter for
 * concrete subclasses, so the inner call does not come back into ReadJson. Writing is left to
 * Json.NET's default handling.
 */
using System;
using System.Collections.Generic;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
	public class MultiLineupTypeConverter : JsonConverter
	{
		/// <summary>
		/// Settings used only for the inner subclass deserialization in ReadJson.
		/// </summary>
		public static JsonSerializerSettings
				SpecifiedSubclassConversion = new JsonSerializerSettings()
		{ ContractResolver = new BaseSpecifiedConcreteClassConverter() };

		public override bool CanConvert(Type objectType)
		{
			return (objectType == typeof(MultiLineupType) || objectType == typeof(List<MultiLineupType>));
		
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			JObject jo = JObject.Load(reader);
			// The JSON text is parsed a second time from jo.ToString() into the chosen concrete
			// type.
			switch ((int)jo["ObjType"])
			{
				case 101:
					return JsonConvert.DeserializeObject<Header>(jo.ToString(), SpecifiedSubclassConversion);
				case 102:
					return JsonConvert.DeserializeObject<ProjectionItem>(jo.ToString(), SpecifiedSubclassConversion);
			}
			// Any ObjType other than 101 or 102 raises an exception with no message.
			throw new Exception();

		}

		/// <summary>
		/// With CanWrite false, Json.NET serializes these types itself and never calls WriteJson.
		/// </summary>
		public override bool CanWrite
		{
			get { return false; }
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

	}

	public class BaseSpecifiedConcreteClassConverter : DefaultContractResolver
	{
		protected override JsonConverter ResolveContractConverter(Type type)
		{
			// For concrete MultiLineupType subclasses the converter is dropped. Abstract types and
			// all other types keep whatever converter the base resolver finds.
			if (typeof(MultiLineupType).IsAssignableFrom(type) && !type.IsAbstract)
				return null; // pretend the converter is not specified (thus avoiding a stack overflow)
			return base.ResolveContractConverter(type);
		}
		

	}
}
