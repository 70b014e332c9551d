/*
 * Renders a rectangle item by delegating to a ShapeRenderer when all four borders resolve to the
 * same style, color and width, and to a ContainerRenderer otherwise. Each empty or undefined side
 * setting is first resolved through the default border setting. That default in turn falls back to
 * Solid, Black or 1pt.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using Page = GrapeCity.QuaveRen.Document.Section.Page;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
  internal sealed class RectangleRenderer : ReportItemRenderer
  {

    public override ControlType GetControlType()
    {
      return ControlType.Shape;
    }

    public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
    {
      if (!(area.ReportItem is IRectangle))
      {
        return;
      }
      var style = area.GetStyle();
      // A fresh delegate renderer is created on each call, and only its RenderContents is invoked.
      ReportItemRenderer renderer;
      if (HasSameBorderSettings(style))
      {
        renderer = new ShapeRenderer();
      }
      else
      {
        renderer = new ContainerRenderer();
      }
      renderer.RenderContents(context, area, page, bounds);
    }

    /// <summary>
    /// All three checks always run; the result is true only when style, color and width each match
    /// on every side.
    /// </summary>
    private static bool HasSameBorderSettings(IStyle style)
    {
      var c1 = HasSameBorderStyle(style);
      var c2 = HasSameBorderColor(style);
      var c3 = HasSameBorderWidth(style);

      return c1 && c2 && c3;
    }

    private static bool HasSameBorderStyle(IStyle style)
    {
      //default == left == right == top == bottom
      var defaultBorderStyle = string.IsNullOrEmpty(style.DefaultBorderStyle) ? "Solid" : style.DefaultBorderStyle;
      // Example: default empty and left "Dashed" with the rest empty; the default becomes Solid,
      // so left differs from top and a ContainerRenderer is used.
      var leftStyle = string.IsNullOrEmpty(style.LeftBorderStyle) ? defaultBorderStyle : style.LeftBorderStyle;
      var topStyle = string.IsNullOrEmpty(style.TopBorderStyle) ? defaultBorderStyle : style.TopBorderStyle;
      var rightStyle = string.IsNullOrEmpty(style.RightBorderStyle) ? defaultBorderStyle : style.RightBorderStyle;
      var bottomStyle = string.IsNullOrEmpty(style.BottomBorderStyle) ? defaultBorderStyle : style.BottomBorderStyle;

      // String == is ordinal and case-sensitive, so "solid" and "Solid" count as different.
      return leftStyle == topStyle && leftStyle == rightStyle && leftStyle == bottomStyle;
    }

    private static bool HasSameBorderColor(IStyle style)
    {
      // Colors are compared as strings, so two spellings of the same color count as different.
      var defaultBorderColor = string.IsNullOrEmpty(style.DefaultBorderColor) ? "Black" : style.DefaultBorderColor;
      var leftColor = string.IsNullOrEmpty(style.LeftBorderColor) ? defaultBorderColor : style.LeftBorderColor;
      var topColor = string.IsNullOrEmpty(style.TopBorderColor) ? defaultBorderColor : style.TopBorderColor;
      var rightColor = string.IsNullOrEmpty(style.RightBorderColor) ? defaultBorderColor : style.RightBorderColor;
      var bottomColor = string.IsNullOrEmpty(style.BottomBorderColor) ? defaultBorderColor : style.BottomBorderColor;

      return leftColor == topColor && leftColor == rightColor && leftColor == bottomColor;
    }

    private static bool HasSameBorderWidth(IStyle style)
    {
      // empty value = default = 1pt
      var defaultBorderWidth = style.DefaultBorderWidth.IsUndefined ? new GrapeCity.QuaveRen.PageReportModel.Length("1pt") : style.DefaultBorderWidth;
      var leftWidth = style.LeftBorderWidth.IsUndefined ? defaultBorderWidth : style.LeftBorderWidth;
      var topWidth = style.TopBorderWidth.IsUndefined ? defaultBorderWidth : style.TopBorderWidth;
      var rightWidth = style.RightBorderWidth.IsUndefined ? defaultBorderWidth : style.RightBorderWidth;
      var bottomWidth = style.BottomBorderWidth.IsUndefined ? defaultBorderWidth : style.BottomBorderWidth;

      return leftWidth == topWidth && leftWidth == rightWidth && leftWidth == bottomWidth;
    }
  }
}
