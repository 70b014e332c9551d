/*
 * The chart's plot area, with its format and owning chart.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IPlotArea
    {
        IChart Parent { get; }
        IChartFormat Format { get; }
    }
}
