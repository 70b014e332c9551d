using System.Drawing;

namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Describes how lines and outlines are stroked: colour, width, dashes, caps and joins.
    /// A dash pattern, when set, is given in pen widths and wins over the dash style.
    /// </summary>
    public class Pen
    {
        public Pen(float width)
            : this(Color.Black, width)
        {
        }

        public Pen(Color color, float width = 1f)
        {
            Color = color;
            Width = width;
        }

        public Pen(Pen pen)
        {
            Color = pen.Color;
            Width = pen.Width;
            DashStyle = pen.DashStyle;
            DashPattern = pen.DashPattern == null ? null : (float[])pen.DashPattern.Clone();
            DashOffset = pen.DashOffset;
            LineCap = pen.LineCap;
            LineJoin = pen.LineJoin;
            MiterLimit = pen.MiterLimit;
        }

        public Color Color { get; set; }

        public float Width { get; set; }

        public DashStyle DashStyle { get; set; } = DashStyle.Solid;

        public float[] DashPattern { get; set; }

        public float DashOffset { get; set; }

        public PenLineCap LineCap { get; set; } = PenLineCap.Flat;

        public PenLineJoin LineJoin { get; set; } = PenLineJoin.Miter;

        public float MiterLimit { get; set; } = 10f;

        /// <summary>
        /// A pen paints something when its colour is not fully transparent and its width is not
        /// negative (a zero width draws the thinnest line the device can show).
        /// </summary>
        public bool Visible => Color.A > 0 && Width >= 0f;

        internal static bool AreEquivalent(Pen a, Pen b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a == null || b == null)
                return false;
            if (a.Color != b.Color || a.Width != b.Width || a.DashStyle != b.DashStyle || a.DashOffset != b.DashOffset ||
                a.LineCap != b.LineCap || a.LineJoin != b.LineJoin || a.MiterLimit != b.MiterLimit)
                return false;
            var p1 = a.DashPattern;
            var p2 = b.DashPattern;
            if (p1 == null || p2 == null)
                return p1 == p2;
            if (p1.Length != p2.Length)
                return false;
            for (int i = 0; i < p1.Length; i++)
                if (p1[i] != p2[i])
                    return false;
            return true;
        }

        internal Pen Clone()
        {
            return new Pen(this);
        }
    }
}
