/*
 * An annotation whose placement can be updated with a new transform matrix.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRotatableAnnotation: IAnnotation, IQueryInterface
    {
        void _updateMatrix(IMatrix matrix);
    }
}
