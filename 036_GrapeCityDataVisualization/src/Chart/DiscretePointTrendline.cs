/*
 * Base for trendlines that compute a polyline from matching x and y lists.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class DiscretePointTrendline : IQueryInterface
    {
        public abstract IPolyline _calc(List<double> xs, List<double> ys);

        public IQueryInterface queryInterface(string name) => null;
    }
}
