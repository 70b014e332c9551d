/*
 * Base for providers that read another series' cached point data; it keeps the referenced series,
 * which the recursion check follows.
 */
using GrapeCity.QuaveRen.Chart;

namespace GrapeCity.QuaveRen.Chart
{
	internal abstract class SeriesReferenceDataProvider : DataProvider
	{
		private Series _referencedSeries;

		public SeriesReferenceDataProvider(Series referencedSeries)
			: base()
		{
			_referencedSeries = referencedSeries;
		}

		public Series ReferencedSeries
		{
			get
			{
				return _referencedSeries;
			}
		}

		public abstract int Count { get; }

		public abstract object this[int index] { get; }
	}
}
