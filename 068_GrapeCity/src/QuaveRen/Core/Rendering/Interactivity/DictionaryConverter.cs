/*
 * Converts dictionaries whose keys are not strings to and from JSON objects by way of an
 * intermediate Dictionary<string, TValue>. Write turns each key into its ToString text. Read
 * deserializes the string-keyed form, rebuilds each key with the key type's public static
 * Parse(string), and adds the pair to a new instance of the requested type. Key types without such
 * a Parse method are rejected on read.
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
    internal sealed class DictionaryConverter<T0, T1> : JsonConverter<IDictionary<T0, T1>>
    {
        public override IDictionary<T0, T1> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // The factory excludes string keys, so deserializing this string-keyed type with the
            // same options reaches the default converter and does not come back here.
            Type makeGenericType = typeof(Dictionary<,>).MakeGenericType(new Type[]
            {
                typeof(string),
                typeToConvert.GenericTypeArguments[1]
            });
            object obj = JsonSerializer.Deserialize(ref reader, makeGenericType, options);
            // typeToConvert must implement IDictionary<T0,T1> and have a public
            // parameterless constructor, otherwise the cast or the creation fails.
            IDictionary<T0, T1> dictionary = (IDictionary<T0, T1>)Activator.CreateInstance(typeToConvert, BindingFlags.Instance | BindingFlags.Public, null, null, CultureInfo.CurrentCulture);
            IEnumerator enumerator = (IEnumerator)makeGenericType.GetMethod("GetEnumerator").Invoke(obj, null);
            // For int keys, the JSON name "42" becomes int.Parse("42"), which is 42.
            MethodInfo method = typeof(T0).GetMethod("Parse", BindingFlags.Static | BindingFlags.Public, null, new Type[]
            {
                typeof(string)
            }, null);
            if (method == null)
            {
                throw new NotSupportedException(string.Format("{0} as TKey in IDictionary<TKey, TValue> is not supported.", typeof(T0)));
            }
            else
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<string, T1> keyValuePair = (KeyValuePair<string, T1>)enumerator.Current;
                    T0 key = (T0)((object)method.Invoke(null, new string[]
                    {
                        keyValuePair.Key
                    }));
                    // If two names parse to the same key, such as "1" and "01" for int, Add on a
                    // Dictionary throws.
                    dictionary.Add(key, keyValuePair.Value);
                }
                return dictionary;
            }
        }

        public override void Write(Utf8JsonWriter writer, IDictionary<T0, T1> value, JsonSerializerOptions options)
        {
            Dictionary<string, T1> dictionary = new Dictionary<string, T1>(value.Count);
            foreach (KeyValuePair<T0, T1> keyValuePair in value)
            {
                Dictionary<string, T1> dictionary2 = dictionary;
                string key = keyValuePair.Key != null ? keyValuePair.Key.ToString() : null;
                KeyValuePair<T0, T1> keyValuePair2 = keyValuePair;
                // Indexer assignment means keys with equal ToString text collapse into one entry,
                // and the last one wins.
                dictionary2[key] = keyValuePair2.Value;
            }
            JsonSerializer.Serialize(writer, dictionary, options);
            dictionary.Clear();
        }
    }
}
