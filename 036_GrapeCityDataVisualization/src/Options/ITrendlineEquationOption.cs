/*
 * Trendline equation label: adds equation text, a style, and an optional left and top to the
 * inherited trendline text flags.
 */
namespace GrapeCity.DataVisualization.Options
{
    public partial interface ITrendlineEquationOption : ITrendlineTextOption, IOption
    {
        string equationText { get; set; }
        IStyleOption style { get; set; }
        double? left { get; set; }
        double? top { get; set; }
    }
}
