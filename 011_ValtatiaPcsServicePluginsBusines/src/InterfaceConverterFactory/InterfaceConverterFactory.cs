using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Valtatia.InterfaceConverterFactory
{
    /// <summary>
    /// Lets System.Text.Json read a value declared as TInterface: the JSON is read as the
    /// TImplementation class, and written as the value's own type.
    /// </summary>
    public class InterfaceConverterFactory<TImplementation, TInterface> : JsonConverterFactory
    {
        public override bool CanConvert(Type typeToConvert) => typeToConvert == typeof(TInterface);

        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options) => new InterfaceConverter();

        private class InterfaceConverter : JsonConverter<TInterface>
        {
            public override TInterface Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
                (TInterface)(object)JsonSerializer.Deserialize<TImplementation>(ref reader, options);

            public override void Write(Utf8JsonWriter writer, TInterface value, JsonSerializerOptions options) =>
                JsonSerializer.Serialize(writer, (object)value, value?.GetType() ?? typeof(TImplementation), options);
        }
    }
}
