/*
 * Turns sample JSON text into a JSON schema string. The text is parsed with trailing commas
 * allowed, the root element is walked recursively into a JsonSchemaElement tree, and that tree is
 * serialized with camel-cased names and custom converters. Objects become dictionaries of child
 * schemas keyed by property name. An array is described only by the schema of its first item.
 * Numbers are split into Integer or Number, and strings that parse as date-time become Datetime.
 * Every element built here gets an empty name.
 */
using GrapeCity.QuaveRen.Core.DataProviders.Compression;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.BI.Data.DataProviders.Json.Schema
{
  /// <summary>
  /// Provides a method to generate JSON schema from JSON.
  /// </summary>
  public static class JsonSchemaGenerator
  {
    /// <summary>
    /// Generates JSON Schema from specified TextReader object.
    /// </summary>
    public static string GenerateSchema(TextReader reader, Formatting formatting = Formatting.Indented)
    {
      // Reads the whole reader into memory before parsing; the reader itself is left open for the
      // caller.
      return JsonSchemaGenerator.GenerateSchema(reader.ReadToEnd(), formatting);
    }

    /// <summary>
    /// Generates JSON schema from specified JSON string.
    /// </summary>
    public static string GenerateSchema(string json, Formatting formatting = Formatting.Indented)
    {
      JsonDocument jsonDocument;
      try
      {
        jsonDocument = JsonDocument.Parse(json, new JsonDocumentOptions() { AllowTrailingCommas = true });
      }
      catch (JsonException ex)
      {
        // Malformed JSON surfaces as the data-provider exception; exceptions of other types are
        // not wrapped.
        throw JsonDataProviderException.InvalidJsonException(ex);
      }
      // The document is disposed only after SerializeSchema has finished reading RootElement,
      // because elements of a disposed document can no longer be read.
      using (jsonDocument)
        return JsonSchemaGenerator.SerializeSchema(jsonDocument.RootElement, formatting);
    }

    internal static string SerializeSchema(JsonElement root, Formatting formatting = Formatting.Indented)
    {
      JsonSchemaElement jsonSchemaElement = JsonSchemaGenerator.FromJsonElement(root);
      // WriteIndented follows the formatting argument, and IgnoreNullValues drops null members
      // from the output.
      JsonSerializerOptions options = new JsonSerializerOptions()
      {
        WriteIndented = formatting == Formatting.Indented,
        IgnoreNullValues = true,
        IgnoreReadOnlyProperties = false,
        PropertyNameCaseInsensitive = false,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase
      };
      // The serializer picks the first converter in this list that can handle a type, so the order
      // of these three registrations matters.
      options.Converters.Add((JsonConverter) new SchemaElementTypeConverter());
      options.Converters.Add((JsonConverter) new JsonStringEnumConverter(JsonNamingPolicy.CamelCase, true));
      options.Converters.Add((JsonConverter) new SchemaElementConverter());
      return JsonSerializer.Serialize<JsonSchemaElement>(jsonSchemaElement, options);
    }

    private static JsonSchemaElement FromJsonElement(JsonElement root)
    {
      switch (root.ValueKind)
      {
        case JsonValueKind.Object:
          return new JsonSchemaElement(string.Empty, (IDictionary<string, JsonSchemaElement>) JsonSchemaGenerator.ToDictionary(root));
        case JsonValueKind.Array:
          return new JsonSchemaElement(string.Empty, JsonSchemaGenerator.ToElement(root));
        case JsonValueKind.Number:
          int result;
          // For example, 42 fits Int32 and 5000000000 fits Int64, so both give Integer, while 1.5
          // falls through to the check below and gives Number.
          if (root.TryGetInt32(out result) || root.TryGetInt64(out long _))
            return new JsonSchemaElement(string.Empty, JsonSchemaElementType.Integer);
          // A number that cannot be read as a double is also reported as Integer.
          return new JsonSchemaElement(string.Empty, root.TryGetDouble(out double _) ? JsonSchemaElementType.Number : JsonSchemaElementType.Integer);
        case JsonValueKind.True:
        case JsonValueKind.False:
          return new JsonSchemaElement(string.Empty, JsonSchemaElementType.Boolean);
        case JsonValueKind.String:
          DateTime result1;
          // ISO 8601-style text becomes Datetime; any other string, such as "hello", becomes
          // String.
          if (root.TryGetDateTime(out result1))
            return new JsonSchemaElement(string.Empty, JsonSchemaElementType.Datetime);
          return new JsonSchemaElement(string.Empty, JsonSchemaElementType.String);
        // Null and Undefined values are reported as String.
        default:
          return new JsonSchemaElement(string.Empty, JsonSchemaElementType.String);
      }
    }

    private static Dictionary<string, JsonSchemaElement> ToDictionary(JsonElement element)
    {
      Dictionary<string, JsonSchemaElement> dictionary = new Dictionary<string, JsonSchemaElement>();
      foreach (JsonProperty property in element.EnumerateObject())
      {
        JsonSchemaElement jsonSchemaElement = JsonSchemaGenerator.FromJsonElement(property.Value);
        // Assigning through the indexer means a repeated property name keeps the schema of its
        // last value.
        dictionary[property.Name] = jsonSchemaElement;
      }
      return dictionary;
    }

    /// <summary>
    /// Select is lazy and FirstOrDefault stops after one item, so only the first array item is
    /// walked. An empty array yields a null item schema, and later items of another shape are
    /// ignored.
    /// </summary>
    private static JsonSchemaElement ToElement(JsonElement element) => element.EnumerateArray().Select<JsonElement, JsonSchemaElement>(new Func<JsonElement, JsonSchemaElement>(JsonSchemaGenerator.FromJsonElement)).FirstOrDefault<JsonSchemaElement>();
  }
}
