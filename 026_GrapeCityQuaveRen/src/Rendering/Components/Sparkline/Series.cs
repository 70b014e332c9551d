/*
 * Holds a sparkline's numeric values together with running statistics that are filled in as each
 * value is added. The internal factory reads the "sparkline:Value" custom property from the
 * members of the first data grouping, and the public factory copies a plain array. Both push every
 * kept value into the list and into SeriesStatistics in the same pass, which is why Count can be
 * answered from the statistics.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components.Sparkline
{
    /// <summary>
    /// Series of values for Sparkline component.
    /// </summary>
    public sealed class Series
    {
        private readonly SeriesStatistics _statistics;

        public const string ValuePropertyName = "sparkline:Value";

        private List<double> _values;

        /// <summary>
        /// Private, so instances come only from the Create factories, which fill _values; the
        /// statistics object exists from construction.
        /// </summary>
        private Series()
        {
            _statistics = new SeriesStatistics();
        }

        internal static Series Create(DataGroupingCollection dataGrouping)
        {
            if (dataGrouping == null)
            {
                throw new System.ArgumentNullException("dataGrouping");
            }
            // Only dataGrouping[0] is read below, so at least one entry is required and any
            // further entries are ignored.
            if (dataGrouping.Count <= 0)
            {
                throw new System.ArgumentException("DataGrouping should contain at least one DataMember.", "dataGrouping");
            }
            var instance = new Series();
            // The capacity is the member count, which is an upper bound because members without a
            // value are skipped.
            instance._values = new List<double>(dataGrouping[0].Count);
            foreach (DataMember dataMember in dataGrouping[0])
            {
                double value;
                // Members that lack the value property are left out of both the list and the
                // statistics, so indexes stay dense. For example, values 3, missing and 7 give a
                // Count of 2, a Min of 3, a Max of 7 and a Sum of 10.
                if (ReadValue(dataMember, out value))
                {
                    instance.Statistics.Accumulate(value);
                    instance._values.Add(value);
                }
            }
            return instance;
        }

        /// <summary>
        /// Creates instance of Series from the given array for previewing purposes.
        /// </summary>
        public static Series Create(double[] dummyValues)
        {
            if (dummyValues == null)
            {
                throw new System.ArgumentNullException("dummyValues");
            }
            var instance = new Series();
            // The array is copied, so later changes to it do not reach the series.
            instance._values = new List<double>(dummyValues);
            for (int i = 0; i < dummyValues.Length; i++)
            {
                instance.Statistics.Accumulate(dummyValues[i]);
            }
            return instance;
        }

        private static bool ReadValue(DataMember dataMember, out double value)
        {
            if (dataMember == null)
            {
                throw new System.ArgumentNullException("dataMember");
            }
            // A missing property means no value at all rather than zero.
            CustomProperty valueProperty = dataMember.CustomProperties[ValuePropertyName];
            if (valueProperty != null)
            {
                value = ConvertNumber.ToDouble(valueProperty.Value);
                return true;
            }
            value = 0;
            return false;
        }

        /// <summary>
        /// Returns value of the series at index.
        /// </summary>
        public double this[int index]
        {
            // Valid indexes run from 0 to Count - 1; any other index makes the list throw
            // ArgumentOutOfRangeException.
            get { return _values[index]; }
        }

        /// <summary>
        /// Number of values in the series.
        /// </summary>
        public int Count
        {
            // Equals the number of stored values, because each Create path accumulates exactly
            // what it adds.
            get { return this.Statistics.Count; }
        }

        /// <summary>
        /// Returns statistics about the Series.
        /// </summary>
        public SeriesStatistics Statistics
        {
            get { return _statistics; }
        }
    }
}
