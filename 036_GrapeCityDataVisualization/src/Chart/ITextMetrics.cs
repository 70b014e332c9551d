/*
 * Measures the size of a string from font size, family, weight and style strings and an optional
 * writing mode.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextMetrics
    {
        ISize measureString(string s, string fontSize, string fontFamily, string fontWeight, string fontStyle, TextWritingMode? writingMode);
    }
}
