/*
 * Defines the value providers that BindingUtil builds from member expressions, each an
 * IIndexedList with a Count and an indexer. ConstantDataProvider and RangeDataProvider compute
 * their values themselves. PointValueProvider subclasses read from the PointData bound by
 * SetPointData, so they answer only after BuildPointData attaches the current point.
 * SeriesProvider subclasses read the Data of another series. SeriesBuffer declares an abstract
 * buffer contract.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    using System.Data.Common;

    using System;

    internal abstract class SeriesBuffer
    {
        protected SeriesBuffer() : base()
        {
        }

        public abstract void Finish();

        public abstract void Release();

        public abstract int GetCount();

        public abstract void Resize(int size);

        public abstract void GetValue(int index, object[] arguments, out object result);

        public abstract void SetMember(int index, string name);
    }

    /// <summary>
    /// Count is 1 but the indexer ignores the index, so every point gets the same value however
    /// many points the longest provider sets.
    /// </summary>
    internal sealed class ConstantDataProvider : IIndexedList
    {
        // Fields
        private object constantValue;


        private ConstantDataProvider()
        {
        }

        public ConstantDataProvider(object value)
        {
            constantValue = value;
        }

        // Properties
        public int Count
        {
            get
            {
                return 1;
            }
        }

        public object this[int index]
        {
            get
            {
                return constantValue;
            }
        }
    }

    internal sealed class RangeDataProvider : IIndexedList
    {
        // Fields
        private double start;
        private double end;
        private double step;


        private RangeDataProvider()
        {
        }

        public RangeDataProvider(double start, double end, double step)
        {
            // A zero step is rejected because Count divides by it.
            if (step == 0d)
            {
                throw new ArgumentException(ResourceStrings.dwz(28731), ResourceStrings.dwz(28881));
            }
            this.start = start;
            this.end = end;
            this.step = step;
        }

        // Properties
        public int Count
        {
            get
            {
                // The division truncates toward zero. For example, start 0, end 10, step 3 gives 1
                // + 3 = 4 values: 0, 3, 6, 9. A negative step counts down: 10 to 0 by -5 gives 3
                // values.
                return (1 + (int)((end - start) / step));
            }
        }

        public object this[int index]
        {
            get
            {
                // Values are computed from the index, e.g. index 2 with start 1 and step 0.5 gives
                // 2.0.
                return (start + (step * index));
            }
        }
    }

    /// <summary>
    /// pointData is null until SetPointData is called. BuildPointData binds each new point before
    /// reading from the provider.
    /// </summary>
    internal abstract class PointValueProvider : IIndexedList
    {
        // Fields
        internal PointData pointData;


        // Methods
        internal virtual void SetPointData(PointData data)
        {
            pointData = data;
        }

        // Properties
        public virtual int Count
        {
            get
            {
                return 1;
            }
        }

        public abstract object this[int index] {get;}
    }

    internal sealed class XValueProvider : PointValueProvider
    {
        public override int Count
        {
            get
            {
                // Reports 0 while no point is bound, so the provider adds nothing to the maximum
                // that BuildPointData takes before binding.
                if (pointData != null)
                {
                    return base.Count;
                }
                return 0;
            }
            
        }

        public override object this[int index]
        {
            get
            {
                return pointData.XValue;
            }
        }
    }

    internal sealed class YValueProvider : PointValueProvider
    {
        // Fields
        private int valueIndex;


        private YValueProvider()
        {
        }

        public YValueProvider(int index)
        {
            valueIndex = index;
        }

        // Properties
        public override object this[int index]
        {
            get
            {
                // Reads one Y slot of the bound point. In BuildPointData, first-pass slots are
                // already filled when this runs.
                return pointData.YValues[valueIndex];
            }
        }
    }

    /// <summary>
    /// Wraps another Series. ApplyGraphLevel uses ChartSeries to bind that series one level deeper.
    /// </summary>
    internal abstract class SeriesProvider : IIndexedList
    {
        // Fields
        private Series series;


        public SeriesProvider(Series series)
        {
            this.series = series;
        }

        // Properties
        public Series ChartSeries
        {
            get
            {
                return series;
            }
        }

        public abstract int Count {get;}

        public abstract object this[int index] {get;}
    }

    internal sealed class SeriesXValueProvider : SeriesProvider
    {
        // Methods
        public SeriesXValueProvider(Series series) : base(series)
        {
        }

        // Properties
        public override int Count
        {
            get
            {
                // Count follows the referenced series' Data length, so that series can set the
                // point count of the series reading it.
                return ChartSeries.Data.Length;
            }
        }

        public override object this[int index]
        {
            get
            {
                return ChartSeries.Data[index].XValue;
            }
        }
    }

    internal sealed class SeriesYValueProvider : SeriesProvider
    {
        // Fields
        private int valueIndex;


        public SeriesYValueProvider(Series series, int index) : base(series)
        {
            valueIndex = index;
        }

        // Properties
        public override int Count
        {
            get
            {
                return ChartSeries.Data.Length;
            }
        }

        public override object this[int index]
        {
            get
            {
                // valueIndex selects the same Y slot from every point of the referenced series.
                return ChartSeries.Data[index].YValues[valueIndex];
            }
        }
    }
}
