/*
 * Keeps one reusable StringBuilder per thread for short strings. Acquire hands out the cached
 * builder when it is free and large enough, and otherwise creates a new one; Release and
 * ReleaseToString put a builder back.
 */
using System;
using System.Text;

#nullable disable

namespace GrapeCity.Documents.Excel;

internal static class StringBuilderCache
{
    private const int MaxLength = 127;

    /// <summary>
    /// ThreadStatic gives each thread its own slot, so threads never share a cached builder.
    /// </summary>
    [ThreadStatic]
    private static StringBuilder cachedStringBuilder;

    public static StringBuilder Acquire(int capacity = 16)
    {
        if (capacity <= MaxLength)
        {
            var sb = cachedStringBuilder;
            if (sb is not null && capacity <= sb.Capacity)
            {
                // Emptying the slot means a second Acquire made before Release gets a new builder.
                cachedStringBuilder = null;
                sb.Clear();
                return sb;
            }
        }

        return new StringBuilder(capacity);
    }

    public static void Release(StringBuilder sb)
    {
        // A builder whose capacity grew past 127 is not cached; for example, Acquire(200) always
        // yields a fresh builder that is then dropped.
        if (sb.Capacity <= MaxLength)
        {
            cachedStringBuilder = sb;
        }
    }

    public static string ReleaseToString(StringBuilder sb)
    {
        string result = sb.ToString();
        Release(sb);
        return result;
    }
}
