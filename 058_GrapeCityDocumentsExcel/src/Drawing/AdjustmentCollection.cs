using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Represents a collection of AutoShape adjustment values
    /// </summary>
    internal class AdjustmentCollection : IAdjustments, IEnumerable
    {
        /// <summary>
        /// Adjustment values, kept in the same order as the shape's adjustment handles; the indexer
        /// and Count both read this list.
        /// </summary>
        private List<double> values;//save the adjusted points
        private List<string> names;//save the adjust string pref

        /// <summary>
        /// Gets or sets  the  specific adjustment value.
        /// </summary>
        /// <param name="Index">This Index value is used to locate  the specific adjustment value.</param>
        /// <returns>double</returns>
        public double this[int Index]
        {
            get
            {
                // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
                return Values[Index];
            }
            set
            {
                Values[Index] = value;
            }
        }

        /// <summary>
        /// Gets the count of adjustment that correspond to the adjustment handles available for a shape.
        /// </summary>
        public int Count => Values.Count;

        /// <summary>
        /// Gets or sets a  list of points .
        /// </summary>
        /// <value>
        /// A List object containing  double type values
        /// </value>
        public List<double> Values { get => values; set => values = value; }

        public List<string> Names { get => names; set => names = value; }

        /// <summary>
        /// Enumerates the backing values list directly, so a null list throws here.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // Only the values are enumerated; names are never yielded.
            return values.GetEnumerator();
        }
    }
}
