/*
 * Renders an interactive check box form field. The base class first pushes the item's background
 * color, font and text color to the page. This class then sets wrap mode, alignment and a solid
 * pen of width 2, and passes the field's name, flags, border, checked state, font size and check
 * style to the page's check box field drawing.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
  internal class InputFieldCheckBoxRenderer : InputFieldRenderer
  {
    public override ControlType GetControlType() => ControlType.InputCheckBoxField;

    public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
    {
      base.RenderContents(context, area, page, bounds);

      var field = area.ReportItem as IInputCheckBoxField;

      var style = field.Style;

      // The style's wrap mode name is parsed case-insensitively into the page enum; a name with no
      // matching member makes Enum.Parse throw.
      page.WrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), style.WrapMode, true);
      page.TextAlignment = Utils.GetTextAlign(style.TextAlign, string.Empty);
      page.VerticalTextAlignment = VerticalTextAlignment.Top;

      var borderColor = Utils.GetColor(style.DefaultBorderColor);
      var borderStyle = GetBorderStyle(style.DefaultBorderStyle);

      page.PenStyle = PenStyles.Solid;
      page.PenWidth = 2;

      // The check style is converted by name, ignoring case, so the report model and page enums
      // must share member names.
      var checkStyle = (InputCheckStyle)Enum.Parse(typeof(InputCheckStyle), field.CheckStyle.ToString(), true);

      page.DrawCheckBoxInputField(bounds, field.FieldName, field.ReadOnly, field.Required, borderStyle, style.DefaultBorderWidth.ToPoints(), borderColor, field.Checked, page.Font.Size, checkStyle);
    }
  }
}
