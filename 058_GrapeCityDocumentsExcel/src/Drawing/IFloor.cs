/*
 * The chart's floor, with its format, settable thickness and owning chart.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IFloor
    {
        IChartFormat Format { get; }
        IChart Parent { get; }
        int Thickness { get; set; }
    }
}
