using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.JsonConverters
{
    internal sealed class JsonNonStringKeyDictionaryConverterFactory : JsonConverterFactory
    {
        /// <summary>
        /// Determines if the passed in type can be converted.  Method only raises if
        /// the type being checked for conversion is a generic dictionary whose
        /// first type argument is not string.
        /// </summary>
        /// <param name="typeToConvert">Type to check.</param>
        /// <returns>bool.</returns>
        public override bool CanConvert(Type typeToConvert)
        {
            // Non-generic dictionaries are left to the default serializer.
            if (!typeToConvert.IsGenericType)
                return false;

            if (typeToConvert.GenericTypeArguments[0] == typeof(string))
                return false;

            // The check uses the non-generic IDictionary interface, so generic-only dictionary
            // types are not picked up.
            return typeToConvert.GetInterface("IDictionary") != null;
        }

        /// <summary>
        /// Creates an instance of our Dictionary type converter.
        /// </summary>
        /// <param name="typeToConvert">Type to convert.</param>
        /// <param name="options"><see cref="JsonSerializerOptions"/></param>
        /// <returns><see cref="JsonConverter"/></returns>
        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        {
            // The converter is created from the first two type arguments, which assumes the
            // dictionary type takes exactly key and value.
            return (JsonConverter)Activator.CreateInstance(
                typeof(JsonNonStringKeyDictionaryConverter<,>)
                    .MakeGenericType(
                        new Type[] { typeToConvert.GenericTypeArguments[0], typeToConvert.GenericTypeArguments[1] }),
                BindingFlags.Instance | BindingFlags.Public,
                null,
                null,
                null);
        }
    }
}
