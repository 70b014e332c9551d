using System.Globalization;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// The chart's texts, looked up by number. The table of texts is not part of the sources, so a
	/// lookup gives back its number as text.
	/// </summary>
	internal static class StringTable
	{
		public static string GetString(int id) => id.ToString(CultureInfo.InvariantCulture);
	}
}
