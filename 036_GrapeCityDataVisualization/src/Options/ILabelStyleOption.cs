/*
 * A text style that also carries padding around the label.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ILabelStyleOption
        : ITextStyleOption, IOption
    {
        IPaddingOption padding { get; set; }
    }
}
