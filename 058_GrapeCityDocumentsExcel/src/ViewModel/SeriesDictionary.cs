/*
 * Maps series names to arrays of nullable doubles, with a separate public Items array that this
 * class itself never reads or writes.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
    class SeriesDictionary
    {
        private readonly Dictionary<string, double?[]> values = new Dictionary<string, double?[]>();
        public object[] Items;

        /// <summary>
        /// Gets or sets the values by name.
        /// </summary>
        /// <param name="index">the value name.</param>
        /// <returns>values stored under the name.</returns>
        public double?[] this[string index]
        {
            get
            {
                double?[] result;
                // A name that was never set returns null instead of throwing, so callers must
                // check for null.
                if (this.values.TryGetValue(index, out result))
                    return result;
                return null;
            }
            set
            {
                // Setting an existing name replaces its array; a null name throws, because
                // Dictionary rejects null keys.
                if (!this.values.ContainsKey(index))
                {
                    this.values.Add(index, value);
                }
                else
                {
                    this.values[index] = value;
                }
            }
        }
    }
}
