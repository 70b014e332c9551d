using System;
using System.Collections.Generic;
using System.Reflection;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Combines the hash codes of several values (null values count as 0) for GetHashCode overrides.
    /// </summary>
    internal static class HashHelper
    {
        private static int Add<T>(int hash, T value)
        {
            unchecked
            {
                return hash * 31 + (value == null ? 0 : EqualityComparer<T>.Default.GetHashCode(value));
            }
        }

        public static int Combine<T1>(T1 v1) => Add(17, v1);

        public static int Combine<T1, T2>(T1 v1, T2 v2) => Add(Combine(v1), v2);

        public static int Combine<T1, T2, T3>(T1 v1, T2 v2, T3 v3) => Add(Combine(v1, v2), v3);

        public static int Combine<T1, T2, T3, T4>(T1 v1, T2 v2, T3 v3, T4 v4) => Add(Combine(v1, v2, v3), v4);

        public static int Combine<T1, T2, T3, T4, T5>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5) => Add(Combine(v1, v2, v3, v4), v5);

        public static int Combine<T1, T2, T3, T4, T5, T6>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6) => Add(Combine(v1, v2, v3, v4, v5), v6);

        public static int Combine<T1, T2, T3, T4, T5, T6, T7>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6, T7 v7) => Add(Combine(v1, v2, v3, v4, v5, v6), v7);

        public static int Combine<T1, T2, T3, T4, T5, T6, T7, T8>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6, T7 v7, T8 v8) => Add(Combine(v1, v2, v3, v4, v5, v6, v7), v8);
    }

    /// <summary>
    /// Reads and writes enum values as the text used in the file: for the file-format SDK's enums
    /// the text given by their EnumString attributes (e.g. "clear" for BlackWhiteModeValues.Clear),
    /// for other enums the member name.
    /// </summary>
    internal static class EnumParser<T> where T : struct
    {
        private static readonly Dictionary<string, T> s_byText = new Dictionary<string, T>(StringComparer.Ordinal);
        private static readonly Dictionary<T, string> s_textOf = new Dictionary<T, string>();

        static EnumParser()
        {
            if (!typeof(T).IsEnum)
                return;
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                T value = (T)field.GetValue(null);
                string text = null;
                foreach (object attribute in field.GetCustomAttributes(false))
                {
                    if (attribute.GetType().Name == "EnumStringAttribute")
                    {
                        text = attribute.GetType().GetProperty("Value")?.GetValue(attribute) as string;
                        break;
                    }
                }
                text = text ?? field.Name;
                if (!s_byText.ContainsKey(text))
                    s_byText.Add(text, value);
                if (!s_textOf.ContainsKey(value))
                    s_textOf.Add(value, text);
            }
        }

        /// <summary>
        /// Reads <paramref name="text"/>; false (and the default value) when no member is written so.
        /// </summary>
        public static bool TryParse(string text, out T value)
        {
            if (text != null && s_byText.TryGetValue(text, out value))
                return true;
            if (text != null && typeof(T).IsEnum && Enum.TryParse(text, true, out value) && Enum.IsDefined(typeof(T), value))
                return true;
            value = default(T);
            return false;
        }

        /// <summary>
        /// The text <paramref name="value"/> is written as.
        /// </summary>
        public static string GetText(T value)
        {
            return s_textOf.TryGetValue(value, out string text) ? text : value.ToString();
        }
    }
}
