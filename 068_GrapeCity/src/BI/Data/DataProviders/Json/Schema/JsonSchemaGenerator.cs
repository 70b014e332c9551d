/*
 * Infers a schema from a sample JSON document and returns it as serialized JSON text. The text is
 * parsed once, and its root is converted recursively into a JsonSchemaElement tree. In that tree,
 * objects carry a dictionary of property schemas, arrays carry a single item schema and scalars
 * carry a type. The tree is then serialized with camel-case names and string enums. Every element
 * built here gets an empty name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.QuaveRen.Core.DataProviders.Json;
namespace GrapeCity.BI.Data.DataProviders.Json.Schema
{
    public static class JsonSchemaGenerator
    {
        /// <summary>
        /// Consumes the reader to its end and hands the whole text to the string overload.
        /// </summary>
        public static string GenerateSchema(TextReader reader, Formatting formatting = Formatting.Indented)
        {
            return GenerateSchema(reader.ReadToEnd(), formatting);
        }

        public static string GenerateSchema(string json, Formatting formatting = Formatting.Indented)
        {
            // Trailing commas are accepted, so a sample such as [1, 2,] parses; other malformed
            // input makes Parse throw a JsonException.
            using var document = JsonDocument.Parse(json, new JsonDocumentOptions
            {
                AllowTrailingCommas = true,
            });

            var rootElement = document.RootElement;

            // The root is cloned because the document is disposed when this method returns, and
            // elements of a disposed JsonDocument can no longer be read.
            return SerializeSchema(rootElement.Clone(), formatting);
        }

        internal static string SerializeSchema(JsonElement rootElement, Formatting formatting = Formatting.Indented)
        {
            var rootSchemaElement = CreateElement(rootElement);

            // Null members are left out of the output and property names are camel-cased;
            // indentation is written only when Indented is requested.
            var options = new JsonSerializerOptions
            {
                WriteIndented = formatting == Formatting.Indented,
                IgnoreNullValues = true,
                IgnoreReadOnlyProperties = false,
                PropertyNameCaseInsensitive = false,
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            };

            // Enum values such as the schema type are written as camel-case names, while integer
            // values are still accepted when reading.
            options.Converters.Add(new JsonStringEnumConverter(JsonNamingPolicy.CamelCase, allowIntegerValues: true));

            options.Converters.Add(new JsonSchemaElementConverter());

            return JsonSerializer.Serialize(rootSchemaElement, options);
        }

        private static JsonSchemaElement CreateElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    return new JsonSchemaElement(string.Empty, CreateProperties(element));
                case JsonValueKind.Array:
                    return new JsonSchemaElement(string.Empty, CreateItemElement(element));
                case JsonValueKind.Number:
                    // A value that fits Int32 or Int64 is Integer, so 42 and 10000000000 both give
                    // Integer, while 1.5 fails both integer reads and becomes Number through
                    // TryGetDouble.
                    if (element.TryGetInt32(out int _) || element.TryGetInt64(out long _))
                    {
                        return new JsonSchemaElement(string.Empty, JsonSchemaElementType.Integer);
                    }
                    else if (element.TryGetDouble(out double _))
                    {
                        return new JsonSchemaElement(string.Empty, JsonSchemaElementType.Number);
                    }
                    else
                    {
                        // Integer is the fallback when none of the three reads succeeds.
                        return new JsonSchemaElement(string.Empty, JsonSchemaElementType.Integer);
                    }
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return new JsonSchemaElement(string.Empty, JsonSchemaElementType.Boolean);
                case JsonValueKind.String:
                // Strings and every other kind, including Null, map to String.
                default:
                    return new JsonSchemaElement(string.Empty, JsonSchemaElementType.String);
            }
        }

        private static Dictionary<string, JsonSchemaElement> CreateProperties(JsonElement element)
        {
            var properties = new Dictionary<string, JsonSchemaElement>();

            foreach (var property in element.EnumerateObject())
            {
                var propertySchema = CreateElement(property.Value);
                // Assigning through the indexer means a repeated property name keeps the schema of
                // its last occurrence.
                properties[property.Name] = propertySchema;
            }

            return properties;
        }

        private static JsonSchemaElement CreateItemElement(JsonElement element)
        {
            // Only the first array element decides the item schema; Select is lazy, so later
            // elements are never visited, and an empty array gives null.
            return element.EnumerateArray().Select(CreateElement).FirstOrDefault();
        }
    }
}
