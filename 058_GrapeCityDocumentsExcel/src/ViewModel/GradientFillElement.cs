using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// A rectangle filled with a cell's gradient: its stops (colour, position 0..1), linear at an
    /// angle (degrees, clockwise from left to right) or a path gradient spreading from a focus
    /// (fractions of the rectangle, as the cell fill's left/top). Written from its callers,
    /// FillRenderer and CellRenderer; ViewModelRendererBase draws it.
    /// </summary>
    internal class GradientFillElement : DrawingElement
    {
        public DoubleRect Bounds;
        public List<LayoutOffset> Stops;
        public GradientFillType FillType;
        public double Angle;
        public DoublePoint Focus;

        /// <summary>A translucent fill is blended with what lies below it rather than painted over.</summary>
        public bool MergeTranslucent;

        public GradientFillElement(DoubleRect bounds, List<LayoutOffset> stops, GradientFillType fillType) : base(false)
        {
            Bounds = bounds;
            Stops = stops;
            FillType = fillType;
        }

        public override DrawingElement Clone()
        {
            var clone = (GradientFillElement)MemberwiseClone();
            clone.Stops = new List<LayoutOffset>(Stops);
            return clone;
        }

        protected override void Offset(double dx, double dy)
        {
            Bounds.Offset(dx, dy);
        }

        protected override void Scale(double sx, double sy)
        {
            Bounds.Scale(sx, sy);
        }
    }

    /// <summary>
    /// A rectangle filled with a cell's hatch pattern: the pattern colour over the background
    /// colour. Written from its callers, FillRenderer and CellRenderer (the pattern cases beside
    /// the gradient); ViewModelRendererBase draws it.
    /// </summary>
    internal class PatternShape : DrawingElement
    {
        public DoubleRect Bounds;
        public FillPattern Pattern;
        public Color2 Foreground;
        public Color2 Background;

        /// <summary>A translucent fill is blended with what lies below it rather than painted over.</summary>
        public bool MergeTranslucent;

        public PatternShape(DoubleRect bounds, FillPattern pattern, Color2 foreground, Color2 background) : base(false)
        {
            Bounds = bounds;
            Pattern = pattern;
            Foreground = foreground;
            Background = background;
        }

        public override DrawingElement Clone()
        {
            return (PatternShape)MemberwiseClone();
        }

        protected override void Offset(double dx, double dy)
        {
            Bounds.Offset(dx, dy);
        }

        protected override void Scale(double sx, double sy)
        {
            Bounds.Scale(sx, sy);
        }
    }
}
