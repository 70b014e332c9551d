/*
 * Compares dimension values for equality by raw value and key list.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DimensionValueEqualityComparer : IEqualityComparer<IDimensionValue>
    {
        public static readonly _DimensionValueEqualityComparer _dimensionValueEqualityComparer
            = new _DimensionValueEqualityComparer();

        /// <summary>
        /// The same reference, including two nulls, counts as equal, and a single null counts as
        /// unequal. Otherwise both the raw values and the key arrays must match under the data
        /// value comparers.
        /// </summary>
        public bool _equalsWith(IDimensionValue a, IDimensionValue b)
        {
            if (a == b)
            {
                return true;
            }

            if (a == null || b == null)
            {
                return false;
            }

            return _DataValueTypeEqualityComparer._dataValueTypeEqualityComparer._equalsWith(a.rawValue, b.rawValue)
                && _DataValueTypeEqualityComparer._dataValueTypeArrayEqualityComparer._equalsWith(a._keys, b._keys);
        }
    }
}
