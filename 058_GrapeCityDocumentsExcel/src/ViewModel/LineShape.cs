/*
 * Represents a straight line with start and end points, a weight, a stroke colour, an optional
 * dash list, a thickness and an optional anchor rectangle. The shorter constructors chain to the
 * full one with a weight of 1, a thickness of 0 and no dash or anchor. Clone gives the copy its
 * own dash list, Offset moves both ends and the anchor, and Scale also scales the weight by the
 * factor across the line.
 */
using System;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class LineShape : DrawingElement
    {
        public DoublePoint Start;
        public DoublePoint End;
        public double Weight;
        public Color2 Stroke;
        public DoubleList Dash;
        public double Thickness;
        public DoubleRect? Anchor;

        /// <summary>
        /// Used by Clone, which sets the fields itself.
        /// </summary>
        private LineShape() : base(false)
        {
        }

        public LineShape(double x1, double y1, double x2, double y2, Color2 stroke)
            : this(new DoublePoint(x1, y1), new DoublePoint(x2, y2), 1d, stroke, null, 0d, null)
        {
        }

        public LineShape(DoublePoint start, DoublePoint end)
            : this(start, end, 1d, Color2.Black, null, 0d, null)
        {
        }

        public LineShape(DoublePoint start, DoublePoint end, double weight, Color2 stroke, DoubleList dash, double thickness, DoubleRect? anchor = null)
            : base(false)
        {
            Start = start;
            End = end;
            Weight = weight;
            Stroke = stroke;
            Dash = dash;
            Thickness = thickness;
            Anchor = anchor;
        }

        public override DrawingElement Clone()
        {
            var clone = new LineShape();
            clone.Start = Start;
            clone.End = End;
            clone.Weight = Weight;
            clone.Stroke = Stroke;
            clone.Thickness = Thickness;
            if (Dash != null)
            {
                // A null Dash stays null on the clone.
                clone.Dash = new DoubleList(Dash);
            }
            clone.Anchor = Anchor;
            return clone;
        }

        protected override void Offset(double x, double y)
        {
            Start.Translate(x, y);
            End.Translate(x, y);
            if (Anchor.HasValue)
            {
                var siz = Anchor.Value;
                siz.Offset(x, y);
                Anchor = siz;
            }
        }

        protected override void Scale(double scaleX, double scaleY)
        {
            Start.Scale(scaleX, scaleY);
            End.Scale(scaleX, scaleY);
            // The test runs on the already scaled end points. Ends whose X values differ by under
            // 0.01 form a vertical line, so its weight follows scaleX; any other line, diagonal
            // ones included, follows scaleY. A line from (10,0) to (10,50) with weight 1 and
            // scaleX 2 gets weight 2. Thickness is not changed by Scale.
            if (Math.Abs(Start.X - End.X) < 0.01)
            {
                Weight *= scaleX;
            }
            else
            {
                Weight *= scaleY;
            }
            if (Anchor.HasValue)
            {
                var siz = Anchor.Value;
                siz.Scale(scaleX, scaleY);
                Anchor = siz;
            }
        }
    }
}
