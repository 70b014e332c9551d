/*
 * Wraps a report map's titles as a designer collection: it is seeded from the map's existing
 * titles, creates new titles with unused default names, and pairs each title with its own
 * designer.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class MapTitleCollection : DesignCollection<MapTitle, MapTitleDesigner>
	{
		private MapTitleCollection(PageReportModel.Map map)
		{
			Map = map;
		}

		public static MapTitleCollection New(PageReportModel.Map map)
		{
			var designerCollection = new MapTitleCollection(map);
			designerCollection.Initialize(map.MapTitles);
			return designerCollection;
		}

		private PageReportModel.Map Map { get; set; }

		protected override MapTitle CreateItem(Type type)
		{
			int index = 1;
			string newName;
			// Takes the first free "TitleN" name, checked with case-sensitive Equals; for example,
			// with Title1 and Title2 taken, it returns Title3.
			do
			{
				newName = $"Title{index++}";
			}
			while (Map.MapTitles.Any(x => x.Name.Equals(newName)));
			return new MapTitle { Name = newName, Text = "Title" };
		}

		public override MapTitleDesigner CreateDesigner(MapTitle item)
		{
			return new MapTitleDesigner(item);
		}
	}
}
