/*
 * Collects every expression a report map needs evaluated and turns the map into data-engine
 * regions. Build gathers expressions from the map's own properties, its border skin, its sub-items
 * (through ItemFields, GridLinesFields and ViewFields) and its layers without a data region. From
 * these it returns one simple region for the map itself, one region per named map data region, and
 * one list per vector layer backed by a spatial data set. BuildDataRegion and BuildDataSet share
 * the child context made in Build, and register their data set with it only for a top-level map.
 */
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    public static partial class ReportBuilder
    {
        private static partial class Map
        {
            /// <summary>
            /// The result is a lazy LINQ sequence, so BuildDataRegion, BuildDataSet and their
            /// RequestDataSet calls run only when the caller enumerates it, and run again on each
            /// further enumeration.
            /// </summary>
            public static IEnumerable<Region> Build(Context parent, PageReportModel.Map map, bool topLevel)
            {
                // The child context is passed only to the data-region and spatial-data-set
                // builders; the map's own simple region does not use it.
                var ctx = parent.MakeChildContext(map);
                var expressions = Fields(map).Concat(Fields(
                    map.TileLanguage,
                    map.ShadowIntensity,
                    map.TextAntiAliasingQuality,
                    map.AntiAliasing)).Concat(Fields(map.PageBreak)).Concat(Fields(map.ActionInfo))
                    .Concat(MapOrDefault(map.MapBorderSkin, skin => Fields(skin.Style).Concat(Fields(skin.MapBorderSkinType))) ?? Enumerable.Empty<ExpressionInfo>());
                // Color scale, distance scale and viewport may be null here; ItemFields returns an
                // empty sequence for a null item, so a missing sub-item adds no expressions.
                var items = new MapSubItem[] {map.MapColorScale, map.MapDistanceScale, map.MapViewport}.Concat(map.MapTitles.Cast<MapSubItem>()).Concat(map.MapLegends.Cast<MapSubItem>());
                expressions = expressions.Concat(Fields(items.SelectMany(ItemFields)));
                // Only layers without their own data region feed the map's own expressions; vector
                // layers bound to a map data region are collected per region below, so an expression
                // is not loaded twice.
                var layers = map.MapLayers.Select(l => new
                {
                    Layer = l,
                    DataLayer = l as MapVectorLayer
                }).Where(l => l.DataLayer == null || string.IsNullOrEmpty(l.DataLayer.MapDataRegionName)).Select(l => l.Layer);
                // A vector layer kept here adds its full layer fields, while any other layer kind
                // adds only its visibility mode, zoom range and transparency.
                expressions = expressions.Concat(Fields(layers.SelectMany(layer => layer is MapVectorLayer vectorLayer ? Fields(LayerFields(vectorLayer)) : Fields(layer.VisibilityMode, layer.MinimumZoom, layer.MaximumZoom, layer.Transparency))));
                // Layers sharing a data region name become one region whose fields are the
                // de-duplicated union of every layer in the group; the map's data region of that
                // name stands for the whole group.
                var regions =
                    map.MapLayers.OfType<MapVectorLayer>().Where(layer => !string.IsNullOrEmpty(layer.MapDataRegionName))
                        .GroupBy(layer => layer.MapDataRegionName)
                        .Select(g => new
                        {
                            Region = map.MapDataRegions.FirstOrDefault(r => r.Name == g.Key),
                            Fields = LayerFields(g)
                        });
                // Every vector layer whose spatial data is a MapSpatialDataSet yields its own
                // list, even when it also belongs to a map data region; other spatial data kinds
                // add nothing.
                var spatialDataSets = map.MapLayers.OfType<MapVectorLayer>()
                    .Select(layer => new
                    {
                        LayerName = layer.Name,
                        DataSet = layer.MapSpatialData as MapSpatialDataSet
                    })
                    .Where(entry => entry.DataSet != null);
                // Uniq collapses repeats from overlapping sources. Groups whose name matches no
                // MapDataRegion are dropped. For example, on map "M", layers A and B on "R1" and
                // layer C on "R2", with only R1 defined, give regions "M" and "M.R1" plus any
                // spatial lists.
                return new Region[] {new SimpleRegion(map.Name, null, new Content(expressions.Uniq(), null))}
                    .Concat(regions.Where(r => r.Region != null).Select(r => BuildDataRegion(ctx, map, r.Region, r.Fields, topLevel)))
                    .Concat(spatialDataSets.Select(s => BuildDataSet(ctx, map, s.DataSet, topLevel, s.LayerName)));
            }

            private static Region BuildDataSet(Context ctx, PageReportModel.Map map, MapSpatialDataSet dataSet,
                bool topLevel, string layerName)
            {
                // The spatial data set's fields form this content, and the list is created with
                // NoFilters, NoGroup and NoSort.
                var content = new Content(SpatialDataFields(dataSet, ctx), null);
                // The name joins map, layer and data set names. Map "M", layer "L" and data set
                // "Shapes" give "M.L.Shapes", so two layers reading the same data set still get
                // distinct names.
                var region = new GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.List(
                    map.Name + "." + layerName + "." + (string)dataSet.DataSetName, Content.Empty, NoFilters, NoGroup,
                    NoSort, content, false);
                // Only a top-level map asks the context for the data set; a nested map returns the
                // list without requesting data.
                if (topLevel)
                {
                    ctx.RequestDataSet(region, (string)dataSet.DataSetName, dataSet);
                }
                return region;
            }

            private static Region BuildDataRegion(Context ctx, PageReportModel.Map map, MapDataRegion region,
                ExpressionInfo[] fields, bool topLevel)
            {
                // The member comes from the region's MapMember, built with the same field array,
                // so it sees the union of all layers grouped under this region.
                var content = new Content(fields, BuildMember(ctx, region.MapMember, fields));
                // Named "M.R1" for map M and region R1, and filtered by the data region's own
                // filters.
                var result = new SimpleRegion(map.Name + "." + region.Name, Filters(region.Filters), content);
                if (topLevel)
                {
                    // As in BuildDataSet, the request is made only at top level, here with the
                    // data region's data set name.
                    ctx.RequestDataSet(result, region.DataSetName, region);
                }
                return result;
            }

            /// <summary>
            /// Common position, margin, size, location and style fields apply to every sub-item.
            /// Extras are then chosen by runtime type through as casts, so a failed cast or an
            /// absent nested part falls back to an empty sequence.
            /// </summary>
            private static IEnumerable<ExpressionInfo> ItemFields(MapSubItem item)
            {
                if (item == null)
                {
                    return Enumerable.Empty<ExpressionInfo>();
                }
                // Order: margins and z-index, size, location, style, dockable settings, then
                // title, color scale, distance scale, legend and viewport parts; at most one of
                // the last five matches a given item.
                var result = Fields(item.ZIndex, item.BottomMargin, item.TopMargin, item.RightMargin,
                    item.LeftMargin, item.BottomMargin).Concat(MapOrDefault(item.MapSize,
                        size => Fields(size.Width, size.Height, size.Unit)) ?? Enumerable.Empty<ExpressionInfo>())
                    .Concat(MapOrDefault(item.MapLocation,
                        location => Fields(location.Left, location.Top, location.Unit)) ?? Enumerable.Empty<ExpressionInfo>())
                    .Concat(Fields(item.Style))
                    .Concat(MapOrDefault(item as MapDockableSubItem,
                        t => Fields(t.ActionInfo).Concat(Fields(t.Position, t.DockOutsideViewport, t.Hidden,
                            t.ToolTip))) ?? Enumerable.Empty<ExpressionInfo>())
                    .Concat(MapOrDefault(item as MapTitle,
                        t => Fields(t.Text, t.Angle, t.TextShadowOffset)) ?? Enumerable.Empty<ExpressionInfo>())
                    .Concat(MapOrDefault(item as MapColorScale,
                        t => (MapOrDefault(t.MapColorScaleTitle,
                                tt => Fields(tt.Style).Concat(Fields(tt.Caption))) ??
                             Enumerable.Empty<ExpressionInfo>())
                            .Concat(Fields(t.NoDataText, t.RangeGapColor, t.HideEndLabels, t.LabelBehavior,
                                t.LabelPlacement, t.LabelFormat, t.LabelInterval, t.ColorBarBorderColor,
                                t.TickMarkLength))) ?? Enumerable.Empty<ExpressionInfo>())
                    .Concat(MapOrDefault(item as MapDistanceScale,
                        t => Fields(t.ScaleColor, t.ScaleBorderColor)) ?? Enumerable.Empty<ExpressionInfo>())
                    .Concat(MapOrDefault(item as MapLegend,
                        l => (MapOrDefault(l.MapLegendTitle,
                                    t => Fields(t.Style).Concat(Fields(t.Caption, t.TitleSeparator, t.TitleSeparatorColor))) ??
                                Enumerable.Empty<ExpressionInfo>())
                            .Concat(Fields(l.TextWrapThreshold, l.EquallySpacedItems,
                                l.InterlacedRowsColor, l.InterlacedRows, l.AutoFitTextDisabled, l.Layout))) ?? Enumerable.Empty<ExpressionInfo>())
                    .Concat(MapOrDefault(item as MapViewport,
                        p => GridLinesFields(p.MapParallels)
                            .Concat(GridLinesFields(p.MapMeridians)).Concat(ViewFields(p.MapView))
                            .Concat(MapOrDefault(p.MapLimits,
                                t => Fields(t.MinimumX, t.MinimumY, t.MaximumX, t.MaximumY)) ?? Enumerable.Empty<ExpressionInfo>()).Concat(Fields(
                                p.GridUnderContent, p.ContentMargin, p.SimplificationResolution,
                                p.MinimumZoom, p.MaximumZoom, p.ProjectionCenterY, p.ProjectionCenterX,
                                p.MapProjection, p.MapCoordinateSystem))) ?? Enumerable.Empty<ExpressionInfo>());
                return result;
            }

            /// <summary>
            /// Shared by parallels and meridians; a missing grid-lines element contributes nothing.
            /// </summary>
            private static IEnumerable<ExpressionInfo> GridLinesFields(MapGridLines lines)
            {
                if (lines == null)
                {
                    return Enumerable.Empty<ExpressionInfo>();
                }
                return Fields(lines.Style).Concat(Fields(lines.LabelPosition, lines.ShowLabels, lines.Interval,
                    lines.Hidden));
            }

            private static IEnumerable<ExpressionInfo> ViewFields(MapView view)
            {
                if (view == null)
                {
                    return Enumerable.Empty<ExpressionInfo>();
                }
                // Every view adds its zoom. A custom view also adds its center, and an element
                // view adds its layer name and each binding pair's field name and expression.
                return Fields(view.Zoom)
                    .Concat(MapOrDefault(view as MapCustomView, t => Fields(t.CenterX, t.CenterY)) ?? Enumerable.Empty<ExpressionInfo>())
                    .Concat(MapOrDefault(view as MapElementView,
                        t => Fields(t.LayerName).Concat(
                            t.MapBindingFieldPairs.SelectMany(p => Fields(p.FieldName, p.BindingExpression)))) ?? Enumerable.Empty<ExpressionInfo>());
            }

            private static ExpressionInfo[] LayerFields(IEnumerable<MapVectorLayer> layers)
            {
                // Flattens the fields of each layer in a group and de-duplicates them into an
                // array. Build uses this array both as the region's content fields and for its
                // member.
                return layers.SelectMany(layer => Fields(LayerFields(layer))).Uniq();
            }
        }
    }
}
