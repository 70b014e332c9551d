// Stand-in for the report server's helper extensions (QuaveRen.Server.CommonExtensions) that the
// REST API calls.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace QuaveRen.Server
{
    public static class CommonExtensions
    {
        public static TResult IfNotNull<T, TResult>(this T value, Func<T, TResult> selector, TResult defaultValue = default(TResult)) where T : class
        {
            return value != null ? selector(value) : defaultValue;
        }

        public static TResult IfNotNull<T, TResult>(this T? value, Func<T, TResult> selector) where T : struct
        {
            return value.HasValue ? selector(value.Value) : default(TResult);
        }

        public static void IfNotNull<T>(this T value, Action<T> action) where T : class
        {
            if (value != null)
                action(value);
        }

        /// <summary>The parts of the text between the separators; a backslash takes the next character as it is.</summary>
        public static IEnumerable<string> SplitEscaped(this string text, char separator)
        {
            var part = new System.Text.StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                    part.Append(text[++i]);
                else if (text[i] == separator)
                {
                    yield return part.ToString();
                    part.Clear();
                }
                else
                    part.Append(text[i]);
            }
            yield return part.ToString();
        }

        public static bool NotIn<T>(this T value, IEnumerable<T> items) => !System.Linq.Enumerable.Contains(items, value);

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static byte[] ToByteArray(this Stream stream)
        {
            var memory = stream as MemoryStream;
            if (memory != null && memory.Position == 0)
                return memory.ToArray();
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        /// <summary>The value of the key, or the default of the value type.</summary>
        public static TValue GetSafe<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            return key != null && dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }

        /// <summary>The setting of the key converted to T (enums by name), or the default when it is missing or doesn't convert.</summary>
        public static T GetSafe<T>(this IDictionary<string, string> settings, string key, T defaultValue)
        {
            string text;
            if (!settings.TryGetValue(key, out text) || text == null)
                return defaultValue;
            try
            {
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                return (T)(type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture));
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
            {
                return defaultValue;
            }
        }

        public static T ToEnum<T>(this string value) where T : struct => (T)Enum.Parse(typeof(T), value, true);

        public static byte[] GetBytes(this string text) => System.Text.Encoding.UTF8.GetBytes(text);

        public static string GetString(this byte[] data) => System.Text.Encoding.UTF8.GetString(data);

        public static string ConvertToJson(this object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
