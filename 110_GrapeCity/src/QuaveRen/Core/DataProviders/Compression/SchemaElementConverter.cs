/*
 * Reads and writes a schema element as a JSON object with optional "name", "type", "properties"
 * and "items" members. The type, the property dictionary and the item element are handed back to
 * JsonSerializer with the same options, so nested elements pass through the same configuration at
 * every level.
 */
using System;
using System.Collections.Generic;
using GrapeCity.BI.Data.DataProviders.Json.Schema;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    /// <inheritdoc cref="System.Text.Json.Serialization.JsonConverter" />
    /// <summary>
    /// JSON converter for <see cref="JsonSchemaElement"/> type.
    /// </summary>
    internal class SchemaElementConverter : System.Text.Json.Serialization.JsonConverter<JsonSchemaElement>
    {
        public override JsonSchemaElement Read(ref System.Text.Json.Utf8JsonReader reader, Type typeToConvert, System.Text.Json.JsonSerializerOptions options)
        {
            string targetElementName = string.Empty;
            JsonSchemaElementType targetElementType = JsonSchemaElementType.Null;
            IDictionary<string, JsonSchemaElement> properties = null;
            JsonSchemaElement items = null;

            // Every member value is consumed by GetString, Deserialize or Skip, so a nested
            // object's end never stops this loop early. The first EndObject seen is this element's
            // own. Absent members keep their defaults: an empty name, the Null type, and null
            // properties and items.
            while (reader.Read())
            {
                if (reader.TokenType == System.Text.Json.JsonTokenType.EndObject)
                {
                    break;
                }
                if (reader.TokenType == System.Text.Json.JsonTokenType.PropertyName)
                {
                    string text = reader.GetString();
                    // Moves from the property name onto its value, which the branches below then
                    // read.
                    reader.Read();
                    if (text == ("name"))
                        targetElementName = reader.GetString();
                    else if (text == ("type"))
                        targetElementType = System.Text.Json.JsonSerializer.Deserialize<JsonSchemaElementType>(ref reader, options);
                    else if (text == ("properties"))
                        properties = System.Text.Json.JsonSerializer
                            .Deserialize<IDictionary<string, JsonSchemaElement>>(ref reader, options);
                    else if (text == ("items"))
                        items = System.Text.Json.JsonSerializer
                            .Deserialize<JsonSchemaElement>(ref reader, options);
                    else
                        reader.Skip();
                }
            }
            

            return new JsonSchemaElement(targetElementName, targetElementType, properties, items);
        }

        public override void Write(System.Text.Json.Utf8JsonWriter writer, JsonSchemaElement value,
            System.Text.Json.JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            // The name is omitted when null or empty, and properties when null or empty, so
            // reading back yields an empty name and null properties. The type is always written.
            if (!string.IsNullOrEmpty(value.Name))
                writer.WriteString("name",value.Name);
            writer.WritePropertyName("type");
            // Uses the runtime type of each value, so the options decide how the enumeration and
            // nested elements are written.
            System.Text.Json.JsonSerializer.Serialize(writer, value.Type, value.Type.GetType(), options);

            if (value.Properties != null && value.Properties.Count > 0)
            {
                writer.WritePropertyName("properties");
                System.Text.Json.JsonSerializer.Serialize(writer, value.Properties, value.Properties.GetType(), options);
            }

            if (value.Items != null)
            {
                writer.WritePropertyName("items");
                System.Text.Json.JsonSerializer.Serialize(writer, value.Items, value.Items.GetType(), options);
            }

            writer.WriteEndObject();
        }
    }
}
