using System.Globalization;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	/// <summary>
	/// The WinForms chart's texts, looked up by number. The table of texts is not part of the
	/// sources, so a lookup gives back its number as text.
	/// </summary>
	internal static class ResourceLookup
	{
		public static string LookupValue(int id) => id.ToString(CultureInfo.InvariantCulture);
	}
}
