/*
 * Draws a shape report item into an RDF page. It updates the page's background and fore colours
 * only when they differ from those the render context last recorded, and draws any background
 * image. It then sets the pen style and width from the default border and outlines the shape as a
 * rounded rectangle or an ellipse. Double borders use the page's double-line calls; other border
 * styles use the single-line ones.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Image;
using System;
using System.Drawing;

using Page = GrapeCity.QuaveRen.Document.Section.Page;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
   internal sealed class ShapeRenderer : ReportItemRenderer
   {
      /// <summary>
      /// Passed to the rounded-rectangle drawing calls as their precision argument.
      /// </summary>
      private const float Precision = 0.01f;

      public override ControlType GetControlType()
      {
         return ControlType.Shape;
      }

      public override void RenderContents(RdfRenderContext context, ILayoutArea area, GrapeCity.QuaveRen.Document.Section.Page page, RectangleF bounds)
      {
         // Areas whose item is not an IShape draw nothing.
         if (!(area.ReportItem is IShape shape))
            return;

         IStyle style = area.GetStyle();
         Color backgroundColor = style.BackgroundColor.GetColor();
         // The context mirrors the colours last set on the page, so a page property is written
         // only when the colour changes. Both must be updated together, or later renderers will
         // skip a needed change.
         if (context.BackColor != backgroundColor)
         {
            context.BackColor = backgroundColor;
            page.BackColor = backgroundColor;
         }

         Color borderColor = style.DefaultBorderColor.GetColor();
         if (context.ForeColor != borderColor)
         {
            context.ForeColor = borderColor;
            page.ForeColor = borderColor;
         }

         RenderBackgroundImage(area, page, bounds);

         page.PenStyle = style.DefaultBorderStyle.GetPenStyle();
         page.PenWidth = style.DefaultBorderWidth.GetPenWidth();
         switch (shape.ShapeStyle)
         {
            case ShapeStyle.Rectangle:
            case ShapeStyle.RoundRect:
               RenderRoundRectangle(page, bounds, style, shape.RoundingRadius);
               break;
            case ShapeStyle.Ellipse:
               RectangleF eBounds = bounds;

               // The ellipse is inflated by the full border width on each side, so a 0.02 inch
               // border adds 0.04 inch to both width and height.
               float borderWidth = style.DefaultBorderWidth.ToInches();
               float delta = borderWidth;
               eBounds.Inflate(borderWidth, delta);

               if (string.Equals("double", style.DefaultBorderStyle, StringComparison.InvariantCultureIgnoreCase))
                  page.DrawEllipseDoubleLine(eBounds.Left, eBounds.Top, eBounds.Width, eBounds.Height);
               else
                  page.DrawEllipse(eBounds.Left, eBounds.Top, eBounds.Width, eBounds.Height);
               break;
         }
      }

      private static void RenderRoundRectangle(GrapeCity.QuaveRen.Document.Section.Page page, RectangleF bounds, IStyle style, IRoundingRadius radius)
      {
         float borderWidth = style.DefaultBorderWidth.ToInches();
         float delta = borderWidth;
         // Each corner takes its own radius unless it is undefined, in which case the default
         // radius is used. The drawing calls receive twice each radius, so a 0.1 radius is passed
         // as 0.2.
         float defaultRoundXRadius = radius.Default.GetRoundingRadius();
         float topLeftRoundXRadius = radius.TopLeft.IsUndefined ? defaultRoundXRadius : radius.TopLeft.GetRoundingRadius();
         float topRightRoundXRadius = radius.TopRight.IsUndefined ? defaultRoundXRadius : radius.TopRight.GetRoundingRadius();
         float bottomLeftRoundXRadius = radius.BottomLeft.IsUndefined ? defaultRoundXRadius : radius.BottomLeft.GetRoundingRadius();
         float bottomRightRoundXRadius = radius.BottomRight.IsUndefined ? defaultRoundXRadius : radius.BottomRight.GetRoundingRadius();

         //Fill rectangle a little bigger
         RectangleF rect = bounds;
         // Here the inflation is half the border width per side, so a 0.02 inch border grows the
         // rectangle by 0.01 inch on each edge and 0.02 inch overall.
         rect.Inflate(borderWidth / 2, delta / 2);
         if (string.Equals("double", style.DefaultBorderStyle, StringComparison.InvariantCultureIgnoreCase))
            page.DrawRoundRectDoubleLine(rect.Left, rect.Top,
               rect.Width, rect.Height,
               topLeftRoundXRadius * 2, topRightRoundXRadius * 2,
               bottomLeftRoundXRadius * 2, bottomRightRoundXRadius * 2, Precision);
         else
            page.DrawRoundRect(rect.Left, rect.Top,
               rect.Width, rect.Height,
               topLeftRoundXRadius * 2, topRightRoundXRadius * 2,
               bottomLeftRoundXRadius * 2, bottomRightRoundXRadius * 2, Precision);
      }
   }
}
