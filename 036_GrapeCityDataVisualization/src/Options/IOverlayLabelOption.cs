/*
 * Overlay label settings: text, a non-nullable display flag, a position, and separate text and box
 * styles.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IOverlayLabelOption : IOption
    {
        string text { get; set; }
        bool display { get; set; }
        OverlayLabelPosition position { get; set; }
        ITextStyleOption textStyle { get; set; }
        IStyleOption style { get; set; }
    }
}
