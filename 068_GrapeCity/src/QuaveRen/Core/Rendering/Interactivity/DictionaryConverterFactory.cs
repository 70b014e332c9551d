/*
 * Picks the non-string-keyed dictionary converter for generic types and builds it closed over the
 * type's first two generic arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal sealed class DictionaryConverterFactory : JsonConverterFactory
    {
        public override bool CanConvert(Type typeToConvert)
        {
            if (typeToConvert.IsGenericType)
            {
                if (typeToConvert.GenericTypeArguments[0] == typeof(string))
                {
                    return false;
                }
                // GetInterface matches by name, so this finds the non-generic
                // System.Collections.IDictionary. A type that implements only IDictionary<,> is
                // not taken.
                return typeToConvert.GetInterface("IDictionary") != null;
            }
            return false;
        }

        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        {
            // Generic arguments 0 and 1 become the key and value types, so Dictionary<int, string>
            // yields DictionaryConverter<int, string>.
            return (JsonConverter)Activator.CreateInstance(typeof(DictionaryConverter<,>).MakeGenericType(new Type[]
            {
                typeToConvert.GenericTypeArguments[0],
                typeToConvert.GenericTypeArguments[1]
            }), BindingFlags.Instance | BindingFlags.Public, null, null, CultureInfo.CurrentCulture);
        }
    }
}
