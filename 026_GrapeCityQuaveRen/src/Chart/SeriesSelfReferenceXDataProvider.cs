/*
 * Providers that read from the point being built rather than from a data source. BindingUtil hands
 * each top-level one the partly filled point before reading it. Until then Count is 0, so these
 * providers add no rows; afterwards it is 1.
 */
namespace GrapeCity.QuaveRen.Chart
{
	internal abstract class ReferenceDataProvider : DataProvider
	{
		internal PointData _partiallyCalculatedPointData;

		public abstract object this[int index] { get; }

		internal virtual void SetPartiallyCalculatedPointData(PointData partiallyCalculatedPointData)
		{
			_partiallyCalculatedPointData = partiallyCalculatedPointData;
		}

		public virtual int Count
		{
			get { return 1; } // constant is for all points
		}
	}

	internal sealed class SeriesSelfReferenceXDataProvider : ReferenceDataProvider
	{
		public override int Count
		{
			get
			{
				if (_partiallyCalculatedPointData != null)
				{
					return base.Count;
				}
				else
				{
					return 0;
				}
			}
		}

		public override object this[int index]
		{
			get
			{
				return _partiallyCalculatedPointData.XValue;
			}
		}
	}

	internal sealed class SeriesSelfReferenceYDataProvider : ReferenceDataProvider
	{
		private int _yIndex;

		private SeriesSelfReferenceYDataProvider()
			: base()
		{
		}

		public SeriesSelfReferenceYDataProvider(int yIndex)
			: base()
		{
			_yIndex = yIndex;
		}

		public override int Count
		{
			get
			{
				if (_partiallyCalculatedPointData != null)
				{
					return base.Count;
				}
				else
				{
					return 0;
				}
			}
		}

		public override object this[int index]
		{
			get
			{
				// Reads the point's own Y array, so it sees only Y values already filled in for
				// this row.
				return _partiallyCalculatedPointData.YValues[_yIndex];
			}
		}
	}
}
