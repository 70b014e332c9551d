/*
 * Paints slicer item buttons as rounded rectangles, taking brushes and pens from the workbook's
 * style cache instead of drawing the base class's bevelled lines. It then draws the button text
 * centred both ways and ends it with an ellipsis when it does not fit.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.FormControls.Renderers
{
    class SlicerButtonRenderer : ButtonRenderer
    {
        internal static readonly SlicerButtonRenderer Default;

        static SlicerButtonRenderer()
        {
            Default = new SlicerButtonRenderer();
        }


        private protected SlicerButtonRenderer()
        { }



        internal override void PaintButton(Workbook workbook, IDrawingContext context, Button button, Rectangle rect)
        {
            Styles styles = workbook._styles;
            double roundRadius = button.RoundRadius;
            // A negative RoundRadius falls back to a radius of 1.5.
            if (roundRadius < 0)
                roundRadius = 1.5;
            Brush brush;
            // This tests for exact equality, so only the combined Hot and Pressed state gets the
            // solid fill; Hot or Pressed alone still gets the gradient.
            if (button.State == (ControlState.Hot | ControlState.Pressed))
            {
                var fill = new Fill(Color.FromArgb(0xFFF8E162));
                brush = styles.GetBrush(ref fill);
            }
            else
            {
                var fill = TableStyleCollection.CreateSlicerItemGradientBrush(); 
                brush = styles.GetBrush(ref fill);
            }

            var border = button.Border;
            // An empty border is replaced with a thin single-colour outline, so the item still
            // gets an edge.
            if (border.IsEmpty())
                border = new Border(
                    new BorderLine(BorderLineStyle.Thin, Color.FromArgb(0xFF8F8F8F)));
            var line = border.All;
            // A set All style means one uniform line, drawn together with the rounded fill in a
            // single call. Otherwise the shape is filled without an outline, and the border goes
            // to DrawingRenderer.DrawBorder with the same radius.
            if (border.All._style != BorderLineStyle.Unset)
            {
                var pen = styles.GetPen(ref line);
                context.DrawRoundedRectangle(brush, pen, rect, roundRadius, roundRadius);
            }
            else
            {
                context.DrawRoundedRectangle(brush, null, rect, roundRadius, roundRadius);
                DrawingRenderer.DrawBorder(workbook, context, ref rect, ref border, roundRadius);
            }
            context.DrawText(button.Text, rect,
                DrawingTextFormat.VerticalCenter | DrawingTextFormat.Ellipsis | DrawingTextFormat.HorizontalCenter);
        }
        
    }
}
