using System.Drawing;

namespace FarPoint.Win
{
    /// <summary>One side of a cell border: its colour and width in pixels.</summary>
    public class ComplexBorderSide
    {
        public ComplexBorderSide(Color color, int width)
        {
            Color = color;
            Width = width;
        }

        public Color Color { get; }
        public int Width { get; }
    }

    /// <summary>The four sides of a cell border; a null side draws nothing.</summary>
    public class ComplexBorder
    {
        public ComplexBorder(ComplexBorderSide left, ComplexBorderSide top, ComplexBorderSide right, ComplexBorderSide bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public ComplexBorderSide Left { get; }
        public ComplexBorderSide Top { get; }
        public ComplexBorderSide Right { get; }
        public ComplexBorderSide Bottom { get; }

        /// <summary>Draws the sides inside the rectangle.</summary>
        public void Paint(Graphics g, Rectangle r)
        {
            void Side(ComplexBorderSide side, int x1, int y1, int x2, int y2)
            {
                if (side == null || side.Width <= 0)
                    return;
                using (var pen = new Pen(side.Color, side.Width))
                    g.DrawLine(pen, x1, y1, x2, y2);
            }
            Side(Left, r.Left, r.Top, r.Left, r.Bottom - 1);
            Side(Top, r.Left, r.Top, r.Right - 1, r.Top);
            Side(Right, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
            Side(Bottom, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
        }
    }

    /// <summary>Scroll bar buttons: the usual two, or a third that pages.</summary>
    public enum HorizontalScrollMode { Normal, ThreeButton }

    public enum VerticalScrollMode { Normal, ThreeButton }
}
