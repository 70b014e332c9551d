/*
 * Holds one row's values. A null array is rejected, and the given array is stored as is, not
 * copied.
 */
using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    public sealed class DataRow
    {
        public readonly object[] Values;
        public DataRow(object[] values)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            Values = values;
        }
    }
}
