/*
 * Defines a map point template's size and label placement, and a marker template that adds a
 * marker on top. Both classes clone by copying every field with MemberwiseClone and then replacing
 * the Style with its own clone; the marker template also clones its marker. GetExpressions builds
 * on the base template's list, so each class's sequence begins with its base's expressions.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
  public class MapPointTemplate : MapSpatialElementTemplate
  {
    public MapPointTemplate ()
    {
      Size = Defaults.Size;
      LabelPlacement = MapPointLabelPlacement.Bottom.ToString ();
      // The base constructor runs before this body, so Style must already exist here for the
      // background color to be set.
      Style.BackgroundColor = Defaults.BackgroundColor;
    }

    [ExpressionBaseType (typeof (Length))]
    [DefaultValue (Defaults.Size)]
    public ExpressionInfo Size { get; set; }

    [ExpressionBaseType (typeof (MapPointLabelPlacement))]
    [DefaultValue (Defaults.LabelPlacement)]
    public ExpressionInfo LabelPlacement { get; set; }

    /// <summary>
    /// All settings, base template ones included, are copied; Size and LabelPlacement share their
    /// expression objects with the source, and the Style is cloned.
    /// </summary>
    public override object Clone ()
    {
      var other = this;
      // MemberwiseClone copies every field, including the base template's, so only the Style has
      // to be replaced to keep the clone from sharing it.
      var mapPointTemplate = (MapPointTemplate)MemberwiseClone ();
      if (Style != null)
        mapPointTemplate.Style = (Style)((System.ICloneable)Style).Clone ();
      mapPointTemplate.Size = other.Size;
      mapPointTemplate.LabelPlacement = other.LabelPlacement;
      return mapPointTemplate;
    }

    internal override IEnumerable<ExpressionInfo> GetExpressions ()
    {
      var expressions = base.GetExpressions ();
      // For a plain point template, the result is the base template's expressions followed by Size
      // and then LabelPlacement.
      return expressions.Concat (new[] { this.Size, this.LabelPlacement });
    }

    public static class Defaults
    {
      public const string Size = "5.25pt";
      public const MapPointLabelPlacement LabelPlacement = MapPointLabelPlacement.Bottom;
      public static readonly string BackgroundColor = "#e0ffffff";
    }

    public enum MapPointLabelPlacement
    {
      Bottom,
      Top,
      Left,
      Right,
      Center
    }
  }

  public sealed class MapMarkerTemplate : MapPointTemplate
  {
    public MapMarkerTemplate ()
    {
    }

    public MapMarker MapMarker { get; set; }

    /// <summary>
    /// The Style and the marker are cloned deeply, but Size, LabelPlacement and the base template's
    /// expressions share their expression objects with the source.
    /// </summary>
    public override object Clone ()
    {
      var other = this;
      var mapMarkerTemplate = (MapMarkerTemplate)MemberwiseClone ();
      if (Style != null)
        mapMarkerTemplate.Style = (Style)((System.ICloneable)Style).Clone ();
      mapMarkerTemplate.Size = other.Size;
      mapMarkerTemplate.LabelPlacement = other.LabelPlacement;
      mapMarkerTemplate.MapMarker = other.MapMarker == null ? null : (MapMarker)other.MapMarker.Clone ();
      return mapMarkerTemplate;
    }

    internal override IEnumerable<ExpressionInfo> GetExpressions ()
    {
      var expressions = base.GetExpressions ();
      // Example: a marker with an image yields the base list, Size, LabelPlacement, the marker
      // style, then Source, Value, MIMEType, TransparentColor and ResizeMode.
      if (this.MapMarker != null)
        expressions = expressions.Concat (this.MapMarker.GetExpressions ());
      return expressions;
    }
  }
}
