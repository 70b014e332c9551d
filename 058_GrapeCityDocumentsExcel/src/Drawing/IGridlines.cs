/*
 * The gridlines of an axis, exposing only their format and owning axis.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IGridlines
    {
        IAxis Parent { get; }
        IChartFormat Format { get; }
    }
}
