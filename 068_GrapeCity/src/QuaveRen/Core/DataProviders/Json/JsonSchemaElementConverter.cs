/*
 * Reads and writes JsonSchemaElement values with System.Text.Json. Read collects the name, type,
 * properties and items fields from one json object in any order and builds the element through its
 * four-argument constructor, handing nested values back to JsonSerializer with the same options.
 * Write emits the fields in a fixed order and leaves out those that are empty.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.BI.Data.DataProviders.Json.Schema;

namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
    /// <summary>
    /// A json converter class for JsonSchemaElement.
    /// </summary>
    internal class JsonSchemaElementConverter : JsonConverter<JsonSchemaElement>
    {
        public override JsonSchemaElement Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Fields absent from the json keep these defaults: an empty name, the enum's default
            // type, and null properties and items.
            var name = string.Empty;
            var type = default(JsonSchemaElementType);
            IDictionary<string, JsonSchemaElement> properties = null;
            var items = default(JsonSchemaElement);
            // The reader starts on the object's StartObject. The Deserialize calls and Skip
            // consume nested values whole, so the first EndObject seen here is the one closing
            // this element.
            while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
            {
                if (reader.TokenType != JsonTokenType.PropertyName)
                {
                    continue;
                }

                var jsonName = reader.GetString();
                // Moves from the property name onto its value before the value is read.
                reader.Read();
                if (jsonName == ResourceStrings.rid(35855))
                {
                    name = reader.GetString();
                }
                else if (jsonName == ResourceStrings.rid(35842))
                {
                    type = JsonSerializer.Deserialize<JsonSchemaElementType>(ref reader, options);
                }
                else if (jsonName == ResourceStrings.rid(35897))
                {
                    properties =
                        JsonSerializer.Deserialize<IDictionary<string, JsonSchemaElement>>(ref reader, options);
                }
                else if (jsonName == ResourceStrings.rid(35890))
                {
                    items = JsonSerializer.Deserialize<JsonSchemaElement>(ref reader, options);
                }
                else
                {
                    // Unknown properties are skipped, including any nested object or array value.
                    reader.Skip();
                }
            }

            return new JsonSchemaElement(name, type, properties, items);
        }

        public override void Write(Utf8JsonWriter writer, JsonSchemaElement value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            // The name is written only when non-empty, so a null name and an empty name both leave
            // it out.
            if (!string.IsNullOrEmpty(value.Name))
            {
                writer.WriteString(ResourceStrings.rid(35880).ToLower(), value.Name);
            }

            writer.WritePropertyName(ResourceStrings.rid(35887).ToLower());
            // The type is always written, even when it holds the enum's default value.
            JsonSerializer.Serialize(writer, value.Type, value.Type.GetType(), options);
            // An empty dictionary is treated like null and omitted.
            if (value.Properties != null && value.Properties.Count > 0)
            {
                writer.WritePropertyName(ResourceStrings.rid(35874).ToLower());
                JsonSerializer.Serialize(writer, value.Properties, value.Properties.GetType(), options);
            }

            if (value.Items != null)
            {
                writer.WritePropertyName(ResourceStrings.rid(37855).ToLower());
                JsonSerializer.Serialize(writer, value.Items, value.Items.GetType(), options);
            }

            writer.WriteEndObject();
        }
    }
}
