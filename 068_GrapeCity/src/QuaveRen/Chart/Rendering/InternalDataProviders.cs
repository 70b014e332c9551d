/*
 * Supplies the indexed value lists that formulas read: a constant, an arithmetic range, the
 * current point's X or a Y value, or the X or a Y value of every bound point in a series.
 * Point-based providers hold a PointData set through SetPointData and ignore the index.
 * Series-based providers read the owner series' BoundData at each index.
 */
using System;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class SingleValueProvider : IIndexedCollection
	{
		private object _data;
		private SingleValueProvider()
		{
		}
		
		public SingleValueProvider(object data)
		{
			_data=data;
		}

		public int Count
		{
			get{return 1;}
		}

		public object this[int index]
		{
			get{return _data;}
		}
	}

	internal sealed class RangeValueProvider : IIndexedCollection
	{
		private double _min;
		private double _max;
		private double _step;
		private RangeValueProvider()
		{
		}
		
		public RangeValueProvider(double min,double max, double step)
		{
			// A zero step is rejected because Count divides by it.
			if (step==0.0)throw new ArgumentException("无效的步幅","步幅");
			_min=min;
			_max=max;
			_step=step;
		}

		public int Count
		{
			// The quotient is truncated: min 0, max 1 and step 0.3 give 1+3 = 4 values, 0, 0.3,
			// 0.6 and 0.9. A negative step with max below min counts down the same way.
			get{return 1+(int)((_max-_min)/_step);}
		}

		public object this[int index]
		{
			// Indexes are not checked against Count, so any index extrapolates along the range.
			get{return _min+_step*index;}
		}
	}


	#region Data Providers
	internal abstract class PointValueProvider : IIndexedCollection
	{
		internal PointData pointData;

		public abstract object this[int index]
		{
			get;
		}

		internal virtual void SetPointData(PointData dataPoint)
		{
			pointData=dataPoint;
		}

		public virtual int Count
		{
			get{return 1;}
		}

		protected PointValueProvider()
		{
		}
	}

	internal sealed class XValueProvider : PointValueProvider
	{
		public override int Count
		{
			get
			{
				// Before a point is set the provider reports no values; afterwards it reports one.
				if (pointData!=null)
					return base.Count;

			    return 0;
			}
		}

		public override object this[int index]
		{
			// 忽略index,系列内只有一个点
			get{return pointData.XValue;}
		}
	}

	internal sealed class YValueProvider : PointValueProvider
	{
		private int _valueIndex;

		private YValueProvider()
		{
		}
		
		public YValueProvider(int valueIndex)
		{
			_valueIndex=valueIndex;
		}

		public override int Count
		{
			get
			{
				if (pointData!=null)
					return base.Count;

			    return 0;
			}
		}

		public override object this[int index]
		{
			// 忽略index,系列内只有一个点
			get{return pointData.YValues[_valueIndex];}
		}
	}

	internal abstract class SeriesValueProvider : IIndexedCollection
	{
		private Series _serie;
		public abstract int Count
		{
			get;
		}

		public abstract object this[int index]
		{
			get;
		}

		public SeriesValueProvider( Series serie  )
		{
			_serie=serie;
		}
		public Series OwnerSeries{get{return _serie;}}
	}
	internal sealed class SeriesXValueProvider : SeriesValueProvider
	{
		public override int Count
		{
			get{return OwnerSeries.BoundData.Length;}
		}

		public override object this[int index]
		{
			get{return OwnerSeries.BoundData[index].XValue;}
		}
		public SeriesXValueProvider(Series serie)  : base(serie)
		{
		}
	}
	internal sealed class SeriesYValueProvider : SeriesValueProvider
	{
		private int _valueIndex;

		public override int Count
		{
			get{return OwnerSeries.BoundData.Length;}
		}

		public override object this[int index]
		{
			// The index selects the bound point and _valueIndex selects which of its Y values to
			// return.
			get{return OwnerSeries.BoundData[index].YValues[_valueIndex];}
		}
		public SeriesYValueProvider(Series serie, int pointValueIndex)  : base (serie)
		{
			_valueIndex=pointValueIndex;
		}
	}
	#endregion
}
