/*
 * A chart wall with its format, thickness and owning chart; IChart exposes three of them.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IWall
    {
        IChart Parent { get; }
        IChartFormat Format { get; }
        int Thickness { get; set; }
    }
}
