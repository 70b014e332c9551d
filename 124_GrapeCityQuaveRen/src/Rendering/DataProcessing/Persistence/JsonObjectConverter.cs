using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
#if DEBUG
    public
#endif
    abstract class JsonObjectConverter<T> : JsonConverter
    {
        public sealed override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public sealed override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            foreach (var prop in ((JsonObjectContract)serializer.ContractResolver.ResolveContract(value.GetType())).Properties)
            {
                if(prop.Ignored)
                    continue;
                if (prop.ShouldSerialize != null && !prop.ShouldSerialize(value))
                    continue;
                writer.WritePropertyName(prop.PropertyName);
                serializer.Serialize(writer, prop.ValueProvider.GetValue(value));
            }

            writer.WriteEndObject();
        }
    }
}
