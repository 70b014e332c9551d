/*
 * Holds the optional color rule that a polygon layer applies to its polygons.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapPolygonRules
    {
        public MapPolygonRules()
        {
        }

        /// <summary>
        /// Null unless set; the polygon layer skips a null rule when gathering expressions.
        /// </summary>
        public MapColorRule MapColorRule { get; set; }
    }
}
