/*
 * Helpers shared by the Excel serialization code: EMU unit constants, a URI builder that returns
 * null on failure, A1-style cell references, random bytes, and string forms of cell values as Open
 * XML expects them.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization
{
	internal static class Utils
	{
		/// <summary>
		/// English Metric Units: 914400 per inch, and 914400 / 72 gives 12700 per point.
		/// </summary>
		public static int EmusPerInch = 914400;
		public static int EmusPerPoint = 12700;
		private static readonly char[] SignificantSpaces = new[] { ' ', '\n', '\r' };

		public static Uri CreateUri(string uriStr)
		{
			Uri uri = null;

			// Backslashes become slashes before escaping. Escaping turns a % into %25, so a%20b c
			// first becomes a%2520b%20c and the regex then gives a%20b%20c. Any failure, including
			// a null input that throws on Replace, returns null.
			try
			{
				// Existing percent-escapes are kept rather than escaped again.
				uriStr = System.Text.RegularExpressions.Regex.Replace(Uri.EscapeUriString(uriStr.Replace('\\', '/')), "%25([0-9A-Fa-f]{2})", "%$1");
				if (Uri.TryCreate(uriStr, UriKind.RelativeOrAbsolute, out uri))
					return uri;
			}
			catch
			{
				// Do nothing
			}

			return uri;
		}

		public static string GetReferenceString(int colIndex1, int rowIndex1, int colIndex2, int rowIndex2)
		{
			return string.Format("{0}:{1}",
				            GetCellReferenceString(colIndex1, rowIndex1),
				            GetCellReferenceString(colIndex2, rowIndex2));
		}

		/// <summary>
		/// Rows are zero-based here: the cell reference is the column letter from
		/// Utilities.GetLetter followed by rowIndex + 1, so rowIndex 0 gives row 1.
		/// </summary>
		public static string GetCellReferenceString(int colIndex, int rowIndex)
		{
			return string.Format("{0}{1}",
				            Utilities.GetLetter(colIndex),
				            (rowIndex + 1).ToString(CultureInfo.InvariantCulture));
		}
        
		public static byte[] GenerateRandomBytes(int length)
		{
			var result = new byte[length];

			using (var rand = new RNGCryptoServiceProvider())
				rand.GetBytes(result);

			return result;
		}

		public static string PrepareValueForOpenXml(object value)
		{
			if (value is bool)
			{
				// Booleans become 1 and 0. Other values are formatted with the invariant culture,
				// so 1.5 is written with a dot whatever the thread culture.
				return ((bool)value) ? "1" : "0";
			}
			else
			{
				return string.Format(CultureInfo.InvariantCulture, "{0}", value);
			}
		}

		public static bool ContainsSignificantSpaces(string str)
		{
			// True only when the first or last character is a space, CR or LF. An empty string
			// gives false, and tabs do not count.
			return (str.Length > 0 && (SignificantSpaces.Contains(str[0]) || SignificantSpaces.Contains(str[str.Length - 1])));
		}
    }
}
