/*
 * Handles only members declared as object, passing both directions to ObjectJsonHelper so that
 * decimal and float values keep their type through a round trip.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal class ObjectConverter : JsonConverter<object>
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(object);
        }

        public override object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return ObjectJsonHelper.ReadObject(ref reader, options);
        }

        public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
        {
            ObjectJsonHelper.WriteObject(writer, value, options);
        }
    }
}
