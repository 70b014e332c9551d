/*
 * Converts a ReportSnapshot to and from a JSON object with the properties Template,
 * EvaluationMessage, Signature, Subreports, Parameters and Data. Strings are read and written
 * directly. The nested values are handed back to JsonSerializer with the same options, so their
 * own registered converters handle them. Writing omits empty or absent parts, and reading leaves
 * any property that is not present as null before building the snapshot through its constructor.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal class ReportSnapshotConverter : JsonConverter<ReportSnapshot>
    {
        public override ReportSnapshot Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var template = null as string;
            var subreports = null as SubreportsInfo;
            var parameters = null as Dictionary<string, List<ReportParameterInfo<object>>>;
            ReportDataSnapshot data = null;
            var evaluationMessage = null as string;
            var signature = null as string;
            // Reads tokens until the object's closing brace. Property names are matched exactly,
            // including case, and may appear in any order.
            while (reader.Read())
            {
                var tokenType = reader.TokenType;
                if (tokenType == JsonTokenType.EndObject)
                    break;
                if (tokenType == JsonTokenType.PropertyName)
                {
                    var propertyName = reader.GetString();
                    // Moves the reader from the property name onto its value, which is where both
                    // GetString and the nested Deserialize calls expect to start.
                    reader.Read();
                    switch (propertyName)
                    {
                        case "Data":
                            data = JsonSerializer.Deserialize<ReportDataSnapshot>(ref reader, options);
                            break;
                        case "Template":
                            template = reader.GetString();
                            break;
                        case "Parameters":
                            parameters = JsonSerializer.Deserialize<Dictionary<string, List<ReportParameterInfo<object>>>>(ref reader, options);
                            break;
                        case "EvaluationMessage":
                            evaluationMessage = reader.GetString();
                            break;
                        case "Signature":
                            signature = reader.GetString();
                            break;
                        case "Subreports":
                            subreports = JsonSerializer.Deserialize<SubreportsInfo>(ref reader, options);
                            break;
                    }
                }
            }
            return new ReportSnapshot(data, template, subreports, evaluationMessage, signature, parameters);
        }

        public override void Write(Utf8JsonWriter writer, ReportSnapshot value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            // An empty string is treated like null and left out, so it reads back as null.
            if (!string.IsNullOrEmpty(value.Template))
                writer.WriteString("Template", value.Template);
            if (!string.IsNullOrEmpty(value.EvaluationMessage))
                writer.WriteString("EvaluationMessage", value.EvaluationMessage);
            if (!string.IsNullOrEmpty(value.Signature))
                writer.WriteString("Signature", value.Signature);
            if (value.Subreports != null)
            {
                writer.WritePropertyName("Subreports");
                // Serializing with the runtime type lets a converter registered for that exact
                // type take over.
                JsonSerializer.Serialize(writer, value.Subreports, value.Subreports.GetType(), options);
            }
            // Unlike the other parts, Parameters is tested by Count, so the snapshot's Parameters
            // must not be null when writing.
            if (value.Parameters.Count > 0)
            {
                writer.WritePropertyName("Parameters");
                JsonSerializer.Serialize(writer, value.Parameters, value.Parameters.GetType(), options);
            }
            if (value.Data != null)
            {
                writer.WritePropertyName("Data");
                JsonSerializer.Serialize(writer, value.Data, value.Data.GetType(), options);
            }
            writer.WriteEndObject();
        }
    }
}
