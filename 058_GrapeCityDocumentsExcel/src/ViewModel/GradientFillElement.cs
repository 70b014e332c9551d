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
}
