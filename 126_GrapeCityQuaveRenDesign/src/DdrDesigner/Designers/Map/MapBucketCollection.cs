/*
 * Wraps the MapBuckets list of a rule as a design collection and gives each bucket its own
 * MapBucketDesigner.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class MapBucketCollection : DesignCollection<MapBucket, MapBucketDesigner>
	{
		/// <summary>
		/// Private, so instances come only from New, which initializes the collection from the
		/// rule's buckets.
		/// </summary>
		private MapBucketCollection()
		{
		}

		public static MapBucketCollection New(MapAppearanceRule rule)
		{
			var collection = new MapBucketCollection();
			collection.Initialize(rule.MapBuckets);
			return collection;
		}

		public override MapBucketDesigner CreateDesigner(MapBucket item)
		{
			return new MapBucketDesigner(item);
		}
	}
}
