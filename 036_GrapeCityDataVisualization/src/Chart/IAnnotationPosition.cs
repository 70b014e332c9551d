/*
 * Read-only pairing of an AnnotationPosition with a Placement, reachable through IQueryInterface.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
    * @export
  */
    public interface IAnnotationPosition: IQueryInterface
    {
        AnnotationPosition position { get; }

        Placement placement { get; }
    }
}
