/*
 * Prefixes that choose which resolver reads a source path.
 */
namespace GrapeCity.QuaveRen.Web.Internal
{
	internal static class UriPrefixes
	{
		public const string File = "file:";

		public const string Resource = "res:";

		public const string Link = "link:";
	}
}
