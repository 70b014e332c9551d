/*
 * Shared constants: twips per inch, normal and thick border widths, checkbox size and spacing, and
 * two string values.
 */
namespace GrapeCity.QuaveRen.Export.Rdf.Tools
{
    internal static class Constants
    {
        public const float TWIPSPERINCH = 1440;
        public const float NORMAL_BORDER_WIDTH = 2;
        public const float THICK_BORDER_WIDTH = 4;
        public const float CHECKBOX_SIZE = 0.125f;
        public const float CHECKBOX_SPACING = 0.025f;
        public const string Pagination = "Pagination";
        public const string True = "true";
    }
}
