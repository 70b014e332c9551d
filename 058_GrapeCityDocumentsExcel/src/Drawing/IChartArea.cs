/*
 * Exposes the chart area's font, its fill, line and 3D format, a rounded-corners flag and the
 * owning chart.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IChartArea
    {
        IChart Parent { get; }
        IFontFormat Font { get; }
        IChartFormat Format { get; }
        bool RoundedCorners { get; set; }
    }
}
