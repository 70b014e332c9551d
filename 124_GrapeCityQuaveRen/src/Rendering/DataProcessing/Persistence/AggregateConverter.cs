using System;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
#if DEBUG
    public
#endif
    sealed class AggregateConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var agg = value as Aggregate;
            if (agg is null)
            {
                writer.WriteNull();
                return;
            }
            var state = agg.GetState();
            switch (state.Length)
            {
                case 0:
                    writer.WriteNull();
                    return;
                case 1:
                    serializer.Serialize(writer, state[0].ToObject());
                    return;
            }
            writer.WriteStartArray();
            foreach (var item in state)
            {
                writer.WriteValue(item.ToObject());
            }
            writer.WriteEndArray();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(Aggregate).IsAssignableFrom(objectType);
        }
    }
}
