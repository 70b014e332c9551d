using System.Globalization;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	/// <summary>
	/// The data providers' messages, looked up by number. The table of texts is not part of the
	/// sources, so a lookup gives back its number as text.
	/// </summary>
	internal static class ResourceStrings
	{
		public static string GetString(int id) => id.ToString(CultureInfo.InvariantCulture);

		public static string ajjr(int id) => GetString(id);
	}
}
