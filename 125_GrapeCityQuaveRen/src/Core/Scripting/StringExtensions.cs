/*
 * Counts CRLF pairs only, so "a\r\nb\nc" gives 1.
 */
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Core.Scripting
{
	internal static class StringExtensions
	{
		public static int LinesNumber(this string source)
		{
			var regex = new Regex("\r\n");
			return regex.Matches(source).Count;
		}
	}
}
