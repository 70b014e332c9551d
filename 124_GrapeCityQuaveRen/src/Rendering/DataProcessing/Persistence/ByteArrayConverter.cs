using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
#if DEBUG
    public
#endif
    sealed class ByteArrayConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var jo = JObject.Load(reader);
            return Convert.FromBase64String((string)jo["$value"]);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var converters = serializer.Converters.Where(x => !(x is ByteArrayConverter)).ToArray();
            var jo = new JObject();
            jo.AddFirst(new JProperty("$type", value.GetType().FullName));
            jo.Add(new JProperty("$value", Convert.ToBase64String((byte[])value)));
            jo.WriteTo(writer, converters);
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(byte[]);
        }
    }
}
