/*
 * Routes the library's generic IReadOnlyList<> types to ReadOnlyListConverter, closed over the
 * matched type's generic arguments.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Collections;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal class ReadOnlyListConverterFactory : JsonConverterFactory
    {
        public override bool CanConvert(Type typeToConvert)
        {
            if (!typeToConvert.IsGenericType)
            {
                return false;
            }

            // Only the open generic definition is tested against IReadOnlyList<>; the element type
            // plays no part in the check.
            return typeof(GrapeCity.Enterprise.Data.DataEngine.Collections.IReadOnlyList<>).IsAssignableFrom(typeToConvert.GetGenericTypeDefinition());
        }

        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        {
            var elementTypes = typeToConvert.GetGenericArguments();
            // Passes all generic arguments, so the matched type must have exactly one.
            return (JsonConverter) Activator.CreateInstance(typeof(ReadOnlyListConverter<>).MakeGenericType(elementTypes));
        }
    }
}
