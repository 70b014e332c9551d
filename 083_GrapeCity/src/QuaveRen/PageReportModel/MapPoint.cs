/*
 * Describes a map point with a flag expression that chooses a custom template, plus the marker
 * template used for it.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
  public sealed class MapPoint : MapSpatialElement
  {
    public const string DefaultUseCustomPointTemplate = "False";

    public MapPoint ()
    {
      UseCustomPointTemplate = DefaultUseCustomPointTemplate;
    }

    [ExpressionBaseType (typeof (bool))]
    [DefaultValue (typeof (ExpressionInfo), DefaultUseCustomPointTemplate)]
    public ExpressionInfo UseCustomPointTemplate { get; set; }

    public MapMarkerTemplate MapPointTemplate { get; set; }

    /// <summary>
    /// Hides the base method rather than overriding it, so a call through a MapSpatialElement
    /// reference runs the base version. This one yields the flag, then the template's expressions
    /// when a template is set.
    /// </summary>
    new internal IEnumerable<ExpressionInfo> GetExpressions ()
    {
      var expressions = new[] { this.UseCustomPointTemplate }.AsEnumerable ();
      if (this.MapPointTemplate != null)
        expressions = expressions.Concat (this.MapPointTemplate.GetExpressions ());
      return expressions;
    }
  }
}
