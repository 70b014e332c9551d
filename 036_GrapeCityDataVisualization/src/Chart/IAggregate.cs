/*
 * Contract that reduces a list of items to one DataValueType, with a binding of that value type
 * supplied alongside them.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
   */
    public interface IAggregate
    {
        DataValueType _aggregate(List<object> items, IBinding<DataValueType> binding);
    }
}
