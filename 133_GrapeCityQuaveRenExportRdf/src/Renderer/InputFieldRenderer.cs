/*
 * Shared base for form-field renderers. RenderContents pushes the item's background color, font
 * and text color onto the page, and subclasses call it before drawing their own field.
 * GetBorderStyle maps border style names to field border styles for them.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
  internal abstract class InputFieldRenderer : ReportItemRenderer
  {
    public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
    {
      var style = area.GetStyle();

      var backColor = Utils.GetColor(style.BackgroundColor);

      // The context holds the last values set on the page, so the page is updated only when a
      // value changes.
      if (context.BackColor != backColor)
      {
        context.BackColor = backColor;
        page.BackColor = backColor;
      }

      // A null context font forces the first assignment even before any comparison.
      if (context.Font == null || !Utils.FontEquals(context.Font, style))
      {
        var font = Utils.GetFont(style);
        context.Font = font;
        page.Font = font.Font;
      }

      // Black is passed as the fallback when converting the style color.
      var foreColor = style.Color.ToColor(Color.Black);

      if (context.ForeColor != foreColor)
      {
        context.ForeColor = foreColor;
        page.ForeColor = foreColor;
      }
    }

    /// <summary>
    /// Names match case-sensitively, and any other value, including null, maps to Single.
    /// </summary>
    protected static InputBorderStyle GetBorderStyle(string borderStyle)
    {
      switch (borderStyle)
      {
        case "Dashed":
          return InputBorderStyle.Dashed;
        case "Inset":
          return InputBorderStyle.Inset;
        case "Solid":
          return InputBorderStyle.Solid;
        default:
          return InputBorderStyle.Single;
      }
    }
  }
}
