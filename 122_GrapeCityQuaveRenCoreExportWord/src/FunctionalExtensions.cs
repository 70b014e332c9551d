/*
 * Helpers for conditional calls. Each IfNotNull runs the selector only when the value differs from
 * default(T); otherwise it returns default, does nothing or returns an empty sequence. Append adds
 * items to the end of a sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Export.Word
{
    internal static class FunctionalExtensions
    {
        public static TR IfNotNull<T, TR>(this T value, Func<T, TR> selector)
        {
            // A value type counts as absent at its default, so 0.IfNotNull(f) returns default
            // without calling f.
            return value?.Equals(default(T)) == false ? selector(value) : default;
        }

        public static void IfNotNull<T>(this T value, Action<T> selector)
        {
            if (value?.Equals(default(T)) != false)
                return;
            selector(value);
        }

        public static IEnumerable<TR> IfNotNull<T, TR>(this T value, Func<T, IEnumerable<TR>> selector)
        {
            return value?.Equals(default(T)) == false ? selector(value) : Enumerable.Empty<TR>();
        }

        public static IEnumerable<T> Append<T>(this IEnumerable<T> first, params T[] second)
        {
            return first.Concat(second);
        }
    }
}
