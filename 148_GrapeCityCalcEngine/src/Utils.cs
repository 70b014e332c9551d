namespace GrapeCity.CalcEngine
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class Utils
    {
        /// <exclude/>
        [MethodImplAttribute(MethodImplOptions.AggressiveInlining)]
        public static void Swap<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }

        /// <summary>
        /// Copies keep the source comparer so lookups behave the same as in the original.
        /// </summary>
        internal static Dictionary<TKey, TValue> Clone<TKey, TValue>(this Dictionary<TKey, TValue> original)
        {
            Dictionary<TKey, TValue> ret = new Dictionary<TKey, TValue>(original.Count, original.Comparer);
            foreach (KeyValuePair<TKey, TValue> entry in original)
            {
                ret.Add(entry.Key, entry.Value);
            }
            return ret;
        }

        /// <summary>
        /// A null prefix matches everything; a prefix of three or more characters also matches
        /// anywhere inside the text, ignoring case.
        /// </summary>
        internal static bool MatchIntelliSense(string text, string prefix)
        {
            if (prefix is null || text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                return true;

            return prefix.Length >= 3 && text.IndexOf(prefix, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
