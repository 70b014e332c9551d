/*
 * Shared helpers for writing OpenXml content: they turn paths, indices and values into the text
 * forms the format stores, and supply cryptographic random bytes and EMU scale factors.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal static class OpenXmlUtils
    {
        /// <summary>
        /// Returns null when escaping or parsing fails, because exceptions are swallowed.
        /// Backslashes become slashes before escaping, so "a\b c.png" becomes "a/b%20c.png".
        /// </summary>
        public static Uri CreateUri(string uriStr)
        {
            Uri uri = null;
            try
            {
                // Replaces back slashes with forward slashes to avoid
                // platform-specific issues with backslash at Uri constructor.
                uriStr = Uri.EscapeUriString(uriStr.Replace('\\', '/'));
                if (Uri.TryCreate(uriStr, UriKind.RelativeOrAbsolute, out uri))
                {
                    return uri;
                }
            }
            catch
            {
            }
            return uri;
        }

        public static string GetReferenceString(int colIndex1, int rowIndex1, int colIndex2, int rowIndex2)
        {
            return string.Format("{0}:{1}", GetCellReferenceString(colIndex1, rowIndex1), GetCellReferenceString(colIndex2, rowIndex2));
        }

        public static string GetCellReferenceString(int colIndex, int rowIndex)
        {
            // Row indices are zero-based and shifted by one, so rowIndex 4 produces row number "5"
            // after the column letters.
            return string.Format("{0}{1}", CellReferenceHelper.GetLetter(colIndex), (rowIndex + 1).ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Fills the array from RNGCryptoServiceProvider. ExcelEncryption uses it for the salt and
        /// the verifier.
        /// </summary>
        public static byte[] GenerateRandomBytes(int length)
        {
            byte[] randomBytes = new byte[length];
            using (var random = new RNGCryptoServiceProvider())
            {
                random.GetBytes(randomBytes);
            }
            return randomBytes;
        }

        /// <summary>
        /// Booleans become "1" or "0". Anything else is formatted with the invariant culture, so
        /// 1.5 gives "1.5" in every locale, and a null value gives an empty string.
        /// </summary>
        public static string PrepareValueForOpenXml(object value)
        {
            if (value is bool)
            {
                return ((bool) value) ? "1" : "0";
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}", value);
        }

        /// <summary>
        /// Looks only at the first and last characters and counts only space, LF and CR. An empty
        /// string returns false, and a null string throws.
        /// </summary>
        public static bool ContainsSignificantSpaces(string str)
        {
            if (str.Length == 0)
            {
                return false;
            }

            return SignificantSpaces.Contains(str[0]) || SignificantSpaces.Contains(str[str.Length - 1]);
        }

        private static readonly char[] SignificantSpaces = new[] { ' ', '\n', '\r' };
        /// <summary>
        /// 914400 / 12700 = 72, the number of points per inch.
        /// </summary>
        public static int EmusPerInch = 914400;
        public static int EmusPerPoint = 12700;
    }
}
