/*
 * Exposes the start and end values of one map bucket as designer properties and keeps the bucket
 * itself as a hidden Component.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal class MapBucketDesigner : ItemDesignerBase, IItemDesigner<MapBucket>
	{
		[Browsable(false)]
		public MapBucket Component { get; private set; }
		public MapBucketDesigner(MapBucket mapBucket)
		{
			Component = mapBucket;
			StartValueProperty = AddProperty(mapBucket, x => x.StartValue);
			EndValueProperty = AddProperty(mapBucket, x => x.EndValue);
		}

		public PropertyDescriptor StartValueProperty { get; private set; }
		public PropertyDescriptor EndValueProperty { get; private set; }

		/// <summary>
		/// Returns the same label for every bucket, whatever its start and end values.
		/// </summary>
		public override string ToString()
		{
			return "MapBucket";
		}
	}
}
