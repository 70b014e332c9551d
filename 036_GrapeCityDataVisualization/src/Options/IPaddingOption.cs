/*
 * Four-sided padding where each side is an IValueOption, unlike IMarginOption's plain doubles.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IPaddingOption
        : IOption
    {
        IValueOption left { get; set; }
        IValueOption top { get; set; }
        IValueOption right { get; set; }
        IValueOption bottom { get; set; }
    }
}
