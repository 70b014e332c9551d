/*
 * Zoom button settings: show flags for all buttons and for each kind, alignment, margin, spacing,
 * style and orientation.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public interface IZoomButtonOption : IOption
    {
        bool showButtons { get; set; }
        bool showZoomInButton { get; set; }
        bool showZoomOutButton { get; set; }
        bool showZoomResetButton { get; set; }
        /// <summary>
        /// This is non-nullable, so default(VAlign) is Top, the member numbered 0.
        /// </summary>
        VAlign vAlign { get; set; }
        HAlign hAlign { get; set; }
        IMarginOption margin { get; set; }
        double? space { get; set; }
        IButtonStyleOption style { get; set; }
        Orientation orientation { get; set; }
    }
}
