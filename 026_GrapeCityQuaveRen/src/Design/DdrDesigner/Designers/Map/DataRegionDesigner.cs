/*
 * Exposes the data set name of a map data region as a designer property whose values come through
 * DataSetNameConverter, and keeps the region as a Component hidden from browsing.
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

		public PropertyDescriptor DataSetNameProperty
		{
			get;
			private set;
		}

		[Browsable(false)]
		public MapDataRegion Component { get; private set; }
	}
}
