/*
 * Adds null-propagating extension helpers and a params-based Append. The IfNotNull overloads skip
 * the selector when the value equals default(T). For value types this means 0 or false counts as
 * null too: 0.IfNotNull(x => x + 1) returns 0, not 1.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal static class NullSafeExtensions
    {
        public static TR IfNotNull<T, TR>(this T value, Func<T, TR> selector)
        {
            if (Equals(value, default(T)))
                return default(TR);
            return selector(value);
        }
        public static void IfNotNull<T>(this T value, Action<T> selector)
        {
            if (Equals(value, default(T)))
                return;
            selector(value);
        }
        /// <summary>
        /// Returns an empty sequence rather than null, so callers can enumerate the result at once.
        /// </summary>
        public static IEnumerable<TR> IfNotNull<T, TR>(this T value, Func<T, IEnumerable<TR>> selector)
        {
            if (Equals(value, default(T)))
                return Enumerable.Empty<TR>();
            return selector(value);
        }

        /// <summary>
        /// Appends the params items lazily through Concat.
        /// </summary>
        public static IEnumerable<T> Append<T>(this IEnumerable<T> first, params T[] second)
        {
            return first.Concat(second);
        }
    }
}
