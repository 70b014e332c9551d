/*
 * Reads a ReportSnapshot from JSON, the counterpart of the data snapshot reader, by loading the
 * object into a JObject and pulling each named property independently. Data, Subreports and
 * Parameters are optional and become null when missing; nested values go back through the
 * serializer, so any converter registered for their types applies.
 */
namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    internal class ReportSnapshotConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(ReportSnapshot);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            var data = obj["Data"] == null
                ? null
                : serializer.Deserialize<ReportDataSnapshot>(obj["Data"].CreateReader());
            // Casting a missing token to string yields null, so the plain string fields need no
            // presence check.
            var template = (string)obj["Template"];
            var subreports = obj["Subreports"] == null
                ? null
                : serializer.Deserialize<Tuple<List<string>, Dictionary<int, Dictionary<string, int>>>>(obj["Subreports"].CreateReader());
            var evaluationMessage = (string)obj["EvaluationMessage"];
            var signature = (string)obj["Signature"];
            var parameters = obj["Parameters"] == null
                ? null
                : serializer.Deserialize<Dictionary<string, List<KeyValuePair<string, object>>>>(obj["Parameters"].CreateReader());

            return new ReportSnapshot(data, template, subreports, evaluationMessage, signature, parameters);
        }

        /// <summary>
        /// Only reading is handled here; writing falls back to default serialization.
        /// </summary>
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }
}
