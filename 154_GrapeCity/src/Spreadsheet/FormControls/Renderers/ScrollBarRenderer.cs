/*
 * Paints one part of a form-control scroll bar. Increase and decrease buttons become a direction
 * arrow; any other part is drawn as the thumb, a bar narrowed across the scroll axis. The brush
 * comes from the pressed and hot state flags.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.FormControls.Renderers
{
    internal class ScrollBarRenderer
    {
        internal static readonly ScrollBarRenderer Default = new ScrollBarRenderer();

        private ScrollBarRenderer() { }

        /// <summary>
        /// Pressed takes precedence over hot when both flags are set.
        /// </summary>
        internal void PaintButton(Factory factory, IDrawingContext context, ScrollBar scrollBar, Rectangle r, ScrollBarButtonType buttonType, ControlState state)
        {
            Brush brush;
            if ((state & ControlState.Pressed) != 0)
            {
                brush = Spreadsheet.Drawing.Brushes.ControlDarkPressed;
            }
            else if ((state & ControlState.Hot) != 0)
            {
                brush = Spreadsheet.Drawing.Brushes.ControlDarkHover;
            }
            else
            {
                brush = Spreadsheet.Drawing.Brushes.ControlDark;
            }

            // Decrease maps to up or left and increase to down or right, by orientation. The arrow
            // is always drawn in the normal state, so only the brush shows press or hover.
            switch (buttonType)
            {
                case ScrollBarButtonType.Increase:
                case ScrollBarButtonType.Decrease:
                    bool v = scrollBar.Orientation == ScrollOrientation.Vertical;
                    bool dec = buttonType == ScrollBarButtonType.Decrease;
                    DrawingRenderer.DrawArrow(factory, context, r, v ? (dec ? Direction.Up : Direction.Down) : (dec ? Direction.Left : Direction.Right), brush,
                    13, 8, ControlState.Normal);
                    break;
                default:
                    // With large change shown, the thumb is rounded when the state's numeric value
                    // is at least 2 and inset 5 per side; otherwise it is square and inset 7.
                    // Without large change it is inset 5 and rounded only when the state is
                    // exactly Pressed.
                    int squeeze;
                    bool rounded;
                    if (scrollBar.ShowLargeChange)
                    {
                        rounded = (int)state >= 2;
                        squeeze = rounded ? 5 : 7;
                    }
                    else
                    {
                        squeeze = 5;
                        rounded = state == ControlState.Pressed;
                    }

                    bool vertical = scrollBar.Orientation == ScrollOrientation.Vertical;
                    // The inset applies only if the thickness across the axis exceeds twice the
                    // squeeze. A 17-wide vertical thumb with squeeze 7 becomes 3 wide. One 14 wide
                    // or less falls to the line branch.
                    double exWidth = vertical ? r.Width : r.Height;
                    if (exWidth > squeeze * 2)
                    {
                        if (vertical)
                            r.Inflate(-squeeze, 0);
                        else
                            r.Inflate(0, -squeeze);

                        if (rounded)
                        {
                            // Rounded corners are drawn with anti-aliasing, then the previous
                            // setting is restored.
                            var aa = context.AntiAlias;
                            context.AntiAlias = true;
                            context.DrawRoundedRectangle(brush, null, r, 2, 2);
                            context.AntiAlias = aa;
                        }
                        else
                        {
                            context.DrawRectangle(brush, null, r);
                        }
                    }
                    else
                    {
                        // Too thin to inset, the thumb becomes one 1-wide line through the
                        // rectangle's centre along the scroll direction.
                        Point startPoint;
                        Point endPoint;
                        if (vertical)
                        {
                            double xCenter = r.X + (r.Width / 2);
                            startPoint = new Point(xCenter, r.Y);
                            endPoint = new Point(xCenter, r.Bottom);
                        }
                        else
                        {
                            double yCenter = r.Y + (r.Height / 2);
                            startPoint = new Point(r.X, yCenter);
                            endPoint = new Point(r.Right, yCenter);
                        }
                        Pen pen = new Pen(brush, 1);
                        context.DrawLine(pen, startPoint, endPoint);
                    }

                    break;
            }
        }
    }
}
