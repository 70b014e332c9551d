/*
 * Reads a compact JSON schema format back into JsonSchemaElement trees. The format uses the keys
 * "type", "props", "items", "defs" and "$ref". Deserialize recurses through the schema:
 * ReadSchemaProperties gathers the recognized keys into a ParsedSchema, and a "$ref"
 * short-circuits to a clone of an earlier definition. An object or array builds a definitions
 * table from its parent's table plus its own "defs" before its children are read. Each element is
 * named by its path, such as "a.b", "a[\"x y\"]" or "a[0]".
 */
using GrapeCity.BI.Data.DataProviders.Json.Schema;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
  internal static class JsonSchemaFactory
  {
    public static JsonSchemaElement ParseReader(TextReader reader) => JsonSchemaFactory.ParseJson(reader.ReadToEnd());

    public static JsonSchemaElement ParseJson(string str)
    {
      // Trailing commas are accepted, matching the parse options of the schema generator.
      using (JsonDocument jsonDocument = JsonDocument.Parse(str, new JsonDocumentOptions() { AllowTrailingCommas = true }))
      {
        JsonElement rootElement = jsonDocument.RootElement;
        // Clone gives an element that stays readable after the using block disposes the document.
        return JsonSchemaFactory.ParseRoot(rootElement.Clone());
      }
    }

    /// <summary>
    /// The root gets an empty name, so top-level property paths have no prefix.
    /// </summary>
    public static JsonSchemaElement ParseRoot(JsonElement root) => JsonSchemaFactory.Deserialize(root, "");

    private static JsonSchemaElement Deserialize(
      JsonElement root,
      string elementName = "",
      Dictionary<string, JsonSchemaElement> prevElements = null)
    {
      JsonSchemaFactory.ParsedSchema schemaProperties = JsonSchemaFactory.ReadSchemaProperties(root);
      // A "$ref" wins over any other keys in the same schema object.
      if (!string.IsNullOrEmpty(schemaProperties.Reference))
        return JsonSchemaFactory.TakePreviouslyCreatedReferencedSchema(schemaProperties.Reference, elementName, prevElements);
      Dictionary<string, JsonSchemaElement> elements1 = (Dictionary<string, JsonSchemaElement>) null;
      if (schemaProperties.ElementType == JsonSchemaElementType.Object || schemaProperties.ElementType == JsonSchemaElementType.Array)
      {
        // A fresh copy is made so that definitions added at this level are visible to descendants
        // but not to siblings or the parent.
        elements1 = new Dictionary<string, JsonSchemaElement>();
        if (prevElements != null)
          CollectionExtensions.AddRangeTo<Dictionary<string, JsonSchemaElement>, KeyValuePair<string, JsonSchemaElement>>(elements1, prevElements);
        if (schemaProperties.Definitions.ValueKind == JsonValueKind.Object)
        {
          // Definitions are read in order and receive elements1 itself. A definition can therefore
          // reference earlier ones in the same "defs" block but not later ones. A local name
          // replaces an inherited definition with the same name.
          foreach (JsonProperty jsonProperty in schemaProperties.Definitions.EnumerateObject())
            elements1[jsonProperty.Name] = JsonSchemaFactory.Deserialize(jsonProperty.Value, "", elements1);
        }
      }
      if (schemaProperties.ElementType == JsonSchemaElementType.Object)
      {
        Dictionary<string, JsonSchemaElement> elements2 = new Dictionary<string, JsonSchemaElement>();
        // Without a "props" object, the result is an object schema with no children.
        if (schemaProperties.Properties.ValueKind == JsonValueKind.Object)
        {
          foreach (JsonProperty jsonProperty in schemaProperties.Properties.EnumerateObject())
            elements2[jsonProperty.Name] = JsonSchemaFactory.Deserialize(jsonProperty.Value, JsonSchemaFactory.EscapeName(elementName, jsonProperty.Name), elements1);
        }
        return new JsonSchemaElement(elementName, (IDictionary<string, JsonSchemaElement>) elements2);
      }
      if (schemaProperties.ElementType == JsonSchemaElementType.Array)
        return new JsonSchemaElement(elementName, JsonSchemaFactory.Deserialize(schemaProperties.Items, elementName + "[0]", elements1));
      return new JsonSchemaElement(elementName, schemaProperties.ElementType);
    }

    private static JsonSchemaElementType ParseType(string typeSpecifier)
    {
      // Matching is case-insensitive, so "Integer" and "INTEGER" both give Integer. A null
      // specifier reaches the exception as "<null>".
      switch (typeSpecifier?.ToUpperInvariant())
      {
        case "NULL":
          return JsonSchemaElementType.Null;
        case "OBJECT":
          return JsonSchemaElementType.Object;
        case "ARRAY":
          return JsonSchemaElementType.Array;
        case "BOOLEAN":
          return JsonSchemaElementType.Boolean;
        case "INTEGER":
          return JsonSchemaElementType.Integer;
        case "NUMBER":
          return JsonSchemaElementType.Number;
        case "STRING":
          return JsonSchemaElementType.String;
        case "DATETIME":
          return JsonSchemaElementType.Datetime;
        default:
          throw new JsonException("Unknown JSON schema element type: " + (typeSpecifier ?? "<null>"));
      }
    }

    private static JsonSchemaFactory.ParsedSchema ReadSchemaProperties(
      JsonElement root)
    {
      JsonSchemaFactory.ParsedSchema schemaProperties = new JsonSchemaFactory.ParsedSchema();
      // Null or missing schemas return default values; any other non-object kind makes
      // EnumerateObject throw.
      if (root.ValueKind == JsonValueKind.Null || root.ValueKind == JsonValueKind.Undefined)
        return schemaProperties;
      // Unrecognized keys are skipped, and a repeated key keeps its last value.
      foreach (JsonProperty property in root.EnumerateObject())
      {
        string name = property.Name;
        if (!(name == "type"))
        {
          if (!(name == "defs"))
          {
            if (!(name == "props"))
            {
              if (!(name == "items"))
              {
                if (!(name == "$ref"))
                  continue;
              }
              else
              {
                schemaProperties.Items = property.Value.Clone();
                continue;
              }
            }
            else
            {
              schemaProperties.Properties = property.Value.Clone();
              continue;
            }
          }
          else
          {
            schemaProperties.Definitions = property.Value.Clone();
            continue;
          }
        }
        else
        {
          // GetString requires a JSON string or null here; any other value kind throws.
          schemaProperties.ElementType = JsonSchemaFactory.ParseType(property.Value.GetString());
          continue;
        }
        // Reached only for the "$ref" key, because every other recognized key continues earlier.
        schemaProperties.Reference = property.Value.GetString();
      }
      return schemaProperties;
    }

    private static JsonSchemaElement TakePreviouslyCreatedReferencedSchema(
      string refSpecifier,
      string elementName,
      Dictionary<string, JsonSchemaElement> prevElements)
    {
      refSpecifier = refSpecifier.Trim();
      // Only local references are accepted, so "#/defs/addr" looks up the definition "addr".
      string s1 = refSpecifier.StartsWith("#/defs/") ? refSpecifier.Substring("#/defs/".Length) : throw new Exception("Reference isn't supported: " + refSpecifier);
      // The stored definition is cloned with the current element name as its prefix, so one
      // definition can serve several paths.
      if (prevElements.ContainsKey(s1))
        return SchemaElementExtensions.CloneWithPrefix(prevElements[s1], "", elementName);
      string s2 = "Reference to non-defined element: " + refSpecifier;
      throw new Exception(s2);
    }

    /// <summary>
    /// For example, prefix "a" with name "b1" gives "a.b1", and an empty prefix gives "b1". A name
    /// with other characters, such as "x y", gives a["x y"], with embedded quotes escaped.
    /// </summary>
    private static string EscapeName(string prefix, string name) => name.All<char>(new Func<char, bool>(char.IsLetterOrDigit)) ? string.Format("{0}{1}{2}", (object) prefix, prefix.Length > 0 ? (object) "." : (object) "", (object) name) : prefix + string.Format("[\"{0}\"]", (object) name.Replace("\"", "\\\""));

    /// <summary>
    /// Holds the recognized keys of one schema object; Reference stays null unless "$ref" is
    /// present.
    /// </summary>
    private struct ParsedSchema
    {
      public JsonSchemaElementType ElementType;
      public JsonElement Properties;
      public JsonElement Items;
      public JsonElement Definitions;
      public string Reference;
    }
  }
}
