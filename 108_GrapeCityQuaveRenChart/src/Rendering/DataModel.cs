/*
 * Turns a raw value series into a derived series whose points are either a filtered subset of the
 * input or a stepped rebuild of it. On first access, SeriesTransform runs the subclass's
 * ComputeSeries, which fills two arrays: the new values, and for each point the input index it
 * came from, plus one trailing zero when the result is not empty. ValueView and IndexView wrap
 * these arrays as read-only ranges. GetValue turns a derived index into the input's label through
 * the formatter passed at construction. The subclasses differ only in how ComputeSeries builds the
 * arrays, and RenkoSeries also fills a third array of box ends.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    #region Decorator Data Model
    /// <summary>
    /// Results are cached after the first computation and never recomputed. The input range must
    /// therefore be complete before any view, Values, Indices or GetValue is first read.
    /// </summary>
    abstract internal class SeriesTransform : IValueProvider
    {
        protected readonly ISeriesRange data;
        protected readonly IValueProvider formatter;

        private ISeriesRange _X;
        private ISeriesRange _Order;
        private double[] _XData;
        private int[] _OrgIndexData;

        public SeriesTransform(IValueProvider coord, ISeriesRange data)
        {
            this.data = data;
            formatter = coord;
        }

        /// <summary>
        /// The view object is created once and keeps reading Values, so it triggers the computation
        /// only when it is first counted or indexed.
        /// </summary>
        public ISeriesRange ValueView
        {
            get
            {
                if (null == _X)
                {
                    _X = CreateValueView();
                }
                return _X;
            }
        }
        public ISeriesRange IndexView
        {
            get
            {
                if (null == _Order)
                {
                    _Order = GetDefaultOrder();
                }
                return _Order;
            }
        }

        public IValueProvider AsFormatter
        {
            get { return this; }
        }

        virtual protected ISeriesRange CreateValueView()
        {
            return new ValueSource(this);
        }

        virtual protected ISeriesRange GetDefaultOrder()
        {
            return new IndexSource(this);
        }

        /// <summary>
        /// Reading this the first time runs ComputeSeries, which fills both cached arrays at once.
        /// </summary>
        protected double[] Values
        {
            get
            {
                if (null == _XData)
                    ComputeSeries(out _XData, out _OrgIndexData);

                return _XData;
            }
        }

        protected int[] Indices
        {
            get
            {
                // Reading Values here is only for its side effect: it runs ComputeSeries, which
                // fills the index array as well.
                if (null == _OrgIndexData)
                {
                    int l = Values.Length;
                }
                return _OrgIndexData;
            }
        }

        abstract protected void ComputeSeries(out double[] data, out int[] orgIndex);

        public virtual object GetValue(int i)
        {
            // An empty result or an out-of-range index falls back to the index as text. Example:
            // with Indices [0, 3, 7, 0], GetValue(1) asks the formatter for input item 3, and
            // GetValue(9) returns "9".
            if (null == Indices || 0 > i || i >= Indices.Length)
            {
                return i.ToString();
            }
            return formatter.GetValue(Indices[i]);
        }

        /// <summary>
        /// Exposes Values as a range of Values.Length items. It reports no special indices and no
        /// ordering.
        /// </summary>
        private class ValueSource : ISeriesRange
        {
            private readonly SeriesTransform _Owner;
            public ValueSource(SeriesTransform owner) { _Owner = owner; }

            public int Count
            {
                get { return _Owner.Values.Length; }
            }

            [IndexerName("exx")]
            public double this[int index]
            {
                get
                { return _Owner.Values[index]; }
            }

            public int Offset
            {
                get { return 0; }
            }

            public bool ContainsIndex(int index)
            {
                return false;
            }

            public bool IsIndexVisible(int index)
            {
                return false;
            }

            public bool IsOrdered
            {
                get { return false; }
            }
        }

        /// <summary>
        /// Exposes Indices as doubles. Count comes from Values, so the trailing zero in Indices is
        /// never reached through Count.
        /// </summary>
        private class IndexSource : ISeriesRange
        {
            private readonly SeriesTransform _Owner;
            public IndexSource(SeriesTransform owner) { _Owner = owner; }

            public int Count
            {
                get { return _Owner.Values.Length; }
            }

            [IndexerName("eyb")]
            public double this[int index]
            {
                get
                { return _Owner.Indices[index]; }
            }

            public int Offset
            {
                get { return 0; }
            }

            public bool ContainsIndex(int index)
            {
                return false;
            }

            public bool IsIndexVisible(int index)
            {
                return false;
            }

            public bool IsOrdered
            {
                get { return false; }
            }
        }
    }

    /// <summary>
    /// Keeps only the input points that rise above the high threshold or fall below the low
    /// threshold, both taken from two windows of _Size recent pushes.
    /// </summary>
    internal sealed class ZigZagFilter : SeriesTransform
    {
        private readonly int _Size;

        public ZigZagFilter(int size, IValueProvider coord, ISeriesRange data)
            : base(coord, data)
        {
            _Size = size;
        }

        protected override void ComputeSeries(out double[] data, out int[] orgIndex)
        {
            ISeriesRange _Data = this.data;
            // When LastIndex is below 2, both arrays come back empty.
            if (2 > _Data.LastIndex)
            {
                data = new double[0];
                orgIndex = new int[0];
                return;
            }

            ArrayList alData = new ArrayList(_Data.LastIndex);
            ArrayList alOrgIndex = new ArrayList(_Data.LastIndex);

            // The first input point is always kept with index 0. Both windows start filled with
            // it, so Max, Min and Last are defined before any push.
            double last = _Data[0];
            alData.Add(last);
            alOrgIndex.Add(0);
            bool bUp = System.Math.Sign(_Data[1] - last) >= 0;
            SlidingWindow bufUp = new SlidingWindow(_Size, last);
            SlidingWindow bufDown = new SlidingWindow(_Size, last);
            // Points that are neither above max nor below min are dropped. Trace with _Size 2 and
            // input 10, 12, 11, 9: 12 beats bufDown.Last 10 and is kept; 11 is under 12 and over
            // bufUp.Last 10, so it is dropped; 9 is below 10 and is kept.
            for (int i = 1; i < _Data.LastIndex; i++)
            {
                double val = _Data[i];
                // Until a window has taken _Size pushes, only its newest value is the threshold.
                // After that, the extreme of the whole window is used.
                double max = bufDown.IsFull ? bufDown.Max : bufDown.Last;
                double min = bufUp.IsFull ? bufUp.Min : bufUp.Last;
                if (val > max)
                {
                    // up
                    bufUp.Push(bufDown.Last);
                    // bufUp first receives the previous newest high from bufDown, so a rise also
                    // moves the low threshold.
                    bufDown.Push(val);
                    if (!bUp)
                    {
                        bUp = true;
                    }
                    alData.Add(val);
                    alOrgIndex.Add(i);
                }
                else if (val < min)
                {
                    // down
                    bufDown.Push(bufUp.Last);
                    bufUp.Push(val);
                    if (bUp)
                        bUp = false;
                    alData.Add(val);
                    alOrgIndex.Add(i);
                }
            }
            // This is the trailing zero index that every subclass appends, which makes Indices one
            // longer than Values.
            alOrgIndex.Add((int)0);

            data = (double[])alData.ToArray(typeof(double));
            orgIndex = (int[])alOrgIndex.ToArray(typeof(int));
        }

        /// <summary>
        /// This is a mutable struct. It works here because the windows are local variables changed
        /// in place; a copy would share _Buff but keep its own _Count.
        /// </summary>
        private struct SlidingWindow
        {
            private int _Count;
            private double[] _Buff;

            /// <summary>
            /// Create new buffer of the specified size with initial value.
            /// </summary>
            /// <param name="size">Buffer capacity.</param>
            /// <param name="last">Initial value.</param>
            public SlidingWindow(int size, double last)
            {
                _Count = 0;
                _Buff = new double[size];
                for (int i = 0; i < _Buff.Length; i++)
                {
                    _Buff[i] = last;
                }
            }

            /// <summary>
            /// Add an item to the buffer (and remove the oldest one).
            /// </summary>
            /// <param name="val">The value to add.</param>
            public void Push(double val)
            {
                // Shifts every entry one place toward the start, dropping the oldest, then writes
                // val at the end. _Count stops at capacity and only feeds IsFull.
                if (_Count < _Buff.Length)
                {
                    _Count++;
                }
                for (int i = 0; i < _Buff.Length - 1; i++)
                {
                    _Buff[i] = _Buff[i + 1];
                }
                _Buff[_Buff.Length - 1] = val;
            }

            /// <summary>
            /// Maximum value in the buffer.
            /// </summary>
            public double Max
            {
                get
                {
                    // Scans the whole buffer, including slots that still hold the initial value.
                    double max = _Buff[0];
                    for (int i = 1; i < _Buff.Length; i++)
                    {
                        max = Math.Max(max, _Buff[i]);
                    }
                    return max;
                }
            }

            /// <summary>
            /// Minimum value in the buffer.
            /// </summary>
            public double Min
            {
                get
                {
                    double max = _Buff[0];
                    for (int i = 1; i < _Buff.Length; i++)
                    {
                        max = Math.Min(max, _Buff[i]);
                    }
                    return max;
                }
            }

            /// <summary>
            /// The newest added value.
            /// </summary>
            public double Last
            {
                get { return _Buff[_Buff.Length - 1]; }
            }

            /// <summary>
            /// Check if buffer is full.
            /// </summary>
            public bool IsFull
            {
                get { return _Count == _Buff.Length; }
            }
        }
    }

    /// <summary>
    /// Filter which forms a line breaks input series with old Japanese algorithm.
    /// </summary>
    internal sealed class PercentChangeFilter : SeriesTransform
    {
        private readonly SeriesFilterSettings _Options;

        public PercentChangeFilter(SeriesFilterSettings options, IValueProvider coord, ISeriesRange data)
            : base(coord, data)
        {
            _Options = options;
        }

        protected override void ComputeSeries(out double[] data, out int[] orgIndex)
        {
            ISeriesRange y = this.data;
            bool bUp;
            // Output is empty when LastIndex is below 2, or when Trend finds no move of at least
            // breakSize from the first value.
            if (2 > y.LastIndex || !Trend(out bUp))
            {
                data = new double[0];
                orgIndex = new int[0];
                return;
            }

            // In fixed mode this is the break distance. In PERCENT mode it is recomputed at each
            // step from the current level: for example, a level of 200 with Value 5 gives 10.
            double breakSize = _Options.Value;

            ArrayList alLevels = new ArrayList();
            ArrayList alOrgIndex = new ArrayList();

            double prev = y[0];
            alLevels.Add(prev);
            alOrgIndex.Add((int)0);
            double last = prev;
            int lastIndx = 0;
            // Each turn records the level reached so far, tagged with the index of the sample that
            // broke away from it. Trace a rise with last 100 and breakSize 10: 95 and 90 are
            // ignored, while 89 records 100, turns downward and becomes the new last. During a
            // rise, a higher sample simply replaces last.
            for (int i = 1; i < y.LastIndex; i++)
            {
                double cur = y[i];
                if (break_mode.PERCENT == _Options.Mode)
                {
                    breakSize = last * _Options.Value / 100.0;
                }
                if (bUp)
                {
                    // Equality with last - breakSize is caught here first, so only a drop strictly
                    // beyond that distance reverses the trend.
                    if (last - breakSize <= cur && cur <= last)
                        continue;

                    if (cur <= last - breakSize)
                    {
                        alLevels.Add(last);
                        alOrgIndex.Add(i);
                        bUp = false;
                    }
                }
                else
                {
                    // Likewise, a rise of exactly breakSize is skipped here. Any value at or below
                    // last falls through and becomes the new last.
                    if (last < cur && cur <= last + breakSize)
                        continue;

                    if (cur >= last + breakSize)
                    {
                        alLevels.Add(last);
                        alOrgIndex.Add(i);
                        bUp = true;
                    }
                }

                // set new last
                last = cur;
                lastIndx = i;
            }

            // insert the last value to series before return
            if (((double)alLevels[alLevels.Count - 1]) != last)
            {
                // The final level is appended only if it differs from the last recorded one,
                // tagged with the index where it was reached.
                alLevels.Add(last);
                alOrgIndex.Add(lastIndx);
            }
            alOrgIndex.Add((int)0);

            data = (double[])alLevels.ToArray(typeof(double));
            orgIndex = (int[])alOrgIndex.ToArray(typeof(int));
        }

        /// <summary>
        /// Scans from y[0] for the first sample at least breakSize away from y[0] and reports its
        /// direction, testing a drop before a rise. The loop starts at index 0, so with breakSize 0
        /// the first sample itself counts as a downward trend.
        /// </summary>
        private bool Trend(out bool bUp)
        {
            bUp = false;
            bool bTrend = false;
            ISeriesRange y = data;
            if (2 > y.LastIndex)
            {
                return bTrend;
            }
            double prev = y[0];
            // Unlike ComputeSeries, PERCENT mode here uses a single break size taken from y[0].
            double breakSize = _Options.Value;
            if (break_mode.PERCENT == _Options.Mode)
            {
                breakSize = prev * _Options.Value / 100.0;
            }
            for (int i = 0; i < y.LastIndex; i++)
            {
                double val = y[i];
                if (val <= prev - breakSize)
                {
                    bUp = false;
                    bTrend = true;
                }
                else if (prev + breakSize <= val)
                {
                    bUp = true;
                    bTrend = true;
                }

                if (bTrend)
                    break;
            }
            return bTrend;
        }
    }

    /// <summary>
    /// Builds boxes from two inputs, data as y and the order range, stepping by _Size. A turn
    /// happens when the move against the trend reaches _Size * _Reversal, and ComputeSeries also
    /// fills _XData with one box end per level.
    /// </summary>
    internal sealed class RenkoSeries : SeriesTransform
    {
        private readonly float _Size;
        private readonly int _Reversal;
        private readonly ISeriesRange _Order;
        /// <summary>
        /// These cache fields are separate from the base class's private fields of the same names;
        /// BoxView and BoxEnds use these.
        /// </summary>
        private ISeriesRange _X;
        private double[] _XData;

        public RenkoSeries(RangeSettings options, IValueProvider coord, ISeriesRange data, ISeriesRange order)
            : base(coord, data)
        {
            _Order = order;
            _Size = options.Size;
            _Reversal = options.Reversal;
        }

        protected override void ComputeSeries(out double[] data, out int[] orgIndex)
        {
            ISeriesRange order = _Order;
            ISeriesRange y = this.data;
            if (2 > order.LastIndex || 2 > y.LastIndex)
            {
                data = new double[0];
                orgIndex = new int[0];
                // _XData is set even on empty input, so BoxEnds never sees null after the
                // computation has run.
                _XData = new double[0];
                return;
            }

            ArrayList alLevels = new ArrayList();
            ArrayList alOrgIndex = new ArrayList();
            ArrayList alXs = new ArrayList();

            // This is the reversal distance: for example, _Size 2 and _Reversal 3 give 6.
            double k = _Size * _Reversal;

            // The initial direction comes from the first step of order alone, and bInitTrend keeps
            // it for the swap at the end.
            bool bUp = (order[1] - order[0]) >= _Size;
            bool bInitTrend = bUp;

            double startX;
            double levelVal;
            int last = 0;
            // Start values snap to whole multiples of _Size. Falling start: order[0] 20, y[0] 12
            // and _Size 3 give floor(8/3) = 2, so levelVal is 14. Rising start: y[0] 10, an order
            // step of 7 and _Size 2 give floor(3.5) = 3, so startX is 16.
            if (!bUp)
            {
                // start position
                startX = order[0];
                // start level
                levelVal = (order[0]) - (System.Math.Floor((order[0] - y[0]) / _Size)) * _Size;
            }
            else
            {
                levelVal = y[0];
                startX = levelVal + (System.Math.Floor((order[1] - order[0]) / _Size)) * _Size;
            }

            for (int i = 1; i < order.LastIndex; i++)
            {
                double val = order[i];
                double l = y[i];
                if (!bUp)
                {
                    // During a fall, levelVal drops by whole boxes when y is at least _Size below
                    // it; for example, levelVal 14, y 8 and _Size 3 move it to 8. Otherwise a turn
                    // needs order to reach levelVal + k.
                    double diff = levelVal - l;
                    if (diff >= _Size)
                    {
                        levelVal -= (_Size) * (System.Math.Floor(diff / _Size));
                    }
                    else if (val >= levelVal + k)
                    {
                        // A turn closes the current box with its level, its end at startX + _Size,
                        // and the index where it started. last then moves to i.
                        alLevels.Add(levelVal);
                        alXs.Add(startX + _Size);
                        alOrgIndex.Add(last);
                        startX = val;
                        levelVal += _Size;
                        last = i;
                        bUp = true;
                    }
                }
                else
                {
                    // During a rise, startX climbs by whole boxes of order, and a turn needs y at
                    // or below startX - k.
                    double diff = val - startX;
                    if (diff >= _Size)
                    {
                        startX += (_Size) * System.Math.Floor(diff / _Size);
                    }
                    else if (l <= startX - k)
                    {
                        alLevels.Add(levelVal);
                        alXs.Add(startX + _Size);
                        alOrgIndex.Add(last);
                        startX -= (_Size);
                        levelVal = l;
                        last = i;
                        bUp = false;
                    }
                }
            }

            // The box still open at the end is always emitted, so a non-empty result has at least
            // one level.
            alLevels.Add(levelVal);
            alXs.Add(startX + (_Size));
            alOrgIndex.Add(last);
            alOrgIndex.Add((int)0); // fake orgIndex for invisible series item

            if (!bInitTrend)
            {
                // Filter series is invisible, but coordinate filter can access invisible values.
                double t = (double)alLevels[0];
                // With a falling start, the first level and the first box end are exchanged.
                alLevels[0] = (double)alXs[0];
                alXs[0] = t;
            }

            data = (double[])alLevels.ToArray(typeof(double));
            orgIndex = (int[])alOrgIndex.ToArray(typeof(int));
            _XData = (double[])alXs.ToArray(typeof(double));
        }

        public ISeriesRange BoxView
        {
            get
            {
                if (null == _X)
                {
                    _X = new BoxEndsView(this);
                }
                return _X;
            }
        }

        /// <summary>
        /// Reading Values runs ComputeSeries, which sets _XData on every path.
        /// </summary>
        private double[] BoxEnds
        {
            get
            {
                if (null == _XData)
                {
                    int l = Values.Length;
                }
                return _XData;
            }
        }

        /// <summary>
        /// Read-only view over the box ends, sized by that array.
        /// </summary>
        private class BoxEndsView : ISeriesRange
        {
            private readonly RenkoSeries _Owner;
            public BoxEndsView(RenkoSeries owner) { _Owner = owner; }

            public int Count
            {
                get { return _Owner.BoxEnds.Length; }
            }

            [IndexerName("eyl")]
            public double this[int index]
            {
                get
                { return _Owner.BoxEnds[index]; }
            }

            public int Offset
            {
                get { return 0; }
            }

            public bool ContainsIndex(int index)
            {
                return false;
            }

            public bool IsIndexVisible(int index)
            {
                return false;
            }

            public bool IsOrdered
            {
                get { return false; }
            }
        }
    }

    /// <summary>
    /// Filter which breaks input series with arbitrary step size.
    /// </summary>
    internal sealed class PointFigureSeries : SeriesTransform
    {
        private readonly StepSettings _Options;

        public PointFigureSeries(StepSettings options, IValueProvider coord, ISeriesRange data)
            : base(coord, data)
        {
            _Options = options;
        }

        protected override void ComputeSeries(out double[] data, out int[] orgIndex)
        {
            ISeriesRange input = this.data;
            if (2 > input.LastIndex)
            {
                data = new double[0];
                orgIndex = new int[0];
                return;
            }

            // Size is the step. cur tracks the top and last the bottom of the current run, and
            // both start at the first value.
            float breakSize = _Options.Size;

            ArrayList ysNew = new ArrayList();
            ArrayList xsNew = new ArrayList();

            //adding first X, Y
            double org = input[0];
            ysNew.Add(org);
            xsNew.Add((int)0);
            double last = org;
            double cur = org;
            // Each full step crossed adds one point tagged with the same input index. Trace with
            // Size 1 from 10: input 12.5 adds 11 and 12 at that index and sets last to 11; then
            // 9.2, which is 1.8 below last, adds 10 and sets cur to 11.
            for (int i = 1; i < input.LastIndex; i++)
            {
                double val = input[i];
                double diff = val - cur;
                if (diff >= breakSize)
                {
                    // diff does not change inside this loop, so the bound stays at floor(diff /
                    // breakSize).
                    for (int j = 1; j <= Convert.ToInt32(Math.Floor(diff / breakSize)); j++)
                    {
                        cur += breakSize;
                        ysNew.Add(cur);
                        xsNew.Add(i);
                    }
                    last = cur - breakSize;
                }
                else
                {
                    // A fall is measured from last rather than cur, so a drop of less than one
                    // step below the bottom adds nothing.
                    diff = last - val;
                    if (diff >= breakSize)
                    {
                        for (int j = 1; j <= Convert.ToInt32(Math.Floor(diff / breakSize)); j++)
                        {
                            last -= breakSize;
                            ysNew.Add(last);
                            xsNew.Add(i);
                        }
                        cur = last + breakSize;
                    }
                }
            }
            xsNew.Add((int)0);

            data = (double[])ysNew.ToArray(typeof(double));
            orgIndex = (int[])xsNew.ToArray(typeof(int));
        }

        /// <summary>
        /// A point that shares its input index with the next point shows a resource string instead
        /// of a label. Example: with Indices [0, 4, 4, 4, 0], items 1 and 2 get the string, while
        /// item 3 is compared with the trailing zero and shows input item 4's label.
        /// </summary>
        public override object GetValue(int i)
        {
            if (null == Indices || 0 > i || i >= Indices.Length)
            {
                // Out of range gives an empty string rather than the index text the base class
                // returns.
                return string.Empty;
            }
            if (0 < i && i < Indices.Length - 1 && Indices[i] == Indices[i + 1])
            {
                return ResourceStrings.dwz(21548);
            }
            return formatter.GetValue(Indices[i]);
        }

    }
    #endregion
}
