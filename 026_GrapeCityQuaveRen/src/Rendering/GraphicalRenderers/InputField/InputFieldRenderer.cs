/*
 * Draws report input fields: the frame and background, then the content string for text fields and
 * a tick mark for checked check box fields. Render draws the frame first and draws content only
 * when the context asks for it, choosing RenderText or RenderCheck by the interfaces the report
 * item implements; an item implementing both gets both. Positions come from the layout area, with
 * style lengths converted to twips. A missing style is traced as an error and that content is
 * skipped.
 */
using System.Diagnostics;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.GraphicalRenderers.InputField
{
    /// <summary>
    /// Renders the frame and the content of input text and check box fields.
    /// </summary>
    public class InputFieldRenderer : IGraphicsRenderer
    {
        /// <summary>
        /// One shared instance; the class has no instance fields, so one object can serve every
        /// area.
        /// </summary>
        public static readonly InputFieldRenderer Instance = new InputFieldRenderer();

        public void Render(GraphicsRenderContext context, ILayoutArea area)
        {
            // Borders are left off for areas whose parent is a CellListArea, but background is
            // still drawn there.
            GrapeCity.QuaveRen.Core.Rendering.Charts.FrameRenderer.RenderFrame(context.Canvas, area, context.DoBackground, !(area.Parent is CellListArea) && context.DoBorders);
            if (!context.DoContent)
                return;
            if (area.ReportItem is IInputTextField)
                this.RenderText(context.Canvas, area);
            if (area.ReportItem is IInputCheckBoxField)
                this.RenderCheck(context.Canvas, area);
        }

        private void RenderText(IDrawingCanvas canvas, ILayoutArea area)
        {
            IInputTextField inputTextField = area.ReportItem as IInputTextField;
            IStyle iStyle = inputTextField.Style;
            if (iStyle == null)
            {
                Trace.TraceError("Invalid style evaluator of the IInputTextField control was found.");
                return;
            }
            // Null or empty content draws nothing; this is checked after the style, so a missing
            // style is always traced.
            if (string.IsNullOrEmpty(inputTextField.ContentValue))
                return;
            Color color = iStyle.Color.ToColor(Color.Black);
            BrushEx brush = canvas.CreateSolidBrush(color);
            // Left padding applies only when the area is the first horizontally, so later
            // horizontal pieces start at area.Left.
            float num = area.IsFirstHorizontally ? iStyle.PaddingLeft.ToTwips() : 0.0f;
            float top = iStyle.PaddingTop.ToTwips();
            // The box shrinks by the style's horizontal and vertical margins and borders, while
            // its origin moves only by the padding.
            RectangleF layoutRectangle = new RectangleF(area.Left + num, area.Top + top, area.Width - iStyle.HorzMarginsAndBorders(), area.Height - iStyle.VertMarginsAndBorders());
            // Alignment is chosen from the field's Value, while ContentValue is the string drawn.
            StringAlignmentEx sa = iStyle.GetHorizontalAlignment(inputTextField.Value);
            StringFormatEx stringFormatEx = StringFormatEx.GetGenericTypographic;
            stringFormatEx.LineSpacing = iStyle.LineSpacing.ToTwips();
            stringFormatEx.CharacterSpacing = iStyle.CharacterSpacing.ToTwips();
            stringFormatEx.WrapMode = Converters.WrapModeFromString(iStyle.WrapMode);
            // Text is always centred vertically in the box, whatever the style's vertical
            // alignment.
            stringFormatEx.LineAlignment = StringLineAlignmentEx.Center;
            stringFormatEx.Alignment = sa;
            FontInfo font = iStyle.GetDrawingFont();
            canvas.DrawString(inputTextField.ContentValue, font, brush, layoutRectangle, stringFormatEx);
        }

        private void RenderCheck(IDrawingCanvas canvas, ILayoutArea area)
        {
            IInputCheckBoxField field = area.ReportItem as IInputCheckBoxField;
            IStyle iStyle = field.Style;
            if (iStyle == null)
            {
                Trace.TraceError("Invalid style evaluator of the IInputCheckBoxField control was found.");
                return;
            }
            // The tick sits in a square whose side is the font size in twips; a 10 pt font gives
            // 200.
            float length = iStyle.FontSize.ToTwips();
            RectangleF bounds = new RectangleF(area.Left, area.Top, area.Width, area.Height);
            // An area narrower or shorter than that square draws nothing.
            if (bounds.Width < length || bounds.Height < length)
                return;
            // Top-left of the square centred in the area: an area at (0, 0) sized 1000 by 600 with
            // side 200 gives (400, 200).
            PointF pointF = new PointF() { X = bounds.Left + bounds.Width / 2f - length / 2f, Y = bounds.Top + bounds.Height / 2f - length / 2f };
            Color color = iStyle.Color.ToColor(Color.Black);
            PenEx pen = canvas.CreatePen(color);
            try
            {
                // Returning inside the try still reaches the finally, so the pen is disposed for
                // unchecked fields too.
                if (!field.Checked)
                    return;
                pen.Width *= 2f;
                // Tick points for side 300: offsets 150, 100 and 60 give pt1 (x+60, y+150), pt2
                // (x+100, y+240), pt3 (x+240, y+60), a short stroke down then a long one up.
                float num1 = length / 2f;
                float num2 = length / 3f;
                float num3 = length / 5f;
                PointF pt1 = new PointF(pointF.X + num3, pointF.Y + length - num1);
                PointF pt2 = new PointF(pointF.X + num2, pointF.Y + length - num3);
                PointF pt3 = new PointF(pointF.X + length - num3, pointF.Y + num3);
                canvas.DrawLine(pen, pt1, pt2);
                canvas.DrawLine(pen, pt2, pt3);
            }
            finally
            {
                if (pen != null)
                    pen.Dispose();
            }
        }
    }
}
