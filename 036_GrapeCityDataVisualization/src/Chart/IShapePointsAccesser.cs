/*
 * Gives the list of points that define a shape.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IShapePointsAccesser : IQueryInterface
    {
        List<IPoint> _getPoints();
    }
}
