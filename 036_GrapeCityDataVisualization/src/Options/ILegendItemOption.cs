/*
 * One legend entry with its text and the text style for it.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ILegendItemOption : IOption
    {
        string text { get; set; }
        ITextStyleOption textStyle { get; set; }
    }
}
