/*
 * Tooltip content made of a text string and the style to draw it with.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextTooltipContent : ITooltipContent
    {
        IStyle style { get; }

        string text { get; }

    }
}
