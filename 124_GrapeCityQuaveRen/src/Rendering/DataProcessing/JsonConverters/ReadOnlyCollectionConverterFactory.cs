/*
 * Supplies a ReadOnlyCollectionConverter for generic types whose definition is the DataEngine
 * IReadOnlyList<> interface, closed over the same type arguments.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Collections;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.JsonConverters
{
    internal class ReadOnlyCollectionConverterFactory : JsonConverterFactory
    {
        public override bool CanConvert(Type typeToConvert)
        {
            if (!typeToConvert.IsGenericType)
                return false;

            // Comparing generic definitions means an implementing class does not match, only the
            // interface itself.
            return typeof(IReadOnlyList<>).IsAssignableFrom(typeToConvert.GetGenericTypeDefinition());
        }

        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        {
            var genericArguments = typeToConvert.GetGenericArguments();
            return
                (JsonConverter)Activator.CreateInstance(
                    typeof(ReadOnlyCollectionConverter<>).MakeGenericType(genericArguments));
        }
    }
}
