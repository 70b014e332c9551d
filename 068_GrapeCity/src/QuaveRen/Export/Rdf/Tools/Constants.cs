/*
 * Shared numeric and string constants for the RDF export tools.
 */
namespace GrapeCity.QuaveRen.Export.Rdf.Tools
{
	internal static class Constants
	{
		/// <summary>
		/// Converts inches to twips, for example 0.5 inch times 1440 gives 720 twips.
		/// </summary>
		public const float TWIPSPERINCH = 1440f;
		public const float NORMAL_BORDER_WIDTH = 2f;
		public const float THICK_BORDER_WIDTH = 4f;
		public const float CHECKBOX_SIZE = 0.125f;
		public const float CHECKBOX_SPACING = 0.025f;
		public const string Pagination = "Pagination";
		public const string True = "true";
	}
}
