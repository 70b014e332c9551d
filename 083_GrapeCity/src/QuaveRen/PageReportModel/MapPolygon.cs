/*
 * Describes a map polygon with two flag expressions that choose custom templates, one for the
 * polygon and one for its center point, and the templates they select.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
  public sealed class MapPolygon : MapSpatialElement
  {
    public const string DefaultUseCustomPolygonTemplate = "False";
    public const string DefaultUseCustomCenterPointTemplate = "False";

    public MapPolygon ()
    {
      UseCustomPolygonTemplate = DefaultUseCustomPolygonTemplate;
      UseCustomCenterPointTemplate = DefaultUseCustomCenterPointTemplate;
    }

    [ExpressionBaseType (typeof (bool))]
    [DefaultValue (typeof (ExpressionInfo), DefaultUseCustomPolygonTemplate)]
    public ExpressionInfo UseCustomPolygonTemplate { get; set; }

    public MapPolygonTemplate MapPolygonTemplate { get; set; }

    [ExpressionBaseType (typeof (bool))]
    [DefaultValue (typeof (ExpressionInfo), DefaultUseCustomCenterPointTemplate)]
    public ExpressionInfo UseCustomCenterPointTemplate { get; set; }

    /// <summary>
    /// The center point reuses the marker template type, so it carries a size, a label placement
    /// and an optional marker, like a map point.
    /// </summary>
    public MapMarkerTemplate MapCenterPointTemplate { get; set; }

    /// <summary>
    /// Like the map point's version, this hides the base method. The two flags come first, then the
    /// polygon template's expressions and the center point template's, each only when set.
    /// </summary>
    new internal IEnumerable<ExpressionInfo> GetExpressions ()
    {
      var expressions = new[] { this.UseCustomPolygonTemplate, this.UseCustomCenterPointTemplate }.AsEnumerable ();
      if (this.MapPolygonTemplate != null)
        expressions = expressions.Concat (this.MapPolygonTemplate.GetExpressions ());
      if (MapCenterPointTemplate != null)
        expressions = expressions.Concat (MapCenterPointTemplate.GetExpressions ());
      return expressions;
    }

  }
}
