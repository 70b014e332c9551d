/*
 * Offers static helpers for AutoIo conversions between model text and typed values. Most handle
 * the string flags 0 and 1. Parsers map those flags to bool, int or an enabled state with a
 * fallback default. ToBoolString, ToIntString and ToFlagString write a flag back, returning null
 * when the new value already matches the existing attribute. Other helpers parse and write
 * six-digit hex colours, parse enums case-insensitively with a default, wrap one item in a list,
 * and project sequences into lists while passing null through.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal static class ValueConversions
    {

        public static PercentValue ToNumeric(int? value)
        {
            if (value == null) return null;
            // The int is copied as a double with no scaling, so 50 becomes 50.0.
            return new PercentValue { DoubleValue = (double)value.Value };
        }

        public static byte[] ParseHexColor(string text)
        {
            if (text == null) return null;
            // Exactly six characters are required, so #FF8000 or a three-digit form returns null.
            if (text.Length != 6) return null;

            if (
                byte.TryParse(text.Substring(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var red) &&
                byte.TryParse(text.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var green) &&
                byte.TryParse(text.Substring(4, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var blue))
            {
                // FF8000 yields 255, 128, 0. If any pair is not valid hex, the whole result is
                // null.
                return new[] { red, green, blue };
            }
            else
            {
                return null;
            }
        }

        /// <summary>The text ParseHexColor reads: six hex digits, red, green, blue, no "#".</summary>
        public static string ToHexColor(byte red, byte green, byte blue)
        {
            // Writes uppercase hex digits, so 255, 128, 0 gives FF8000, which ParseHexColor reads
            // back.
            return red.ToString("X2", CultureInfo.InvariantCulture) + green.ToString("X2", CultureInfo.InvariantCulture) + blue.ToString("X2", CultureInfo.InvariantCulture);
        }

        public static List<T> ToList<T>(T item) where T : class
        {
            // Null becomes an empty list, never a list that contains null.
            return item == null ? new List<T>() : new List<T> { item };
        }

        public static T FirstOrDefaultValue<T>(IEnumerable<T> items) where T : class
        {
            return items?.FirstOrDefault() ?? null;
        }

        public static string ToBoolString(bool? value, string attribute)
        {
            // if false and there was no attribute then return null
            if (value == null && (attribute == null || attribute == "0")) return null;
            // A null value with an attribute of 1 writes 0. True against an existing 1 returns
            // null, since nothing changes.
            return ToFlagString(value == true, attribute);
        }

        public static string ToIntString(int? value, string attribute)
        {
            // if false and there was no attribute then return null
            if (value == null && (attribute == null || attribute == "0")) return null;
            // A null value with a nonzero attribute counts as 0, and any nonzero int counts as
            // set, so 5 is written as 1.
            return ToFlagString(value.GetValueOrDefault() != 0, attribute);
        }

        public static string ToFlagString(bool value, string attribute)
        {
            if (value)
            {
                // A null result means the value already matches attribute and need not be written;
                // otherwise the flag text is returned.
                if (attribute == "1") return null;
                return "1";
            }
            else
            {
                if (attribute == "0") return null;
                return "0";
            }
        }

        public static bool IsEnabled(string value, string defaultValue)
        {
            if (value == "1") return true;
            if (value == "0") return false;
            // Any text other than 1 or 0, null included, defers to defaultValue, and only a
            // default of 1 enables.
            return defaultValue == "1";
        }

        public static bool? ParseBool(string value)
        {
            if (value == null) return new bool?();
            // Anything other than 0 is true, so even false or an empty string reads as true.
            return value != "0";
        }

        public static int? ParseInt(string value, string defaultValue)
        {
            if (value == "1") return 1;
            if (value == "0") return 0;
            if (defaultValue == null) return new int?();
            // The default is read by the same 1-or-0 rule with a null default, so the recursion
            // stops after one level. A default such as 2 yields null.
            return ParseInt(defaultValue, null);
        }

        public static TEnum ParseEnum<TEnum>(string text, TEnum defaultValue) where TEnum : struct, Enum
        {
            // Enum.TryParse ignores case and also accepts numeric text. Null or unknown text falls
            // back to defaultValue.
            if (Enum.TryParse(text, true, out TEnum value))
            {
                return value;
            }

            return defaultValue;
        }

        public static TEnum? ParseNullableEnum<TEnum>(string text) where TEnum : struct, Enum
        {
            if (Enum.TryParse(text, true, out TEnum value))
            {
                return value;
            }
            return null;
        }

        public static RefText ToVisibilityName(BoolFlag flag)
        {
            // An unset or missing flag becomes null, which ToBoolString with no attribute turns
            // into null text. A set flag writes 1 or 0.
            var value = flag != null && flag.IsSet ? (bool?)flag.Value : null;
            var text = ToBoolString(value, null);
            return new RefText { Text = text };
        }

        public static List<TResult> SelectList<TResult, TSource>(IEnumerable<TSource> items, Func<TSource, TResult> selector) where TResult : class where TSource : class
        {
            // Unlike ToList, null input gives null instead of an empty list. ToList runs the
            // selector at once, once per item.
            if (items == null) return null;
            return items.Select(item => selector(item)).ToList();
        }

        public static List<TResult> SelectListWith<TResult, TArgument, TSource>(IEnumerable<TSource> items, TArgument argument, Func<TSource, TArgument, TResult> selector) where TResult : class where TSource : class
        {
            if (items == null) return null;
            return items.Select(item => selector(item, argument)).ToList();
        }

        public static bool IsTrueValue(string value)
        {
            // Accepts true in any case, or exactly 1. Values such as yes, 0, or true padded with
            // spaces are false.
            return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(value, "1");
        }

        public static string ToStringOrNull(IntegerValue value)
        {
            if (value == null) return null;

            return value.ToString();
        }
    }
}
