/*
 * Folds a list of raw items into a single value through a callback, reading each item through an
 * optional binding.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _AggregateUtility
    {
        public static T _reduce<T>(List<object> items, IBinding<DataValueType> binding,
            AggregateReduceCallback<T> callback, T initialValue)
        {
            for (int i = 0; i < items.Count; ++i)
            {
                // Without a binding the raw item is wrapped directly. With one, the binding
                // extracts the value.
                DataValueType value = binding == null ? _DataValueTypeUtil._createDataValueType(items.get(i)) : binding._getValue(items.get(i));
                initialValue = callback(initialValue, value);
            }
            // An empty list returns initialValue unchanged.
            return initialValue;
        }
    }
}
