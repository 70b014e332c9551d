/*
 * Lets System.Text.Json read and write a type through a JsonCoder: reading parses the current
 * value into a JSON document and decodes it with the coder, and writing encodes the value with the
 * coder and writes the result.
 */
using GrapeCity.QuaveRen.Rdl.Json.Coders;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Rdl.Json.Converters
{
    internal class CodedItemConverter<T> : JsonConverter<T>
    {
        private readonly JsonCoder<T> _coder;
        public CodedItemConverter(JsonCoder<T> coder)
        {
            _coder = coder;
        }

        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // ParseValue consumes the whole current value, so the reader ends after it as Read
            // requires; the parsed document is disposed once decoding returns.
            using (var document = JsonDocument.ParseValue(ref reader))
            {
                return document.RootElement.Read(_coder);
            }
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            var native = _coder.Encode(value);
            native.Write(writer);
        }
    }
}
