/*
 * A shape that also holds child items and carries page-break flags.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IRectangle : IShape, IReportItemContainer
    {
        bool PageBreakAtStart { get; }

        bool PageBreakAtEnd { get; }
    }
}
