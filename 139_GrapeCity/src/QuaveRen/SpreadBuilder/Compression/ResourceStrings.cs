using System.Globalization;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	/// <summary>
	/// The spreadsheet writer's strings, looked up by number. The table of texts is not part of
	/// the sources, so a lookup gives back its number as text.
	/// </summary>
	internal static class ResourceStrings
	{
		public static string GetString(int id) => id.ToString(CultureInfo.InvariantCulture);
	}
}
