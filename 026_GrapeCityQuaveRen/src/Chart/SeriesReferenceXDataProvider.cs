/*
 * Reads the X value of another series' cached point at the same row, giving one row per cached
 * point.
 */
namespace GrapeCity.QuaveRen.Chart
{
	internal sealed class SeriesReferenceXDataProvider : SeriesReferenceDataProvider
	{
		public SeriesReferenceXDataProvider(Series referencedSeries)
			: base(referencedSeries)
		{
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
				return ReferencedSeries.CachedData[index].XValue;
			}
		}
	}
}
