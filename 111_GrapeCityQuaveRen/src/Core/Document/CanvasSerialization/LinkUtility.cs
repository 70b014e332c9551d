/*
 * Trims surrounding whitespace from a hyperlink and passes null through unchanged.
 */
namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
	internal static class LinkUtility
	{
		public static string ProcessLink(string hyperlink)
		{
			if (hyperlink == null)
			{
				return null;
			}
			return hyperlink.Trim();
		}
	}
}
