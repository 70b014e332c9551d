using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Orders two items: negative when a comes first, positive when b does, 0 when equal.
    /// </summary>
    public interface IComparer<T>
    {
        double _compare(T a, T b);
    }
}
