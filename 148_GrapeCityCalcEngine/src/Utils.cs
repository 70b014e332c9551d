/*
 * Small shared helpers: swapping two variables, comparing stream contents, copying a dictionary,
 * and matching names against typed text for completion lists.
 */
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
        /// Orders two streams by their content from the start, byte by byte (a null stream first,
        /// a shorter stream that is the other's start before it); 0 when they hold the same bytes.
        /// Both positions are put back.
        /// </summary>
        internal static int Compare(System.IO.Stream x, System.IO.Stream y)
        {
            // The same instance, including both being null, compares equal without being read.
            if (ReferenceEquals(x, y))
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;
            // Saves both positions so the finally block can put them back even if reading throws.
            // Setting Position needs seekable streams.
            long positionX = x.Position, positionY = y.Position;
            try
            {
                x.Position = 0;
                y.Position = 0;
                while (true)
                {
                    // ReadByte gives -1 at the end, so a stream that runs out first compares
                    // lower; when both give -1 together, the contents are equal.
                    int a = x.ReadByte(), b = y.ReadByte();
                    if (a != b)
                        return a < b ? -1 : 1;
                    if (a < 0)
                        return 0;
                }
            }
            finally
            {
                x.Position = positionX;
                y.Position = positionY;
            }
        }

        /// <summary>
        /// Copies the entries into a new dictionary with the same comparer and an initial capacity
        /// of Count. Keys and values are assigned as they are, so reference-type values end up
        /// shared between the two dictionaries.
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
        /// A null prefix matches everything, and any text starting with the prefix matches,
        /// ignoring case. Otherwise a match anywhere counts only for prefixes of 3 or more
        /// characters: "DSUM" matches "sum" but not "su".
        /// </summary>
        internal static bool MatchIntelliSense(string text, string prefix)
        {
            if (prefix is null || text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                return true;

            return prefix.Length >= 3 && text.IndexOf(prefix, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
