/*
 * Models a map marker as a style expression plus an optional image. Clone and GetExpressions both
 * go into the image only when it is set.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


namespace GrapeCity.QuaveRen.PageReportModel
{
  public sealed class MapMarker : ICloneable
  {
    public MapMarker ()
    {
      // The enum's name is assigned as the expression, so a new marker starts with the None style.
      this.MapMarkerStyle = MarkerStyle.None.ToString ();
    }

    [ExpressionBaseType (typeof (MarkerStyle))]
    [DefaultValue (DefaultMarkerStyle)]
    public ExpressionInfo MapMarkerStyle { get; set; }

    public MapMarkerImage MapMarkerImage { get; set; }

    public object Clone ()
    {
      var other = this;
      var mapMarker = new MapMarker ();
      mapMarker.MapMarkerStyle = other.MapMarkerStyle;
      // The clone shares the style expression object with the source but gets its own copy of the
      // image, so replacing an image setting on one marker leaves the other unchanged.
      mapMarker.MapMarkerImage = other.MapMarkerImage == null ? null : (MapMarkerImage)other.MapMarkerImage.Clone ();
      return mapMarker;
    }

    internal IEnumerable<ExpressionInfo> GetExpressions ()
    {
      var expressions = new[] { this.MapMarkerStyle }.AsEnumerable ();
      // With an image, the sequence is the style followed by the image's five expressions; without
      // one, it holds just the style.
      if (this.MapMarkerImage != null)
        expressions = expressions.Concat (this.MapMarkerImage.GetExpressions ());
      return expressions;
    }

    public const MarkerStyle DefaultMarkerStyle = MarkerStyle.None;

    public enum MarkerStyle
    {
      None,
      Rectangle,
      Circle,
      Diamond,
      Triangle,
      Trapezoid,
      Star,
      Wedge,
      Pentagon,
      PushPin,
      Image
    }
  }
}
