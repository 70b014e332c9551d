/*
 * A report item with a shape style and rounding radii.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IShape: IReportItem
    {
        IRoundingRadius RoundingRadius { get; }
        

        ShapeStyle ShapeStyle { get; }
    }
}
