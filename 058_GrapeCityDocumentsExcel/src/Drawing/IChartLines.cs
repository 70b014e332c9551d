/*
 * Drop, high-low, series or leader lines, with their format and a Delete method.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IChartLines
    {
        IChartFormat Format { get; }
        void Delete();
    }
}
