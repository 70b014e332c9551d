/*
 * Exposes a series format and series data, with parameterless Reset and Refresh.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal interface ISeriesContainer
    {
        IChartFormat SeriesFormat { get; }
        ISeries SeriesData { get; }

        void Reset();
        void Refresh();
    }
}
