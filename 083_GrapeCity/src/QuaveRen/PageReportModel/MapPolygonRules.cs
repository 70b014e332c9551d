/*
 * Holds the single optional color rule applied to map polygons.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
  public sealed class MapPolygonRules
  {
    public MapPolygonRules ()
    {
    }

    public MapColorRule MapColorRule { get; set; }
  }
}
