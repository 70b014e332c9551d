/*
 * Lets Variant values travel through JSON as their underlying plain value. Reading parses any JSON
 * value via ObjectJsonHelper and wraps it with Variant.FromObject, and writing turns a null
 * Variant into JSON null.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal class VariantConverter : JsonConverter<Variant>
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Variant);
        }
        public override Variant Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return Variant.FromObject(ObjectJsonHelper.ReadObject(ref reader, options));
        }

        public override void Write(Utf8JsonWriter writer, Variant value, JsonSerializerOptions options)
        {
            // Null is written directly, so ToObject is only called on a Variant that holds a
            // value.
            if (value.IsNull)
                writer.WriteNullValue();
            else
                ObjectJsonHelper.WriteObject(writer, value.ToObject(), options);
        }
    }
}
