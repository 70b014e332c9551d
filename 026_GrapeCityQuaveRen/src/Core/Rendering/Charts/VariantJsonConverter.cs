/*
 * Maps Variant values to and from JSON. A null reference or a null Variant becomes JSON null, and
 * any other Variant is written as its underlying object. Reading wraps the current token's raw
 * value back into a Variant.
 */
using System;
using Newtonsoft.Json;
using GrapeCity.Enterprise.Data.DataEngine;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class VariantJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            switch (value)
            {
                case null:
                    writer.WriteNull();
                    return;
                default:
                    // CanConvert limits this converter to Variant, so any non-null value reaching
                    // here is one.
                    var variant = (Variant)value;
                    if (variant.IsNull)
                        writer.WriteNull();
                    else
                        writer.WriteValue(variant.ToObject());
                    break;
            }

        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The reader already stands on the token whose raw value becomes the Variant;
            // it is advanced only when no token has been read yet.
            if (reader.TokenType == JsonToken.None)
                JsonExtentions.MustRead(reader);
            // A JSON null token gives a null reader value, which is passed to Variant.FromObject
            // as is.
            return Variant.FromObject(reader.Value);
        }


        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Variant);
        }
    }
}
