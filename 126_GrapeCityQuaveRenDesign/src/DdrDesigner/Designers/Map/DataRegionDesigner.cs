/*
 * Wraps a MapDataRegion for the property grid, keeping the region in Component, which is hidden
 * from the grid. Its dataset name is edited through DataSetNameConverter.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal class DataRegionDesigner : ItemDesignerBase, IItemDesigner<MapDataRegion>
	{
		public DataRegionDesigner(MapDataRegion region)
		{
			Component = region;

			DataSetNameProperty = AddProperty(region, x => x.DataSetName, new TypeConverterAttribute(typeof(DataSetNameConverter)));
		}

		public PropertyDescriptor DataSetNameProperty { get; private set; }

		[Browsable(false)]
		public MapDataRegion Component { get; private set; }
	}
}
