/*
 * Holds two generic font family names, read from ResourceStrings.dwz.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal static class FontFamilyNames
	{
		public static readonly string GenericMonospace = ResourceStrings.dwz(14317);

		public static readonly string GenericSansSerif = ResourceStrings.dwz(14233);
	}
}
