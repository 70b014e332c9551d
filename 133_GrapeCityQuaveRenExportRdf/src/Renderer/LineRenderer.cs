/*
 * Draws a line report item with its default border style, color and width as the pen. The signs of
 * the line's width and height choose which corners of the bounds the segment joins. Non-line items
 * and transparent styles draw nothing.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using Page = GrapeCity.QuaveRen.Document.Section.Page;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
  internal class LineRenderer : ReportItemRenderer
  {
    public override ControlType GetControlType()
    {
      return ControlType.Line;
    }

    public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
    {
      var line = area.ReportItem as ILine;

      if (line == null)
      {
        return;
      }

      var style = area.GetStyle();

      var penStyle = Utils.GetPenStyle(style.DefaultBorderStyle);

      // A None (transparent) border style means nothing is drawn, and the colors on the page are left unchanged.
      if (penStyle == PenStyles.Transparent)
      {
        return;
      }

      Color borderColor = Utils.GetColor(style.DefaultBorderColor);

      // The color goes to the page only when it differs from the context's cached fore color.
      if (context.ForeColor != borderColor)
      {
        context.ForeColor = borderColor;
        page.ForeColor = borderColor;
      }

      page.PenStyle = penStyle;
      page.PenWidth = Utils.GetPenWidth(style.DefaultBorderWidth);
      // A double border style, compared ignoring case, swaps in the page's double-line drawing for
      // every branch below.
      Action<float, float, float, float> drawLine = page.DrawLine;
      if (string.Equals("double", style.DefaultBorderStyle, StringComparison.InvariantCultureIgnoreCase))
      {
        drawLine = page.DrawDoubleLine;
      }
      // Both signs positive run from top-left to bottom-right, while positive width with zero or
      // negative height runs from bottom-left to top-right. The other cases start from the right
      // edge. Example: width 1in and height 0 draw from (X, Bottom) to (Right, Y), which is
      // horizontal when the bounds have zero height.
      if (line.Width.ToInches() > 0)
      {
        if (line.Height.ToInches() > 0)
        {
          drawLine(bounds.X, bounds.Y, bounds.Right, bounds.Bottom);
        }
        else
        {
          drawLine(bounds.X, bounds.Bottom, bounds.Right, bounds.Y);
        }
      }
      else
      {
        if (line.Height.ToInches() > 0)
        {
          drawLine(bounds.Right, bounds.Y, bounds.X, bounds.Bottom);
        }
        else
        {
          drawLine(bounds.Right, bounds.Bottom, bounds.X, bounds.Y);
        }
      }
    }
  }
}
