/*
 * Computes a list of variabilities from a list of nullable values, and reports whether joins are
 * replaced.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IVariabilityCalculator
    {
        List<IVariability> _calculate(List<double?> values);
        bool _replaceJoin();
    }
}
