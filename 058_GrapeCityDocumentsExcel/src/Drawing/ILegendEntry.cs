/*
 * One legend entry, with its own font, format, owning legend and Delete.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface ILegendEntry
    {
        IFontFormat Font { get; }
        IChartFormat Format { get; }
        ILegend Parent { get; }
        void Delete();
    }
}
