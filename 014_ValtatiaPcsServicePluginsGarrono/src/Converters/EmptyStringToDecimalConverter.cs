/*
 * Reads a decimal from a JSON number or a JSON string, treating a blank string as zero. Writing
 * always emits a JSON number, so a value read from "" is written back as 0.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Garronor.Converters
{
    public class EmptyStringToDecimalConverter : JsonConverter<decimal>
    {
        public override decimal Read(ref Utf8JsonReader reader, Type typeToConvert,
            JsonSerializerOptions options)
        {
            // Numeric tokens are read directly, without any string conversion.
            if (reader.TokenType == JsonTokenType.Number)
            {
                return reader.GetDecimal();
            }

            // Any non-number token is read as text here. A string such as "12.50" yields 12.50,
            // while a non-numeric string makes Convert.ToDecimal throw a FormatException.
            string strValue = reader.GetString();
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                // Uses the invariant culture, so a dot is the decimal separator on every machine.
                return Convert.ToDecimal(strValue, CultureInfo.InvariantCulture);
            }

            // Reached for an empty or whitespace string, such as "" or "  ".
            return decimal.Zero;
        }

        public override void Write(Utf8JsonWriter writer, decimal value,
            JsonSerializerOptions options)
        {
            // Always writes a number, never a string, so serialized output differs from a
            // string-valued input.
            writer.WriteNumberValue(value);
        }
    }
}
