/*
 * Shared base for price-change chart adapters that recompute a source series into a derived one.
 * On first read of Data, the subclass's TransformData fills both the value array and a parallel
 * array of source point indexes, and the results are kept for the adapter's lifetime. SeriesData
 * and SourceDataIndexProvider expose these arrays as lazily created nested providers. The adapter
 * also serves as its own label provider, naming each derived point after the source point it came
 * from.
 */
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Core
{
    abstract class PriceChangeChartDataAdapter : IDataPointNameProvider
    {
        protected readonly ISeriesDataProvider _externalSeriesDataProvider;
        protected readonly IDataPointNameProvider _externalLabelProvider;
        public PriceChangeChartDataAdapter(IDataPointNameProvider labelProvider, ISeriesDataProvider seriesDataProvider)
        {
            _externalSeriesDataProvider = seriesDataProvider;
            _externalLabelProvider = labelProvider;
        }

        private ISeriesDataProvider _seriesDataProvider;

        public ISeriesDataProvider SeriesData { 
            get {
                if (_seriesDataProvider == null)
                {
                    _seriesDataProvider = CreateSeriesDataProvider();
                }
                return _seriesDataProvider;
            } 
        }

        private ISeriesDataProvider _seriesDataIndexProvider;

        public ISeriesDataProvider SourceDataIndexProvider
        {
            get
            {
                if (_seriesDataIndexProvider == null)
                {
                    _seriesDataIndexProvider = CreateSeriesDataIndexProvider();
                }
                return _seriesDataIndexProvider;
            }
        }
        public IDataPointNameProvider LabelData { get { return this; } }

        private double[] _data;
        private int[] _indexes;
        /// <summary>
        /// The first read runs TransformData, which assigns both _data and _indexes through its out
        /// parameters.
        /// </summary>
        protected double[] Data {
            get
            {
                if (_data == null)
                {
                    TransformData(out _data, out _indexes);
                }
                return _data;
            }
        }
        protected int[] Indexes
        {
            get
            {
                if (_indexes == null)
                {
                    // Read only for its side effect of running the transform.
                    var data = Data;
                }
                return _indexes;
            }
        }

        /// <summary>
        /// Implementations must assign both arrays; the Kagi, Renko, point-and-figure and
        /// three-line-break adapters append one extra trailing index of 0 on their non-empty path,
        /// so Indexes is then one longer than Data.
        /// </summary>
        protected abstract void TransformData(out double[] data, out int[] indexes);

        protected virtual ISeriesDataProvider CreateSeriesDataProvider()
        {
            return new SeriesDataProvider(this);
        }

        protected virtual ISeriesDataProvider CreateSeriesDataIndexProvider()
        {
            return new SeriesDataIndexProvider(this);
        }

        /// <summary>
        /// Serves the cached derived values, none of them empty or null, with data generation 0.
        /// </summary>
        private class SeriesDataProvider : ISeriesDataProvider
        {
            private readonly PriceChangeChartDataAdapter _owner;
            public SeriesDataProvider(PriceChangeChartDataAdapter owner)
            {
                _owner = owner;
            }
            public int Count
            {
                get { return _owner.Data.Length; }
            }

            public double this[int index]
            {
                get { return _owner.Data[index]; }
            }

            public int DataGeneration
            {
                get { return 0; }
            }

            public bool IsEmpty(int index)
            {
                return false;
            }

            public bool IsNull(int index)
            {
                return false;
            }

            public bool IsDateTime
            {
                get { return false; }
            }
        }

        /// <summary>
        /// Serves each derived point's source index as a double; Count follows Data.Length, so the
        /// trailing extra index cannot be reached through it.
        /// </summary>
        private class SeriesDataIndexProvider : ISeriesDataProvider
        {
            private readonly PriceChangeChartDataAdapter _owner;
            public SeriesDataIndexProvider(PriceChangeChartDataAdapter owner)
            {
                _owner = owner;
            }
            public int Count
            {
                get { return _owner.Data.Length; }
            }

            public double this[int index]
            {
                get { return _owner.Indexes[index]; }
            }

            public int DataGeneration
            {
                get { return 0; }
            }

            public bool IsEmpty(int index)
            {
                return false;
            }

            public bool IsNull(int index)
            {
                return false;
            }

            public bool IsDateTime
            {
                get { return false; }
            }
        }

        /// <summary>
        /// Maps a derived point to its source label, e.g. Kagi indexes 0, 4, 4, 0 make point 1 use
        /// the name of source point 4. An index outside Indexes gets its own number as text, and an
        /// index equal to Data.Length reaches the trailing entry and so gets source point 0's name.
        /// </summary>
        public virtual object GetPointName(int pointIndex)
        {
            if (Indexes == null || pointIndex < 0 || pointIndex >= Indexes.Length)
                return pointIndex.ToString();
            return _externalLabelProvider.GetPointName(Indexes[pointIndex]);
        }
    }
}
