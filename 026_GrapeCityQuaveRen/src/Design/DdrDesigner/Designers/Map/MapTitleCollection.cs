/*
 * Keeps the designer's list of titles in step with a map's MapTitles and makes new titles with a
 * name not yet taken. The factory constructs and then initializes, so instances come only from
 * New.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal sealed class MapTitleCollection : DesignCollection<PageReportModel.MapTitle, MapTitleDesigner>
    {
        private MapTitleCollection(PageReportModel.Map map)
        {
            Map = map;
        }

        public static MapTitleCollection New(PageReportModel.Map map)
        {
            var collection = new MapTitleCollection(map);
            collection.Initialize(map.MapTitles);
            return collection;
        }

        private PageReportModel.Map Map { get; set; }

        protected override PageReportModel.MapTitle CreateItem(System.Type type)
        {
            // Counts up from 1 until a name is unused: with Title1 and Title2 present, the loop
            // tries Title1, then Title2, and returns Title3.
            int index = 1;
            string newName;
            do
            {
                newName = "Title" + index++;
            } while (Map.MapTitles.Any(x => x.Name.Equals(newName)));

            return new PageReportModel.MapTitle { Name = newName, Text = "Title" };
        }

        public override MapTitleDesigner CreateDesigner(PageReportModel.MapTitle item)
        {
            return new MapTitleDesigner(item);
        }
    }
}
