/*
 * Queryable vertex set given as separate x and y coordinate lists.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IVertexes: IQueryInterface
    {
        List<double> _xs();
        List<double> _ys();
    }
}
