/*
 * Wraps a map's data regions in a design-time collection, pairing each MapDataRegion with a
 * DataRegionDesigner. New assigns the site, then passes the map's existing regions to Initialize.
 * New regions get the first unused "MapDataRegion" plus number name.
 */
using System;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal sealed class DataRegionCollection : DesignCollection<MapDataRegion, DataRegionDesigner>
    {
        internal DataRegionCollection(PageReportModel.Map map)
        {
            Map = map;
        }

        public static DataRegionCollection New(PageReportModel.Map map, ISite site)
        {
            var dataRegionCollection = new DataRegionCollection(map) { Site = site };
            dataRegionCollection.Initialize(map.MapDataRegions);
            return dataRegionCollection;
        }

        private PageReportModel.Map Map { get; set; }

        protected override MapDataRegion CreateItem(Type type)
        {
            var dataRegion = base.CreateItem(type);
            const string prefix = "MapDataRegion";
            var index = 1;
            string name;
            // Probes names from 1 upward, so gaps are filled first. If only MapDataRegion2 exists,
            // the result is MapDataRegion1. The name comparison is case-sensitive.
            do
            {
                name = prefix + index++;
            }
            while (Map.MapDataRegions.Any(x => x.Name.Equals(name)));

            dataRegion.Name = name;
            return dataRegion;
        }

        public override DataRegionDesigner CreateDesigner(MapDataRegion item)
        {
            return new DataRegionDesigner(item);
        }
    }
}
