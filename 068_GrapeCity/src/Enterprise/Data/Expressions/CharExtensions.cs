/*
 * Lets a char report its Unicode category directly, using CharUnicodeInfo.GetUnicodeCategory.
 */
using System.Globalization;

namespace GrapeCity.Enterprise.Data.Expressions
{
	internal static class CharExtensions
	{
		public static UnicodeCategory GetUnicodeCategory(this char ch) => CharUnicodeInfo.GetUnicodeCategory(ch);
	}
}
