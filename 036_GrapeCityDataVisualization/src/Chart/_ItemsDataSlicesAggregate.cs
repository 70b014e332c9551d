/*
 * Computes one aggregate of a data field over the items of a slice set and returns null when no
 * field is given. Numeric min or max results on date fields are turned into Date values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemsDataSlicesAggregate
    {
        public DataValueType? _aggregate(IAggregator aggregator, _ItemsDataSlices? dataSlices, IDataField? dataField, Aggregate aggregate, int? limit = null)
        {
            if (dataField == null)
            {
                return null;
            }
            // A null slice set is aggregated over an empty list rather than failing.
            var items = dataSlices != null ? dataSlices._items : new List<object>();
            if (limit != null)
            {
                // The list is cut only when the limit fits: limit 3 over 5 items keeps the first
                // 3, while limit 7 over 5 items leaves all 5.
                if (limit.Value <= items.Count)
                {
                    items = items.slice(0, limit.Value);
                }
            }
            var dataFieldBinding = new _DataFieldBinding(_DataFieldExtension._getDataField(dataField));
            var datum = aggregator._aggregate(aggregate, items, dataFieldBinding);
            // Only max and min on a date field are converted, and only when the result is a number
            // that is not NaN; every other result is returned as it is.
            if (dataField is IDateDataField)
            {
                if (aggregate == Aggregate.max
                    || aggregate == Aggregate.min)
                {
                    if (datum != null)
                    {
                        if (Functions.TypeOf(datum) == "number")
                        {
                            if (!Functions.isNaN(datum))
                            {
                                return new TypeScript.Date((double)datum);
                            }
                        }
                    }
                }
            }
            return datum;
        }

        public static readonly _ItemsDataSlicesAggregate _defaultAggregate = new _ItemsDataSlicesAggregate();
    }
}
