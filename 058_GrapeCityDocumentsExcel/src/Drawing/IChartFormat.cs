/*
 * Bundles the fill, line and 3D formatting that many chart parts expose as Format.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IChartFormat
    {
        IFillFormat Fill { get; }
        ILineFormat Line { get; }
        IThreeDFormat ThreeD { get; }
    }
}
