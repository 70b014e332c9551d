/*
 * Paints a classic push button from one fill and several one-unit lines. The button looks sunken
 * when its state carries the Pressed flag and raised otherwise. Callers use the shared Default
 * instance. The private protected constructor means the only other way to get a renderer is a
 * subclass, as SlicerButtonRenderer is, and a subclass replaces all of the drawing by overriding
 * PaintButton.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.FormControls.Renderers
{
    class ButtonRenderer
    {
        internal static readonly ButtonRenderer Default;

        static ButtonRenderer()
        {
            Default = new ButtonRenderer();
        }


        private protected ButtonRenderer()
        {}

        
        
        /// <summary>
        /// right and bottom are the last pixel inside r, and each +0.5 offset centres a one-unit
        /// line on a pixel row or column. When pressed, the border and a lighter line just inside
        /// it run along the top and left, and window-coloured lines run along the bottom and right.
        /// Otherwise the sides swap and the fill is inset by one unit.
        /// </summary>
        internal virtual void PaintButton(Workbook workbook, IDrawingContext context, Button button, Rectangle r)
        {
            Pen bg = new Pen(Brushes.Window, 1);
            Pen border = new Pen(Brushes.ControlBorder, 1);
            Pen borderInner = new Pen(Brushes.ControlBorderLight, 1);

            var left = r.X;
            var top = r.Y;
            var right = r.Right - 1;
            var bottom = r.Bottom - 1;

            if ((button.State & ControlState.Pressed) != 0)
            {
                context.DrawRectangle(Brushes.Control, null, new Rectangle(left, top, right, bottom));
                // border
                context.DrawLine(border, new Point(left + 0.5, top), new Point(left + 0.5, bottom));
                context.DrawLine(border, new Point(left, top + 0.5), new Point(right, top + 0.5));
                // border inner shadow
                context.DrawLine(borderInner, new Point(left + 1.5, top + 1), new Point(left + 1.5, bottom - 2));
                context.DrawLine(borderInner, new Point(left + 2, top + 1.5), new Point(right - 2, top + 1.5));
                // bg 
                context.DrawLine(bg, new Point(left, bottom + 0.5), new Point(right, bottom + 0.5));
                context.DrawLine(bg, new Point(right + 0.5, top), new Point(right + 0.5, bottom - 1));
            }
            else
            {
                // border and bg
                context.DrawRectangle(Brushes.Control, null, new Rectangle((left + 1), (top + 1), right - 1, bottom - 1));

                context.DrawLine(bg, new Point(left, top + 0.5), new Point(right, top + 0.5));
                context.DrawLine(bg, new Point(left + 0.5, top), new Point(left + 0.5, bottom));
                context.DrawLine(border, new Point(left, bottom + 0.5), new Point(right + 1, bottom + 0.5));
                context.DrawLine(border, new Point(right + 0.5, top), new Point(right + 0.5, bottom + 1));
                context.DrawLine(borderInner,
                    new Point(left + 1, bottom - 0.5),
                    new Point(right, bottom - 0.5));

                context.DrawLine(borderInner,
                    new Point(right - 0.5, top + 1),
                    new Point(right - 0.5, bottom));
            }
        }
    }
}
