using System;
using System.Drawing;

namespace FarPoint.Win
{
    /// <summary>A cell border (cells, rows and columns hold one; ComplexBorder is the one with sides).</summary>
    public interface IBorder
    {
    }

    /// <summary>A border with no lines: the editors read it as no border on any side.</summary>
    public class EmptyBorder : IBorder
    {
    }

    /// <summary>
    /// Line of a border side. The border editors cast their own LineStyle to it, so the values run
    /// in the same order (None 0 ... DoubleLine 13).
    /// </summary>
    public enum ComplexBorderSideStyle
    {
        None, HairLine, Dotted, DashDotDot, DashDot, Dashed, ThinLine, MediumDashDotDot, SlantedDashDot,
        MediumDashDot, MediumDashed, MediumLine, ThickLine, DoubleLine
    }

    /// <summary>One side of a cell border: its colour, line style and width in pixels.</summary>
    public class ComplexBorderSide
    {
        public ComplexBorderSide(Color color, int width)
        {
            Color = color;
            Width = width;
            Style = width <= 0 ? ComplexBorderSideStyle.None : width == 1 ? ComplexBorderSideStyle.ThinLine
                : width == 2 ? ComplexBorderSideStyle.MediumLine : ComplexBorderSideStyle.ThickLine;
        }

        /// <summary>A thin line of the colour.</summary>
        public ComplexBorderSide(Color color) : this(color, 1)
        {
        }

        /// <summary>A black line of the style.</summary>
        public ComplexBorderSide(ComplexBorderSideStyle style) : this(style, Color.Black)
        {
        }

        public ComplexBorderSide(ComplexBorderSideStyle style, Color color)
        {
            Color = color;
            Style = style;
            switch (style)
            {
                case ComplexBorderSideStyle.None: Width = 0; break;
                case ComplexBorderSideStyle.MediumDashDotDot:
                case ComplexBorderSideStyle.SlantedDashDot:
                case ComplexBorderSideStyle.MediumDashDot:
                case ComplexBorderSideStyle.MediumDashed:
                case ComplexBorderSideStyle.MediumLine: Width = 2; break;
                case ComplexBorderSideStyle.ThickLine:
                case ComplexBorderSideStyle.DoubleLine: Width = 3; break;
                default: Width = 1; break;
            }
        }

        public Color Color { get; }
        public int Width { get; }
        public ComplexBorderSideStyle Style { get; }
    }

    /// <summary>The four sides of a cell border and its diagonal; a null side draws nothing.</summary>
    public class ComplexBorder : IBorder
    {
        public ComplexBorder(ComplexBorderSide left, ComplexBorderSide top, ComplexBorderSide right, ComplexBorderSide bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>The same side all round.</summary>
        public ComplexBorder(ComplexBorderSide side) : this(side, side, side, side)
        {
        }

        /// <summary>The sides plus one diagonal line, drawn up (bottom left to top right) and/or down.</summary>
        public ComplexBorder(ComplexBorderSide left, ComplexBorderSide top, ComplexBorderSide right, ComplexBorderSide bottom,
            ComplexBorderSide diagonal, bool diagonalUp, bool diagonalDown) : this(left, top, right, bottom)
        {
            Diagonal = diagonal;
            DiagonalUp = diagonalUp;
            DiagonalDown = diagonalDown;
        }

        public ComplexBorderSide Left { get; }
        public ComplexBorderSide Top { get; }
        public ComplexBorderSide Right { get; }
        public ComplexBorderSide Bottom { get; }
        public ComplexBorderSide Diagonal { get; }
        public bool DiagonalUp { get; }
        public bool DiagonalDown { get; }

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
            if (DiagonalUp)
                Side(Diagonal, r.Left, r.Bottom - 1, r.Right - 1, r.Top);
            if (DiagonalDown)
                Side(Diagonal, r.Left, r.Top, r.Right - 1, r.Bottom - 1);
        }
    }

    /// <summary>A border of one line of one colour all round.</summary>
    public class LineBorder : ComplexBorder, ICloneable
    {
        public LineBorder(Color color) : base(new ComplexBorderSide(color))
        {
            Color = color;
        }

        public Color Color { get; }

        public object Clone() => new LineBorder(Color);
    }

    /// <summary>Scroll bar buttons: the usual two, or a third that pages.</summary>
    public enum HorizontalScrollMode { Normal, ThreeButton }

    public enum VerticalScrollMode { Normal, ThreeButton }
}
