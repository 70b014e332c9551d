/*
 * Lets a char report its Unicode category through extension-method syntax, delegating to
 * CharUnicodeInfo.
 */
using System;
using System.Globalization;

namespace GrapeCity.Enterprise.Data.DataEngine.Extensions {
    internal static class CharExtensions
    {
        public static UnicodeCategory GetUnicodeCategory(this Char ch)
        {
            return CharUnicodeInfo.GetUnicodeCategory(ch);
        }
    }
}
