/*
 * Describes the outline of a shape or chart part: color, dash, cap, join, compound style, weight,
 * transparency and arrowheads at both ends. Type, Pattern and the gradient style, variant and
 * degree are read-only here. Solid, Patterned and the three gradient methods are the members that
 * take those values as arguments, and unlike IFillFormat there are no picture or texture methods.
 */
using System.Drawing;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface ILineFormat
    {
        IColorFormat PatternColor { get; }
        IColorFormat Color { get; }
        FillType Type { get; }
        /// <summary>
        /// Arrowheads are set per end, with length, style and width for the begin and the same
        /// three for the end.
        /// </summary>
        ArrowheadLength BeginArrowheadLength { get; set; }
        ArrowheadStyle BeginArrowheadStyle { get; set; }
        ArrowheadWidth BeginArrowheadWidth { get; set; }
        LineDashStyle DashStyle { get; set; }
        LineCapStyle CapStyle { get; set; }
        LineJoinStyle JoinStyle { get; set; }
        ArrowheadLength EndArrowheadLength { get; set; }
        ArrowheadStyle EndArrowheadStyle { get; set; }
        ArrowheadWidth EndArrowheadWidth { get; set; }
        bool InsetPen { get; set; }
        PatternType Pattern { get; }
        LineStyle Style { get; set; }
        double Transparency { get; set; }
        bool Visible { get; set; }
        double GradientAngle { get; set; }
        double GradientDegree { get; }
        IGradientStops GradientStops { get; }
        GradientStyle GradientStyle { get; }
        int GradientVariant { get; }
        double Weight { get; set; }
        void OneColorGradient(GradientStyle style, int variant, double degree);
        void TwoColorGradient(GradientStyle style, int variant);
        void PresetGradient(GradientStyle style, int variant, PresetGradientType presetGradientType);
        void Solid();
        void Patterned(PatternType pattern);
    }
}
