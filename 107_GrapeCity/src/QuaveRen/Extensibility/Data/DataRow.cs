using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Represents a row in a result set table.
    /// </summary>
    public sealed class DataRow
    {
        /// <summary>
        /// Gets the row data values.
        /// </summary>
        public readonly object[] Values;

        /// <summary>
        /// The array is stored by reference, so changes the caller makes to it later show through
        /// Values.
        /// </summary>
        public DataRow(object[] values)
        {
            // Only null is rejected; an empty array is a valid row with no values.
            if (values == null)
                throw new ArgumentNullException(nameof(values));

            Values = values;
        }
    }
}
