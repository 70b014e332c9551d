/*
 * Writes a ReportDataSnapshot as a JSON object holding Version and, when set,
 * ReportDataDefinition, AggregateTree and ResultTree. Read turns that object back into a snapshot,
 * and both directions hand each part to the serializer with the same options. Read builds the
 * result through the snapshot's constructor, whose fourth argument is always null here.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal class ReportDataSnapshotConverter : JsonConverter<ReportDataSnapshot>
    {
        public override ReportDataSnapshot Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Properties absent from the JSON keep these defaults, so parts written as absent read
            // back as null, and a missing Version reads back as 0.
            var version = default(int);
            Report rep = null;
            DataTree<object>.Snapshot tree = null;
            DataTree<Aggregate>.Snapshot aggTree = null;
            // Deserialize consumes nested values, so the EndObject that stops this loop is the
            // snapshot's own.
            while (reader.Read())
            {
                if (reader.TokenType == JsonTokenType.EndObject)
                    break;
                if (reader.TokenType != JsonTokenType.PropertyName)
                    continue;
                // Names must match the ones Write uses exactly. The two tree names come from
                // nameof here but are literals in Write, so renaming those properties breaks the
                // match.
                switch (reader.GetString())
                {
                    case "Version":
                        reader.Read();
                        version = reader.GetInt32();
                        break;
                    case "ReportDataDefinition":
                        reader.Read();
                        rep = JsonSerializer.Deserialize<Report>(ref reader, options);
                        break;
                    case nameof(ReportDataSnapshot.AggregateTree):
                        reader.Read();
                        aggTree = JsonSerializer.Deserialize<DataTree<Aggregate>.Snapshot>(ref reader, options);
                        break;
                    case nameof(ReportDataSnapshot.ResultTree):
                        reader.Read();
                        tree = JsonSerializer.Deserialize<DataTree<object>.Snapshot>(ref reader, options);
                        break;
                    default:
                        continue;
                }
            }
            return new ReportDataSnapshot(rep, aggTree, tree, null, version);
        }

        public override void Write(Utf8JsonWriter writer, ReportDataSnapshot value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();

            writer.WriteNumber("Version", value.Version);

            // Null parts are left out instead of being written as JSON null.
            if (value.ReportDataDefinition != null)
            {
                writer.WritePropertyName("ReportDataDefinition");
                // Serialized by runtime type, so a derived definition writes its own members.
                JsonSerializer.Serialize(writer, value.ReportDataDefinition, value.ReportDataDefinition.GetType(),
                    options);
            }

            if (value.AggregateTree != null)
            {
                writer.WritePropertyName("AggregateTree");
                JsonSerializer.Serialize(writer, value.AggregateTree, value.AggregateTree.GetType(), options);
            }

            if (value.ResultTree != null)
            {
                writer.WritePropertyName("ResultTree");
                JsonSerializer.Serialize(writer, value.ResultTree, value.ResultTree.GetType(), options);
            }

            writer.WriteEndObject();
        }
    }
}
