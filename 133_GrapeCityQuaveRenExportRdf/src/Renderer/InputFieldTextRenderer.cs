/*
 * Renders an interactive text form field. After the base class sets colors and font, it lays out
 * the field's content with the page's text layout service at the field width, using the multiline,
 * wrap and alignment settings. The resulting lines, together with the field's flags, border, max
 * length and alignment, go to the page's text field drawing.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
  internal class InputFieldTextRenderer : InputFieldRenderer
  {
    public override ControlType GetControlType() => ControlType.InputTextField;

    public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
    {
      base.RenderContents(context, area, page, bounds);

      var field = area.ReportItem as IInputTextField;

      var style = field.Style;

      page.WrapMode = (WrapMode) Enum.Parse(typeof(WrapMode), style.WrapMode, true);
      page.TextAlignment = Utils.GetTextAlign(style.TextAlign, field.Value);
      page.VerticalTextAlignment = VerticalTextAlignment.Top;
      // The layout reads the alignment and wrap settings just assigned to the page, so those
      // assignments must come first.
      var layout = page.TextLayoutService.Layout(field.ContentValue, page.Font, bounds.Width,
          new TextLayoutParams
          {
            HorizontalAlignment = page.TextAlignment,
            MultiLine = field.Multiline,
            VerticalAlignment = page.VerticalTextAlignment,
            WrapMode = page.WrapMode
          });
      var strings = layout.Strings;

      var borderColor = Utils.GetColor(style.DefaultBorderColor);
      var borderStyle = GetBorderStyle(style.DefaultBorderStyle);
      // The page alignment is converted to InputTextAlign by member name, ignoring case; a name
      // with no matching member makes Enum.Parse throw.
      var textAlign = (InputTextAlign)Enum.Parse(typeof(InputTextAlign), page.TextAlignment.ToString(), true);

      page.DrawTextInputField(bounds, field.FieldName, field.ReadOnly, field.Required, borderStyle, style.DefaultBorderWidth.ToPoints(),
          borderColor, field.MaxLength, field.Multiline, field.Password, field.SpellCheck, textAlign, strings);
    }
  }
}
