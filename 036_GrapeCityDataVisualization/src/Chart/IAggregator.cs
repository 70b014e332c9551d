/*
 * Contract that applies a chosen Aggregate to a list of items and yields one DataValueType, with a
 * binding of that value type passed in.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
   */
    public interface IAggregator
    {
        DataValueType _aggregate(Aggregate aggregate, List<object> items, IBinding<DataValueType> binding);
    }
}
