/*
 * Up or down bars of a chart group, with their format, owning group and a Delete method.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IChartBars
    {
        IChartFormat Format { get; }
        IChartGroup Parent { get; }
        void Delete();
    }
}
