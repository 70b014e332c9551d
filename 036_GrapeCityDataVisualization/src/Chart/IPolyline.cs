/*
 * Exposes a polyline as two read-only lists, one of x and one of y coordinates.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IPolyline
    {
        List<double> _xs { get; }
        List<double> _ys { get; }
    }
}
