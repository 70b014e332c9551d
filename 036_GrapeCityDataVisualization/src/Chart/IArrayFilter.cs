/*
 * Generic filter that maps a list of T to another list of T.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface */
    public interface IArrayFilter<T>
    {
        List<T> _filter(List<T> list);
    }
}
