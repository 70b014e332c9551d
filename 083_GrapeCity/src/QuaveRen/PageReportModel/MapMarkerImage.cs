/*
 * Describes the image a map marker draws: its source, value and MIME type, a transparent color and
 * how it is resized. The constructor sets Source, ResizeMode and TransparentColor from defaults.
 * Clone produces an instance that shares all five expression objects, and GetExpressions lists
 * them in declaration order.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.PageReportModel
{
  public sealed class MapMarkerImage : ICloneable
  {
    public MapMarkerImage ()
    {
      Source = ImageSource.Embedded.ToString ();
      ResizeMode = ResizeModes.AutoFit.ToString ();
      TransparentColor = Defaults.TransparentColor;
    }

    [ExpressionBaseType (typeof (ImageSource))]
    [DefaultValue (Defaults.Source)]
    public ExpressionInfo Source { get; set; }

    public ExpressionInfo Value { get; set; }

    public ExpressionInfo MIMEType { get; set; }

    [ExpressionBaseType (typeof (Color))]
    [DefaultValue (Defaults.TransparentColor)]
    public ExpressionInfo TransparentColor { get; set; }

    [ExpressionBaseType (typeof (ImageResizeMode))]
    [DefaultValue (Defaults.ResizeMode)]
    public ExpressionInfo ResizeMode { get; set; }

    public object Clone ()
    {
      var other = this;
      var mapMarkerImage = new MapMarkerImage ();
      // Every property, including any left null, overwrites the constructor defaults, so the copy
      // matches the source rather than falling back to defaults.
      mapMarkerImage.Source = other.Source;
      mapMarkerImage.Value = other.Value;
      mapMarkerImage.MIMEType = other.MIMEType;
      mapMarkerImage.TransparentColor = other.TransparentColor;
      mapMarkerImage.ResizeMode = other.ResizeMode;
      return mapMarkerImage;
    }

    internal IEnumerable<ExpressionInfo> GetExpressions ()
    {
      yield return this.Source;
      // Value and MIMEType have no default, so on an image where they were never set, these
      // positions yield null.
      yield return this.Value;
      yield return this.MIMEType;
      yield return this.TransparentColor;
      yield return this.ResizeMode;
    }

    public static class Defaults
    {
      public const ImageSource Source = ImageSource.Embedded;
      public const ResizeModes ResizeMode = ResizeModes.AutoFit;
      public const string TransparentColor = "White";
    }

    public enum ImageResizeMode
    {
      AutoFit,
      None
    }
  }
}
