/*
 * Reads one Y value, chosen by a fixed index, from each cached point of another series, giving one
 * row per cached point.
 */
namespace GrapeCity.QuaveRen.Chart
{
	internal sealed class SeriesReferenceYDataProvider : SeriesReferenceDataProvider
	{
		private int _yIndex;

		public SeriesReferenceYDataProvider(Series referencedSeries, int yIndex)
			: base(referencedSeries)
		{
			_yIndex = yIndex;
		}

		public override int Count
		{
			get
			{
				return ReferencedSeries.CachedData.Length;
			}
		}

		public override object this[int index]
		{
			get
			{
				return ReferencedSeries.CachedData[index].YValues[_yIndex];
			}
		}
	}
}
