/*
 * Maps integer JSON properties so that -1 is written as the string "auto". CanConvert claims only
 * Int16, Int32 and Int64. ReadJson turns a string token into -1 of the target type and an integer
 * token into the target type, and rejects null and every other token. WriteJson writes -1 as
 * "auto" and any other value as a number, so -1 round-trips through "auto".
 */
using System;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel
{
    #region AutoValueConverter
    internal sealed class AutoValueConverter : JsonConverter
    {
        public AutoValueConverter()
        {
        }

        public override bool CanConvert(Type objectType)
        {
            if (objectType == null)
            {
                return false;
            }
            // Only Int16, Int32 and Int64 are claimed.
            return (objectType == typeof(Int16) || objectType == typeof(Int32) || objectType == typeof(Int64));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A null token throws instead of producing a default value, so JSON null never reaches
            // the property.
            if (reader.TokenType == JsonToken.Null)
            {
                throw new JsonSerializationException(string.Format("Cannot convert null value to {0}.", objectType));
            }
            try
            {
                if (reader.TokenType == JsonToken.String)
                {
                    // Any string token yields -1, not only "auto". Unwrapping Nullable lets a
                    // nullable target receive the plain integer type.
                    return Convert.ChangeType(-1, Nullable.GetUnderlyingType(objectType) ?? objectType);
                }

                // Convert.ChangeType throws OverflowException for values out of the target type's
                // range; the catch below turns that into a serialization exception.
                if (reader.TokenType == JsonToken.Integer)
                {
                    return Convert.ChangeType(reader.Value, Nullable.GetUnderlyingType(objectType) ?? objectType);
                }
            }
            catch (Exception)
            {
                throw new JsonSerializationException(string.Format("Error converting value {0} to type '{1}'.", reader.Value, objectType));
            }
            // Reached for tokens other than string and integer, such as floats or booleans, and
            // also when CanConvert was bypassed.
            throw new JsonSerializationException(string.Format("Unexpected token {0} when parsing enum.", reader.TokenType));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            // Any of the claimed integer types widens to a 64-bit value.
            long val = Convert.ToInt64(value);
            // This is the reverse of the string branch in ReadJson: 3 is written as 3, but -1 is
            // written as "auto".
            if (val == -1)
            {
                writer.WriteValue("auto");
                return;
            }
            writer.WriteValue(val);
        }
    }
    #endregion AutoValueConverter
}
