/*
 * Converts the schema element type enumeration to and from JSON strings. It uses two lookup tables
 * that each converter instance builds from the enumeration's members, one for writing and one for
 * reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.BI.Data.DataProviders.Json.Schema;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    /// <summary>
    /// JSON converter for <see cref="GrapeCity.BI.Data.DataProviders.Json.Schema.JsonSchemaElementType"/> enumeration type.
    /// </summary>
    internal class SchemaElementTypeConverter : System.Text.Json.Serialization.JsonConverter<JsonSchemaElementType>
    {
        private readonly Dictionary<JsonSchemaElementType, string> _jsonSchemaElementJsonValues =
            new Dictionary<JsonSchemaElementType, string>();

        private readonly Dictionary<string, JsonSchemaElementType> _knownJsonValues =
            new Dictionary<string, JsonSchemaElementType>();

        /// <summary>
        /// Constructs new instance of the <see cref="SchemaElementTypeConverter"/> converter.
        /// </summary>
        public SchemaElementTypeConverter()
        {
            // Each member maps to its EnumMember value if it has one, and otherwise to its
            // lowercased name; for example, Object without the attribute becomes "object". Because
            // Dictionary.Add rejects duplicates, the constructor throws if two members end up with
            // the same JSON text.
            var enumType = typeof(JsonSchemaElementType);
            foreach (var value in Enum.GetValues(enumType))
            {
                var enumMemberAttribute = enumType.GetMember(value.ToString())[0].GetCustomAttributes(typeof(EnumMemberAttribute), false)
                    .Cast<EnumMemberAttribute>().FirstOrDefault();
                if (enumMemberAttribute?.Value != null)
                {
                    _jsonSchemaElementJsonValues.Add((JsonSchemaElementType)value, enumMemberAttribute.Value);
                    _knownJsonValues.Add(enumMemberAttribute.Value, (JsonSchemaElementType)value);
                }
                else
                {
                    _knownJsonValues.Add(value.ToString().ToLower(), (JsonSchemaElementType)value);
                    _jsonSchemaElementJsonValues.Add((JsonSchemaElementType)value, value.ToString().ToLower());
                }
            }
        }

        /// <inherit />
        public override JsonSchemaElementType Read(ref System.Text.Json.Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // GetString throws for tokens that are neither strings nor null. A null token and any
            // unknown text both read as Null. Lookup is case-sensitive, so text that differs from
            // a table entry only in case also falls back to Null.
            string value = reader.GetString();
            if (value != null)
            {
                if (_knownJsonValues.TryGetValue(value, out var elementType))
                {
                    return elementType;
                }
            }

            return JsonSchemaElementType.Null;
        }

        /// <inherit />
        public override void Write(Utf8JsonWriter writer, JsonSchemaElementType value, JsonSerializerOptions options)
        {
            // Throws KeyNotFoundException for a value that is not a declared member, such as an
            // arbitrary integer cast to the enumeration.
            writer.WriteStringValue(_jsonSchemaElementJsonValues[value]);
        }
    }
}
