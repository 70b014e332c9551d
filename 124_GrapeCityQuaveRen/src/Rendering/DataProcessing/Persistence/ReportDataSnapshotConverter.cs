/*
 * Rebuilds a ReportDataSnapshot from JSON by loading the whole object into a JObject first, so its
 * properties may appear in any order. Each part is deserialized through the same serializer, and
 * writing is left to the serializer's default behaviour.
 */
namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
    using System;
    using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
    using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    internal class ReportDataSnapshotConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(ReportDataSnapshot);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            var def = serializer.Deserialize<Report>(obj["ReportDataDefinition"].CreateReader());
            // The aggregate tree and the result tree are optional; when a property is absent, its
            // tree is null.
            var tree = obj["AggregateTree"] is JToken aggregateProp
                ? serializer.Deserialize<GrapeCity.Enterprise.Data.DataEngine.DataTree<Aggregate>.Snapshot>(aggregateProp.CreateReader())
                : null;
            var resultTree = obj["ResultTree"] is JToken resultProp
                ? serializer.Deserialize<GrapeCity.Enterprise.Data.DataEngine.DataTree<object>.Snapshot>(resultProp.CreateReader())
                : null;
            var version = (int)obj["Version"];
            // The fourth constructor argument is always null when reading.
            return new ReportDataSnapshot(def, tree, resultTree, null, version);
        }

        /// <summary>
        /// With CanWrite false the serializer does not call WriteJson and writes the object itself.
        /// </summary>
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }
}
