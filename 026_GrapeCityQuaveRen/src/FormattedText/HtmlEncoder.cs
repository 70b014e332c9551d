using System.Net;

namespace GrapeCity.QuaveRen.FormattedText
{
	/// <summary>
	/// Encodes text for the formatted text item's HTML (merged field values, the data element value).
	/// </summary>
	internal static class HtmlEncoder
	{
		public static string HtmlEncode(string value) => WebUtility.HtmlEncode(value);
	}
}
