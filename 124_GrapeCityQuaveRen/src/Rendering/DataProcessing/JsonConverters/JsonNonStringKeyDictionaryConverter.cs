using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.JsonConverters
{
    /// <summary>
    /// Based on https://github.com/dotnet/runtime/issues/33029#issuecomment-593536389
    /// Converts Dictionary<TKey, TValue> to and from JSON.
    /// Json requires the dictionary keys be strings, so this helper converter serializes
    /// and deserialize the dictionary to allow for serializing dictionary's with TKey
    /// values other than strings, but TKey is still JSON serializable.
    /// </summary>
    /// <typeparam name="TKey">Key type.  Must be serializable.</typeparam>
    /// <typeparam name="TValue">Value type.  Must be serializable.</typeparam>
    internal sealed class JsonNonStringKeyDictionaryConverter<TKey, TValue> : JsonConverter<IDictionary<TKey, TValue>>
    {
        /// <summary>
        /// Parses the json string as a Dictionary<string, TValue>, then
        /// assigns converts the key parameter from string to TKey,
        /// assigns TValue and then returns a Dictionary<TKey, TValue>.
        /// </summary>
        /// <param name="reader"><see cref="Utf8JsonReader"/></param>
        /// <param name="typeToConvert">Type to convert.</param>
        /// <param name="options"><see cref="JsonSerializerOptions"/></param>
        /// <returns>Dictionary<TKey, TValue></returns>
        public override IDictionary<TKey, TValue> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // The value type comes from typeToConvert, so a concrete Dictionary type is needed
            // here, not an interface.
            var dictionaryType = typeof(Dictionary<,>).MakeGenericType(typeof(string), typeToConvert.GenericTypeArguments[1]);
            var dictionaryValue = JsonSerializer.Deserialize(ref reader, dictionaryType, options);

            // typeToConvert must implement IDictionary<TKey,TValue> and have a public
            // parameterless constructor; an interface type cannot be created.
            var dictionary = (IDictionary<TKey, TValue>)Activator.CreateInstance(typeToConvert);

            var enumerator = (System.Collections.IEnumerator)dictionaryType.GetMethod("GetEnumerator")
                .Invoke(dictionaryValue, null);

            // Keys are rebuilt through a public static Parse(string), so TKey must have one, for
            // example int.Parse("42") gives 42.
            var method = typeof(TKey).GetMethod("Parse", BindingFlags.Static | BindingFlags.Public, null, new[] { typeof(string) }, null);
            if (method == null)
                throw new NotSupportedException($"{typeof(TKey)} as TKey in IDictionary<TKey, TValue> is not supported.");

            while (enumerator.MoveNext())
            {
                var kvp = (KeyValuePair<string, TValue>)enumerator.Current;
                var key = (TKey)method.Invoke(null, new[] { kvp.Key });
                // Add throws when two strings parse to the same key.
                dictionary.Add(key, kvp.Value);
            }

            return dictionary;
        }

        /// <summary>
        /// Writes the specified dictionary to a Dictionary<string, TValue>,
        /// then serializes that dictionary.
        /// </summary>
        /// <param name="writer"><see cref="Utf8JsonWriter"/></param>
        /// <param name="value">Dictionary<TKey, TValue></param>
        /// <param name="options"><see cref="JsonSerializerOptions"/></param>
        public override void Write(Utf8JsonWriter writer, IDictionary<TKey, TValue> value, JsonSerializerOptions options)
        {
            var convDict = new Dictionary<string, TValue>(value.Count);
            foreach (var kvp in value)
            {
                // Keys become text through ToString, which has to round-trip through Parse; a null
                // key turns into a null string key and makes the indexer throw. Keys with the same
                // text overwrite each other.
                convDict[kvp.Key?.ToString()] = kvp.Value;
            }

            JsonSerializer.Serialize(writer, convDict, options);
            convDict.Clear();
        }
    }
}
