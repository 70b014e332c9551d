/*
 * Base for map spatial element templates. The constructor sets the starting data-element output
 * and zero X and Y offsets, and builds a Style whose colors, font size and border come from the
 * nested Defaults class. Clone is left to subclasses. GetExpressions walks the style's
 * expressions, then the action's, then the template's own six, so callers can visit every
 * expression the template holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
  public abstract class MapSpatialElementTemplate : ICloneable
  {
    public Style Style { get; set; }

    public ActionInfo ActionInfo { get; set; }

    [ExpressionBaseType(typeof (bool))]
    public ExpressionInfo Hidden { get; set; }

    [ExpressionBaseType(typeof (double))]
    [DefaultValue(0.0)]
    public ExpressionInfo OffsetX { get; set; }

    [ExpressionBaseType(typeof (double))]
    [DefaultValue(0.0)]
    public ExpressionInfo OffsetY { get; set; }

    [ExpressionBaseType(typeof (string))]
    public ExpressionInfo Label { get; set; }

    [ExpressionBaseType(typeof (string))]
    public ExpressionInfo ToolTip { get; set; }

    public string DataElementName { get; set; }

    [DefaultValue(DataElementOutput.Output)]
    public DataElementOutput DataElementOutput { get; set; }

    [ExpressionBaseType(typeof (string))]
    public ExpressionInfo DataElementLabel { get; set; }

    protected MapSpatialElementTemplate()
    {
      this.DataElementOutput = DataElementOutput.Output;
      // Formatting 0.0 with the invariant culture gives "0", so the text parsed as a Float
      // expression does not depend on the current thread culture; OffsetY below gets the same
      // value.
      OffsetX = ExpressionInfo.Parse((0.0).ToString((IFormatProvider) CultureInfo.InvariantCulture), ExpressionResultType.Float);
      OffsetY = ExpressionInfo.Parse((0.0).ToString((IFormatProvider) CultureInfo.InvariantCulture), ExpressionResultType.Float);
      this.Style = new Style();
      this.Style.BackgroundColor = (ExpressionInfo) Defaults.BackgroundColor;
      this.Style.BackgroundGradientEndColor = (ExpressionInfo) Defaults.BackgroundGradientEndColor;
      this.Style.FontSize = (ExpressionInfo) Defaults.FontSize;
      // Casting the enum to object and calling ToString yields its name, here "Solid", which is
      // then converted to the expression for the default border style.
      this.Style.BorderStyle.Default = (ExpressionInfo) ((object) Defaults.BorderStyle).ToString();
      this.Style.BorderColor.Default = (ExpressionInfo) Defaults.BorderColor;
    }

    public abstract object Clone();

    /// <summary>
    /// Runs as a lazy iterator, so the null checks on Style and ActionInfo happen when the sequence
    /// is enumerated, not when the method is called. Properties that were never set, such as Hidden
    /// or Label, come out as null entries.
    /// </summary>
    internal virtual IEnumerable<ExpressionInfo> GetExpressions()
    {
      if (this.Style != null)
      {
        foreach (ExpressionInfo expressionInfo in ((IExpressionProvider) this.Style).GetExpressions())
        {
          yield return expressionInfo;
        }
      }
      if (this.ActionInfo != null)
      {
        foreach (ExpressionInfo current in this.ActionInfo.GetExpressions())
        {
          yield return current;
        }
      }
      yield return this.Hidden;
      yield return this.OffsetX;
      yield return this.OffsetY;
      yield return this.Label;
      yield return this.ToolTip;
      yield return this.DataElementLabel;
    }

    public static class Defaults
    {
      public static readonly string BackgroundColor = "White";
      public static readonly string BackgroundGradientEndColor = "LightGray";
      public static readonly string BorderColor = "Gray";
      public static readonly BorderDrawingStyle BorderStyle = BorderDrawingStyle.Solid;
      public static readonly string FontSize = "8pt";
      public const DataElementOutput DataElementOutput = DataElementOutput.Output;
      public const double OffsetX = 0.0;
      public const double OffsetY = 0.0;
    }
  }
}
