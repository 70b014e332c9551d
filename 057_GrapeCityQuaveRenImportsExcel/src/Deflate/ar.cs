namespace GrapeCity.QuaveRen.Imports.Excel.Deflate
{
	using System.Globalization;

	/// <summary>
	/// The lookup by which the Excel importer reads its strings by number (its EncodedStrings alias).
	/// The strings stand in an encoded table that stays unread here: each lookup gives back the
	/// number it was given, as text.
	/// </summary>
	internal static class ar
	{
		internal static string hi(int key)
		{
			return key.ToString(CultureInfo.InvariantCulture);
		}
	}
}
