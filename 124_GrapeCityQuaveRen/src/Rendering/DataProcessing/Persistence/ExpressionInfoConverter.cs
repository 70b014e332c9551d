using System;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
#if DEBUG
    public
#endif
    sealed class ExpressionInfoConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader.Value == null ? null : ExpressionInfo.FromString(reader.Value.ToString());
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteValue(value.ToString());
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ExpressionInfo);
        }
    }
}
