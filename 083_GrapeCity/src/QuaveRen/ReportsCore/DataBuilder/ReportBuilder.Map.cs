/*
 * Gathers the field expressions a map report item uses and turns them into regions for the data
 * engine. Build collects fields from the map's own properties, its scales, viewport, titles,
 * legends and vector layers into one region named after the map. Vector layers that name a data
 * region are grouped by that name, and each group becomes a region with that MapDataRegion's
 * filters and member. Layers whose spatial data is a dataset become list regions. Data sets are
 * requested from the context only when topLevel is true.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Def;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    internal static partial class ReportBuilder
    {
        private static partial class Map
        {
            public static IEnumerable<Region> Build(Context parent, PageReportModel.Map map, bool topLevel)
            {
                var ctx = parent.MakeChildContext(map);
                // Only vector layers add fields; other layer kinds are left out here.
                var layers = from x in map.MapLayers let vectorLayer = x as MapVectorLayer where vectorLayer != null select x;
                // The color scale, distance scale and viewport may be null; ItemFields returns no
                // fields for a null item.
                var items = (new MapSubItem[] { map.MapColorScale, map.MapDistanceScale, map.MapViewport }).Concat(map.MapTitles.Cast<MapSubItem>()).Concat(map.MapLegends.Cast<MapSubItem>());
                var fields = Fields(map).Concat(Fields(map.TileLanguage, map.ShadowIntensity, map.TextAntiAliasingQuality, map.AntiAliasing))
                    .Concat(Fields(map.PageBreak)).Concat(Fields(map.ActionInfo)).Concat(MapOrDefault(map.MapBorderSkin, MapSkinFields))
                    .Concat(Fields(items.SelectMany(ItemFields))).Concat(Fields(layers.SelectMany(LayerFields)));
                var maxFields = fields.Uniq();
                // Layers with the same DataRegionName share one region: two layers naming "R1" and
                // one naming "R2" give two groups, and both R1 layers' fields are merged. A name
                // that matches no MapDataRegion gives a null Region, which is filtered out below.
                var dataRegions = from x in map.MapLayers.OfType<MapVectorLayer>().Where(layer => !string.IsNullOrEmpty(layer.DataRegionName)) group x by x.DataRegionName into g select new { Region = map.MapDataRegions.FirstOrDefault(r => r.Name == g.Key), RegionFields = LayerFields(g) };
                var dataSets = from x in map.MapLayers.OfType<MapVectorLayer>() select new { LayerName = x.Name, DataSet = x.SpatialData as MapSpatialDataSet } into d where d.DataSet != null select d;
                // The map-level region always comes first and has no filters. The Select
                // projections are deferred, so BuildDataRegion and BuildDataSet run, and request
                // their data sets, only when these sequences are enumerated.
                return Concat(new[] { new Region[] { new SimpleRegion(map.Name, null, new Content(maxFields, null)) }, dataRegions.Where(x => x.Region != null).Select(x => BuildDataRegion(ctx, map, x.Region, x.RegionFields, topLevel)), dataSets.Select(x => BuildDataSet(ctx, map, x.DataSet, topLevel, x.LayerName)) });
            }

            private static Region BuildDataSet(Context ctx, PageReportModel.Map map, MapSpatialDataSet dataSet, bool topLevel, string layerName)
            {
                var spatialDataSet = new Content(SpatialDataFields(dataSet, ctx), null);
                // For map "Map1", layer "Polys" and dataset "DS" the name is "Map1.Polys.DS". The
                // main content is empty, and the spatial fields go in the later content argument.
                var result = new List(map.Name + "." + layerName + "." + dataSet.DataSetName, Content.Empty, NoFilters, NoGroup, NoSort, spatialDataSet, false);
                if (topLevel)
                    ctx.RequestDataSet(result, dataSet.DataSetName, dataSet);

                return result;
            }

            private static Region BuildDataRegion(Context ctx, PageReportModel.Map map, MapDataRegion region, ExpressionInfo[] fields, bool topLevel)
            {
                var content = new Content(fields, BuildMember(ctx, region.MapMember, fields));
                // A region "R1" in map "Map1" is named "Map1.R1", and its member is built from the
                // same fields as its content.
                var result = new SimpleRegion(map.Name + "." + region.Name, Filters(region.Filters), content);
                if (topLevel)
                    ctx.RequestDataSet(result, region.DataSetName, region);

                return result;
            }

            private static IEnumerable<ExpressionInfo> ItemFields(MapSubItem item)
            {
                if (item == null)
                    return Enumerable.Empty<ExpressionInfo>();

                // Each as-cast below gives null unless the item is that type, so only the fields
                // of the item's own type are added.
                return Fields(item.ZIndex, item.BottomMargin, item.TopMargin, item.RightMargin, item.LeftMargin, item.BottomMargin)
                    .Concat(MapOrDefault(item.MapSize, MapSizeFields))
                    .Concat(MapOrDefault(item.MapLocation, MapLocationFields))
                    .Concat(Fields(item.Style))
                    .Concat(MapOrDefault(item as MapDockableSubItem, DockableItemFields))
                    .Concat(MapOrDefault(item as MapTitle, MapTitleFields))
                    .Concat(MapOrDefault(item as MapColorScale, MapColorScaleFields))
                    .Concat(MapOrDefault(item as MapDistanceScale, MapDistanceScaleFields))
                    .Concat(MapOrDefault(item as MapLegend, MapLegendFields))
                    .Concat(MapOrDefault(item as MapViewport, MapViewportFields));
            }

            private static IEnumerable<ExpressionInfo> GridLinesFields(MapGridLines lines)
            {
                if (lines == null)
                    return Enumerable.Empty<ExpressionInfo>();

                return Fields(lines.Style).Concat(Fields(lines.LabelPosition, lines.ShowLabels, lines.Interval, lines.Hidden));
            }

            private static IEnumerable<ExpressionInfo> ViewFields(MapView view)
            {
                if (view == null)
                    return Enumerable.Empty<ExpressionInfo>();

                // A view is either a custom view or an element view, so at most one of these casts
                // is non-null.
                return Fields(view.Zoom).Concat(MapOrDefault(view as MapCustomView, CustomViewFields)).Concat(MapOrDefault(view as MapElementView, ElementViewFields));
            }

            private static ExpressionInfo[] LayerFields(IEnumerable<MapVectorLayer> layers)
            {
                // Flattens the fields of every layer in the group into one array for that group's
                // region.
                return layers.SelectMany(LayerFields).Uniq();
            }
        }
    }
}
