/*
 * Tests whether the code point at pos, read through char.ConvertToUtf32 so a surrogate pair counts
 * as one, lies from U+E0100 to U+E01EF.
 */
namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
	internal static class VariationSelectorExtensions
	{
		private const int VariationSelectorFirst = 917760;

		private const int VariationSelectorLast = 917999;

		public static bool IsVariationSelector(this string s, int pos)
		{
			int num = char.ConvertToUtf32(s, pos);
			if (num >= 917760)
			{
				return num <= 917999;
			}
			return false;
		}
	}
}
