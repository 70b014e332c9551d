/*
 * Settable lists of nullable x and y values, along with point views and an index list.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IXyPoints
    {
        List<double?> xs { get; set; }
        List<double?> ys { get; set; }
        List<ICartesianPointView> points { get; set; }
        List<double> index { get; set; }
    }
}
