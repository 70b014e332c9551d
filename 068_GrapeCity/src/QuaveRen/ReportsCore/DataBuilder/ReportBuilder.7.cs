/*
 * Turns a map report item into the regions that the data builder works with. It yields one simple
 * region that holds the expressions the map itself uses, one region per named data region that
 * vector layers point to, and one list per vector layer whose spatial data comes from a dataset.
 * Build gathers expressions from the map's properties, its sub-items and its unbound layers, then
 * removes duplicates. It passes bound layers to BuildDataRegion and spatial datasets to
 * BuildDataSet. Those two ask the context to request a dataset only when topLevel is true.
 */
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	public static partial class ReportBuilder
	{
		static partial class Map
		{
			public static IEnumerable<Region> Build(Context parent, GrapeCity.QuaveRen.PageReportModel.Map map, bool topLevel)
			{
				// Vector layers that name a data region are left out here because their fields go
				// into that region instead; non-vector layers and unbound vector layers stay.
				var mapLayers = from l in map.MapLayers
								let vectorLayer = l as MapVectorLayer
								where vectorLayer == null || string.IsNullOrEmpty(vectorLayer.DataRegionName)
								select l;

				// Any of these sub-items may be null, and ItemFields returns no expressions for a
				// null item.
				var subitems = new MapSubItem[]
				{
					map.MapColorScale,
					map.MapDistanceScale,
					map.MapViewport
				}
				.Concat(map.MapTitles.Cast<MapSubItem>())
				.Concat(map.MapLegends.Cast<MapSubItem>());

				// The child context is used only by the data region and dataset builders; the
				// map's own simple region below does not use it.
				var ctx = parent.MakeChildContext(map);

				var fields = Concat(
					ReportBuilder.Fields(map),
					ReportBuilder.Fields(
						map.TileLanguage,
						map.ShadowIntensity,
						map.TextAntiAliasingQuality,
						map.AntiAliasing),
					ReportBuilder.Fields(map.PageBreak),
					ReportBuilder.Fields(map.ActionInfo),
					ReportBuilder.MapOrDefault(map.MapBorderSkin, skin =>
						ReportBuilder.Fields(
							skin.BackgroundImage,
							skin.BackgroundColor)),
					ReportBuilder.Fields(subitems.SelectMany(ItemFields)),
					ReportBuilder.Fields(mapLayers.SelectMany(l => LayerFields(l)))
				).Uniq();

				// Layers that share a DataRegionName are grouped, so the region gets the merged
				// and deduplicated fields of all of them; two layers naming "R1" give one entry. A
				// name with no matching MapDataRegion gives a null Region, which is filtered out
				// in the return.
				var dataRegions = map.MapLayers.OfType<MapVectorLayer>()
					.Where(l => !string.IsNullOrEmpty(l.DataRegionName))
					.GroupBy(l => l.DataRegionName)
					.Select(g => new
					{
						Region = map.MapDataRegions.FirstOrDefault(r => r.Name == g.Key),
						Fields = LayerFields(g)
					});

				// Each vector layer whose spatial data is a MapSpatialDataSet gets its own list,
				// including layers that are also bound to a data region.
				var spatialDataSets = map.MapLayers.OfType<MapVectorLayer>()
					.Select(l => new
					{
						LayerName = l.Name,
						DataSet = l.MapSpatialData as MapSpatialDataSet
					})
					.Where(x => x.DataSet != null);

				return Concat(
					new Region[] { new SimpleRegion(map.Name, null, new Content(fields)) },
					dataRegions.Where(x => x.Region != null).Select(x => BuildDataRegion(ctx, map, x.Region, x.Fields, topLevel)),
					spatialDataSets.Select(x => BuildDataSet(ctx, map, x.DataSet, topLevel, x.LayerName)));
			}

			static Region BuildDataSet(
				Context ctx,
				GrapeCity.QuaveRen.PageReportModel.Map map,
				MapSpatialDataSet dataSet,
				bool topLevel,
				string layerName)
			{
				var content = new Content(SpatialDataFields(dataSet, ctx));

				// The list name joins the map, layer and dataset names with dots, for example
				// "Map1.Layer1.Shapes". The list has no filters, grouping or sorting and carries
				// only the spatial fields.
				var list = new List(map.Name + "." + layerName + "." + (string)dataSet.DataSetName,
					Content.Empty,
					NoFilters,
					NoGroup,
					NoSort,
					content);

				if (topLevel)
					ctx.RequestDataSet(list, (string)dataSet.DataSetName, dataSet);

				return list;
			}

			static Region BuildDataRegion(Context ctx, GrapeCity.QuaveRen.PageReportModel.Map map, MapDataRegion region, ExpressionInfo[] fields, bool topLevel)
			{
				// The region's content holds the shared fields plus the single child region that
				// BuildMember yields.
				var content = new Content(fields, BuildMember(ctx, region.MapMember, fields));
				var simpleRegion = new SimpleRegion(((string)(map.Name + "." + region.Name)),
					Filters(region.Filters),
					content);

				if (topLevel)
					ctx.RequestDataSet(simpleRegion, region.DataSetName, region);

				return simpleRegion;
			}

			static IEnumerable<Region> BuildMember(Context ctx, MapMember member, ExpressionInfo[] fields)
			{
				var content = new Content(fields);

				// The child region is named after the parent member's unique name, or null when
				// there is no parent member. It carries this member's filters and the same fields
				// array.
				yield return new SimpleRegion(((string)member.ParentMember?.UniqueName), Filters(member.Filters), content);
			}

			/// <summary>
			/// Gathers expressions that every sub-item has, then uses "as" casts so that only the
			/// branch matching the item's actual type adds its specific properties.
			/// </summary>
			static IEnumerable<ExpressionInfo> ItemFields(MapSubItem item)
			{
				if (item == null)
					return Enumerable.Empty<ExpressionInfo>();
				return Concat(
					ReportBuilder.Fields(item.ZIndex, item.BottomMargin, item.TopMargin, item.RightMargin, item.LeftMargin, item.BottomMargin),
					ReportBuilder.MapOrDefault(item.MapSize, size => Fields(size.Width, size.Height, size.Unit)),
					ReportBuilder.MapOrDefault(item.MapLocation, location => Fields(location.Left, location.Top, location.Unit)),
					ReportBuilder.Fields(item.Style),
					ReportBuilder.MapOrDefault(item as MapDockableSubItem, t =>
						Concat(
							ReportBuilder.Fields(t.ActionInfo),
							Fields(t.Position, t.DockOutsideViewport, t.Hidden, t.ToolTip)
						)
					),
					ReportBuilder.MapOrDefault(item as MapTitle, t => Fields(t.Text, t.Angle, t.TextShadowOffset)),
					ReportBuilder.MapOrDefault(item as MapColorScale, t => Concat(
						ReportBuilder.MapOrDefault(t.MapColorScaleTitle, tt => Concat(ReportBuilder.Fields(tt.Style), ReportBuilder.Fields(tt.Caption))),
						Fields(t.NoDataText, t.RangeGapColor, t.HideEndLabels, t.LabelBehavior, t.LabelPlacement, t.LabelFormat, t.LabelInterval, t.ColorBarBorderColor, t.TickMarkLength)
					)),
					ReportBuilder.MapOrDefault(item as MapDistanceScale, t => Fields(t.ScaleColor, t.ScaleBorderColor)),
					ReportBuilder.MapOrDefault(item as MapLegend, l => Concat(
						ReportBuilder.MapOrDefault(l.MapLegendTitle, t =>
							Concat(
								ReportBuilder.Fields(t.Style),
								Fields(t.Caption, t.TitleSeparator, t.TitleSeparatorColor))),
						Fields(l.TextWrapThreshold, l.EquallySpacedItems, l.InterlacedRowsColor, l.InterlacedRows, l.AutoFitTextDisabled, l.Layout))),
					ReportBuilder.MapOrDefault(item as MapViewport, p => Concat(
						GridLinesFields(p.MapParallels),
						GridLinesFields(p.MapMeridians),
						ViewFields(p.MapView),

						ReportBuilder.MapOrDefault(p.MapLimits, t => Fields(t.MinimumX, t.MinimumY, t.MaximumX, t.MaximumY)),
						Fields(
							p.GridUnderContent,
							p.ContentMargin,
							p.SimplificationResolution,
							p.MinimumZoom,
							p.MaximumZoom,
							p.ProjectionCenterY,
							p.ProjectionCenterX,
							p.MapProjection,
							p.MapCoordinateSystem)))
				);
			}

			/// <summary>
			/// Parallels and meridians share this shape; a null grid gives no expressions.
			/// </summary>
			private static IEnumerable<ExpressionInfo> GridLinesFields(MapGridLines lines)
			{
				if (lines == null)
					return Enumerable.Empty<ExpressionInfo>();
				return Concat(
					ReportBuilder.Fields(lines.Style),
					Fields(lines.LabelPosition, lines.ShowLabels, lines.Interval, lines.Hidden));
			}

			/// <summary>
			/// Zoom applies to every view, while center coordinates or the layer and binding pairs
			/// are added only for custom or element views.
			/// </summary>
			private static IEnumerable<ExpressionInfo> ViewFields(MapView view)
			{
				if (view == null)
					return Enumerable.Empty<ExpressionInfo>();
				return
					Concat(
						ReportBuilder.Fields(view.Zoom),
						ReportBuilder.MapOrDefault(view as MapCustomView, t => Fields(t.CenterX, t.CenterY)),
						ReportBuilder.MapOrDefault(view as MapElementView, t => Concat(
							ReportBuilder.Fields(t.LayerName),
							t.MapBindingFieldPairs.SelectMany(p => Fields(p.FieldName, p.BindingExpression)))));
			}

			private static ExpressionInfo[] LayerFields(IEnumerable<MapVectorLayer> layers)
			{
				// Merges the deduplicated fields of several layers into one array, which the data
				// region and its member region then share.
				return layers.SelectMany(layer => ReportBuilder.Fields(LayerFields(layer))).Uniq().ToArray();
			}
		}
	}
}
