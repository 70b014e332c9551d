/*
 * A chart's legend, with font, format, position, a layout flag, its entries and a Delete method.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface ILegend
    {
        IFontFormat Font { get; }
        IChartFormat Format { get; }
        IChart Parent { get; }
        bool IncludeInLayout { get; set; }
        LegendPosition Position { get; set; }
        ILegendEntries LegendEntries { get; }
        void Delete();
    }
}
