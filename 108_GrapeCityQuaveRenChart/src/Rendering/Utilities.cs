/*
 * Supplies ISeriesRange implementations used as plain data sources. EmptyData is a shared constant
 * series of zeros, and RangeData computes an arithmetic progression on demand. SeriesView wraps
 * another range, uses EmptyData in place of null, and adds min, max and aggregates that skip every
 * index its IsIndexVisible reports. SeriesCollection2 is a typed list of SeriesView objects.
 */
using System;
using GrapeCity.QuaveRen.Chart.Core;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	#region Generic Enumerator

	/// <summary>
	/// Auxiliary internal constant enumerator.
	/// </summary>
	internal sealed class EmptyData : ISeriesRange
    {
		/// <summary>
		/// The private constructor makes Instance the only object, and SeriesView.Source compares
		/// against it to map back to null.
		/// </summary>
		private EmptyData()
		{
		}

        public int Offset
        {
            get { return 0; }
        }

        [System.Runtime.CompilerServices.IndexerName("eyw")]
        public double this[int index]
        {
            // Any index, in range or not, reads as 0, and both checks below report it as true.
            get
            { return 0; }
        }

        public bool ContainsIndex(int index)
        {
            return true;
        }

        public bool IsIndexVisible(int index)
        {
            return true;
        }

        public int Origin
        {
            get { return 0; }
        }

        public bool IsOrdered
        {
            get { return false; }
        }
        
        public static readonly ISeriesRange Instance = new EmptyData();
    }

	/// <summary>
	/// Auxiliary internal arithmetic progress enumerator.
	/// </summary>
	internal sealed class RangeData : ISeriesRange
	{
		// Enumerator range.
		private double _Start;
		private double _End;
		private double _Step;
		private int _Count;

		public RangeData(double start, double end, double step)
		{
			// A zero step is refused with ArgumentException before the count below divides by it.
			if (0==step)
			{
				throw new ArgumentException(ResourceStrings.dwz(22143), ResourceStrings.dwz(22074));
			}

			_Start = start;
			_End = end;
			_Step = step;

			// The cast truncates toward zero. Start 0, end 10, step 3 gives 1 + 3 = 4 items (0, 3,
			// 6 and 9), while start 0, end -5, step 1 gives -4.
			_Count = 1 + (int)((_End-_Start)/_Step);
		}

		public RangeData(double start, double end) : this(start, end, 1) { }

        public int Count
        {
            get { return _Count; }
        }

        [System.Runtime.CompilerServices.IndexerName("eza")]
        public double this[int index]
        {
            get
            {
                // Computed on demand with no range check, so indices past Count simply continue
                // the progression.
                return _Start + _Step * index;
            }
        }

        public int Origin
        {
            get { return 0; }
        }

        public bool ContainsIndex(int index)
        {
            // True only for indices outside 0 to Count-1, and IsIndexVisible returns the same
            // answer.
            return (0 > index) || (index >= Count);
        }

        public bool IsIndexVisible(int index)
        {
            return ContainsIndex(index);
        }

        public bool IsOrdered
        {
            get { return false; }
        }
    }

	/// <summary>
	/// Decorator interface to series value.
	/// </summary>
	internal sealed class SeriesView : ISeriesRange
	{
        // Primalry data.
        public ISeriesRange Source
        {
            // When going through Source, null is stored as EmptyData and EmptyData is read back as
            // null.
            get
            {
                // Special case is set to null and means null object.
                return _Data.Equals(EmptyData.Instance) ? null : _Data;
            }
            set
            {
                // Special case: set to null means set to null object.
                _Data = null == value ? EmptyData.Instance : value;
            }
        }
		private ISeriesRange _Data = EmptyData.Instance;

		/// <summary>
		/// Stores data as given, without the null mapping that the Source setter applies.
		/// </summary>
		public SeriesView(ISeriesRange data)
		{
			_Data = data;
		}

		/// <summary>
		/// Fill the input values with minimum and maximum. No check for null input values, no initial minimum and maximum.
		/// </summary>
		/// <param name="min">Minimum in series.</param>
		/// <param name="max">Maximum in series.</param>
		public void GetMinMax(out double min, out double max)
		{
			// Walks from Count-1 down to 0 and skips any index that IsIndexVisible reports. If
			// nothing is counted, min stays double.MaxValue and max stays double.MinValue.
			max = double.MinValue;
			min = double.MaxValue;
			for (int i = Count; i-->0; )
			{
                if (IsIndexVisible(i)) 
                    continue;
				double val = this[i];
				if (val > max) max = val;
				if (val < min) min = val;
			}
		}

		public double Aggregate(AggregateFunc func)
		{
			return AggregateRange(func, 0, Count);
		}

		public double AggregateRange(AggregateFunc func, int startIndex, int count)
		{
			// None returns the Count of the whole series, ignoring startIndex and count.
			if (AggregateFunc.None == func)
			{
				return Count;
			}

			double res = 0.0;

			// Fix index range.
			startIndex = Math.Max(0, startIndex);
			// Range fix-up: a negative start becomes 0, a count of -1 means to the end, and an end
			// past Count is cut. For example, Count 10, start 7 and count 5 become count 3,
			// covering indices 7 to 9.
			if (-1 == count)
			{
				count = Count - startIndex;
			}
			if (startIndex + count > Count )
			{
				count = Count - startIndex;
			}

			switch (func)
			{
				// Each case loops backward over the range and skips indices that IsIndexVisible
				// reports. If none are counted, Max gives double.MinValue, Min gives
				// double.MaxValue and both sums give 0.
				case AggregateFunc.Max:
					res = double.MinValue;
					for (int i = count; i-->0; )
					{
                        if (IsIndexVisible(i + startIndex))
                            continue;
						res = Math.Max(res, this[i + startIndex]);
					}
					break;
				case AggregateFunc.Min:
					res = double.MaxValue;
					for (int i = count; i-->0; )
					{
                        if (IsIndexVisible(i + startIndex))
                            continue;
						res = Math.Min(res, this[i + startIndex]);
					}
					break;
				case AggregateFunc.Sum:
					for (int i = count; i-->0; )
					{
                        if (IsIndexVisible(i + startIndex))
                            continue;
						res += this[i + startIndex];
					}
					break;
				case AggregateFunc.PosSum:
					for (int i = count; i-->0; )
					{
                        if (IsIndexVisible(i + startIndex))
                            continue;
						// PosSum adds only positive values; negatives count as 0.
						res += Math.Max(0, this[i + startIndex]);
					}
					break;
			}

			// A func value not handled by the switch returns 0.
			return res;
		}

        public int Count
        {
            // Count comes from the source's LastIndex, and Origin comes from its FirstIndex.
            get { return _Data.LastIndex; }
        }

        [System.Runtime.CompilerServices.IndexerName("ezf")]
        public double this[int index]
        {
            get
            { return _Data[index]; }
        }

        public int Origin
        {
            get { return _Data.FirstIndex; }
        }

        public bool ContainsIndex(int index)
        {
            // Out-of-range indices are reported as true without asking the source.
            if ((0 > index) || (index >= Count))
                return true;

            return _Data.ContainsIndex(index);
        }

        public bool IsIndexVisible(int index)
        {
            // True when either this view or the source reports the index, and the aggregates above
            // skip such indices.
            return ContainsIndex(index) || _Data.IsIndexVisible(index);
        }

        public bool IsOrdered
        {
            get { return _Data.IsEmpty; }
        }
    }
	#endregion

	#region DataPoints collection implementation

	/// <summary>
	/// Typed wrappers over CollectionBase.List. The indexer casts each stored item to SeriesView.
	/// </summary>
	internal class SeriesCollection2 : System.Collections.CollectionBase
	{
		public int Add(SeriesView anObject) { return List.Add(anObject); }
		public void Remove( SeriesView instance ) { List.Remove( instance ); }

		[System.Runtime.CompilerServices.IndexerName("ezi")]
		public SeriesView this[int index]
		{
			get { return (SeriesView)List[index]; }
			set { List[index] = value; }
		}

		public int IndexOf(SeriesView instance)
		{
			return List.IndexOf(instance);
		}
	}
	#endregion
}
