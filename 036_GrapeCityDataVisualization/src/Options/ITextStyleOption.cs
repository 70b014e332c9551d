/*
 * Text styling used by many options: color, opacity, font settings, decoration, overflow, writing
 * mode and alignment. Every value-type member is nullable, so any of them can stay unset.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public interface ITextStyleOption : IOption
    {
        string color { get; set; }
        double? opacity { get; set; }
        string fontSize { get; set; }
        string fontFamily { get; set; }
        string fontWeight { get; set; }
        FontStyle? fontStyle { get; set; }
        ITextDecorationOption textDecoration { get; set; }
        TextOverflow? overflow { get; set; }
        TextWritingMode? writingMode { get; set; }
        HAlign? alignment { get; set; }
    }
}
