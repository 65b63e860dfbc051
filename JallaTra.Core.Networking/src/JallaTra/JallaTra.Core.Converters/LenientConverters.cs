/*
 * The base class turns each scalar token into invariant text and settles empty and null cases. The
 * rest goes to the subclass's Parse. Number and bool subclasses differ only in how they parse that
 * text.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JallaTra.Core.Converters
{
    // Reads a number or bool whether the JSON holds it as a number, a bool or a string ("12.5", "1", "true", "").
    public abstract class LenientConverter<T> : JsonConverter where T : struct
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            // One registration covers both the plain and the nullable form of T.
            return objectType == typeof(T) || objectType == typeof(T?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // An object or array token has no scalar value and yields empty text. Invariant
            // culture renders 12.5 as "12.5" and true as "True".
            var text = Convert.ToString((JToken.Load(reader) as JValue)?.Value, CultureInfo.InvariantCulture).Trim();
            if (text.Length == 0 || text.Equals("null", StringComparison.OrdinalIgnoreCase))
            {
                // Empty, blank or "null" text gives 0 or false for a plain target but null for a
                // nullable one.
                return objectType == typeof(T) ? (object)default(T) : null;
            }
            return Parse(text);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        protected abstract T Parse(string text);

        protected static decimal ParseDecimal(string text)
        {
            // Float allows surrounding spaces, a sign, a decimal point and an exponent but no
            // thousands separator, so "1,000" throws FormatException.
            return decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }

    public class BoolConverter : LenientConverter<bool>
    {
        protected override bool Parse(string text)
        {
            // "True" or "false" in any case parse directly; other text must be numeric, nonzero
            // meaning true: "1" is true, "0.0" false, "yes" throws.
            return bool.TryParse(text, out var value) ? value : ParseDecimal(text) != 0;
        }
    }

    public class IntegerConverter : LenientConverter<int>
    {
        protected override int Parse(string text)
        {
            // The cast truncates toward zero, so "12.9" gives 12 and "-3.7" gives -3; values
            // beyond int range throw OverflowException.
            return (int)ParseDecimal(text);
        }
    }

    public class LongConverter : LenientConverter<long>
    {
        protected override long Parse(string text)
        {
            return (long)ParseDecimal(text);
        }
    }

    public class FloatConverter : LenientConverter<float>
    {
        protected override float Parse(string text)
        {
            // Float and double parse directly, without decimal, so magnitudes beyond decimal's
            // range still parse.
            return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }

    public class DoubleConverter : LenientConverter<double>
    {
        protected override double Parse(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
