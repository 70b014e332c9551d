/*
 * Wraps one ISeriesDataProvider and forwards count, values, data generation and the date flag to
 * it, holding NullDataProvider.Instance instead when the DataProvider setter is given null.
 * IsEmpty adds a range check before asking the wrapped provider, and IsNull builds on it, so the
 * aggregate methods can skip missing points by testing IsNull alone.
 */
using System;
using GrapeCity.QuaveRen.Chart.Core;

namespace GrapeCity.QuaveRen.Chart.Core
{
	/// <summary>
	/// Provides access and quick calculations of the data. 
	/// </summary>
	/// <remarks>
	/// Also controls NULL values handling
	/// </remarks>	
	internal sealed class SeriesDataProxy:
                                             ISeriesDataProvider
    {
        public SeriesDataProxy(ISeriesDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
        }

        private ISeriesDataProvider _dataProvider = NullDataProvider.Instance;

        public ISeriesDataProvider DataProvider
        {
            set
            {
                _dataProvider = (value == null) ? NullDataProvider.Instance : value;
            }
            // Reports null while the empty placeholder is held, so callers never see it.
            get
            {
                return
                    (_dataProvider.Equals(NullDataProvider.Instance)) ? null : _dataProvider;
            }
        }

        #region Aggregate functions

        /// <summary>
        /// Scans every non-null point; if none exists, minValue stays Double.MaxValue and maxValue
        /// Double.MinValue, so min comes out above max.
        /// </summary>
        public void CalcMinMaxValue(out double minValue, out double maxValue)
        {
            maxValue = System.Double.MinValue;
            minValue = System.Double.MaxValue;
            int i = this.Count;
            double cur;
            while (--i >= 0)
                if (!this.IsNull(i))
                {
                    cur = this[i];
                    if (cur > maxValue) maxValue = cur; 
                    if (cur < minValue) minValue = cur; 
                }
                
        }


        public double CalcAggValue(AggregateFunc func)
        {
            return CalcAggValue(func, 0, this.Count);
        }

		/// <summary>
		/// Count ignores the range and nulls. The range is clamped to the data, e.g. Count 10,
		/// startPoint 7 and count 5 become indexes 7 to 9, and count -1 means up to the end. Max
		/// and Min over only null points return their double.MinValue and double.MaxValue seeds,
		/// PosSum counts negatives as 0, and any other function returns 0.
		/// </summary>
		public double CalcAggValue(AggregateFunc func, int startPoint, int count)
		{
			if (func == AggregateFunc.Count)
				return this.Count;
			double res = 0;
			
			startPoint = Math.Max(0, startPoint);
			if (count == -1) count = this.Count - startPoint;
			count = Math.Min(count, this.Count - startPoint);

			switch (func)
			{
				case AggregateFunc.Max:
					res = double.MinValue;
					for (int k = count - 1; k >= 0; k--)
					{
						if (!this.IsNull(k + startPoint))
							res = Math.Max(res, this[k + startPoint]);
					}
					break;
				case AggregateFunc.Min:
					res = double.MaxValue;
					for (int k = count - 1; k >= 0; k--)
					{
						if (!this.IsNull(k + startPoint))
							res = Math.Min(res, this[k + startPoint]);
					}
					break;
				case AggregateFunc.Sum:
					for (int k = count - 1; k >= 0; k--)
					{
						if (!this.IsNull(k + startPoint))
							res += this[k + startPoint];
					}
					break;
				case AggregateFunc.PosSum:
					for (int k = count - 1; k >= 0; k--)
					{
						if (!this.IsNull(k + startPoint))
							res += Math.Max(0, this[k + startPoint]);
					}
					break;
			}
			return res;
		}

		#endregion

		#region Implementation of ISeriesDataProvider

		public int Count
		{
			get
			{
				return _dataProvider.Count;
			}
		}

        public double this[int index]
        {
            get
            {
                return _dataProvider[index];
            }
        }
        
		#endregion

        #region Implementation of IDataChangeObserver
        public int DataGeneration
        {
            get { return _dataProvider.DataGeneration; }
        }
        #endregion

        #region Implementation of IDataExtender

        public bool IsEmpty(int index)
        {
            // Out-of-range indexes are answered here, so IsNull never passes them on to the
            // wrapped provider.
            if (0 <= index && index < Count)
            {
                return _dataProvider.IsEmpty(index);
            }
            else
            {
                return true;
            }
        }


        public bool IsNull(int index)
        {
            return this.IsEmpty(index) || _dataProvider.IsNull(index);
        }

        #endregion

        public bool IsDateTime { get { return _dataProvider.IsDateTime; } }
    }
}
