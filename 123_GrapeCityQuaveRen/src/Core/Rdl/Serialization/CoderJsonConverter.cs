/*
 * Bridges a ValueCoder into System.Text.Json: a value's JSON form is whatever the coder encodes,
 * and reading goes back through JsonVariantExtensions.Read with the same coder.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal class CoderJsonConverter<T> : JsonConverter<T>
    {
        private readonly ValueCoder<T> coder;

        public CoderJsonConverter(ValueCoder<T> coder)
        {
            this.coder = coder;
        }

        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // ParseValue consumes one complete JSON value from the reader, and the using block
            // disposes the document once the root element has been read.
            using (JsonDocument doc = JsonDocument.ParseValue(ref reader))
            {
                return JsonVariantExtensions.Read(doc.RootElement, coder);
            }
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            JsonVariantExtensions.Write(coder.Encode(value), writer);
        }
    }
}
