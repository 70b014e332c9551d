/*
 * Null-guard helpers that run a selector only when the value is not null or default, and otherwise
 * return default or an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
    internal static class FunctionalExtensions
    {
        public static TR IfNotNull<T, TR>(this T value, Func<T, TR> selector) where T : class => value != null ? selector(value) : default;

        /// <summary>
        /// Comparing against default(T) also covers value types, so a zero-valued struct yields an
        /// empty sequence rather than calling the selector.
        /// </summary>
        public static IEnumerable<TR> IfNotNull<T, TR>(this T value, Func<T, IEnumerable<TR>> selector) => !Equals(value, default(T)) ? selector(value) : Enumerable.Empty<TR>();
    }
}
