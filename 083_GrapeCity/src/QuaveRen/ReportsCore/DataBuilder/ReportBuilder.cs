/*
 * Gathers the ExpressionInfo values found in map layers, spatial data, spatial elements,
 * templates, markers and appearance rules. Each method passes the properties shared by the base
 * type to Fields, then tries each subtype with an `as` cast and hands the result to MapOrDefault,
 * and joins all the pieces with Concat. Where a method checks its input for null, it returns an
 * empty sequence for null. LayerFields calls SpatialDataFields, so a layer's spatial data is
 * covered in its result.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	internal static partial class ReportBuilder
	{
		private static partial class Map
		{
			/// <summary>
			/// Collects a layer's zoom, visibility and transparency expressions, its spatial data,
			/// and both sides of every binding field pair. The point, line and polygon branches
			/// differ only in the extra rules listed: points add size, marker and aggregation,
			/// lines add size, and polygons have only the colour rule.
			/// </summary>
			private static IEnumerable<ExpressionInfo> LayerFields(MapVectorLayer layer)
			{
				// Each `as` cast yields null unless the layer is that subtype, and that value is
				// what MapOrDefault receives.
				return Concat(
					Fields(
						layer.VisibilityMode,
						layer.MinimumZoom,
						layer.MaximumZoom,
						layer.Transparency),
					SpatialDataFields(
						layer.MapSpatialData),
					layer.MapBindingFieldPairs.SelectMany(p => Fields(p.BindingField, p.Value)),
					MapOrDefault(layer as MapPointLayer, l => Fields(
						l.SelectionFieldValues,
						l.SelectedStyle,
						l.SelectedLabelStyle,
						l.SelectedActionInfo,
						l.ColorRule,
						l.SizeRule,
						l.MarkerRule,
						l.EnablePointAggregation)),
					MapOrDefault(layer as MapLineLayer, l => Fields(
						l.SelectionFieldValues,
						l.SelectedStyle,
						l.SelectedLabelStyle,
						l.SelectedActionInfo,
						l.ColorRule,
						l.SizeRule)),
					MapOrDefault(layer as MapPolygonLayer, l => Fields(
						l.SelectionFieldValues,
						l.SelectedStyle,
						l.SelectedLabelStyle,
						l.SelectedActionInfo,
						l.ColorRule))
				);
			}

			/// <summary>
			/// ctx is used only by the MapSpatialDataSet branch; LayerFields omits it, so that
			/// branch falls back to Context.None.
			/// </summary>
			private static IEnumerable<ExpressionInfo> SpatialDataFields(
				MapSpatialData data,
				Context ctx = null)
			{
				// Guard needed because the subtype casts below would otherwise all see null.
				if (data == null)
				{
					return Enumerable.Empty<ExpressionInfo>();
				}

				return Concat(
					MapOrDefault(
						data as MapShapefile,
						d => Fields(
							d.MapShapefileType,
							d.Source,
							d.SpatialField,
							d.DbColumnType)),
					MapOrDefault(
						data as MapSpatialDataRegion,
						d => Fields(
							d.MapSpatialElementTemplate,
							d.SpatialField,
							d.ParentRegionValue,
							d.RegionDataVisibilityCondition,
							d.Points,
							d.ElementTemplate,
							d.PointRules,
							d.MarkerTemplate,
							d.Markers,
							d.DataSetName,
							d.UseSharedDataCoordinates,
							d.LockDataCoordinates,
							d.RegionDataElementOutput,
							d.EnableLegend)),
					MapOrDefault(
						data as MapSpatialDataSet,
						d => Fields(
							d.MapFields,
							d.ElementTemplate,
							d.PointsFields,
							d.ItemsCollection,
							d.LockDataCoordinates,
							(ctx ?? Context.None).WithBaseSource(data.GetType()),
							d.SpatialField,
							d.DataMember,
							d.EnableLegend
						)
					)
				);
			}

			/// <summary>
			/// A null rules object yields nothing; otherwise the size, colour and marker rules are
			/// each visited through AppearanceRuleFields, which handles a missing rule itself.
			/// </summary>
			private static IEnumerable<ExpressionInfo> PointRulesFields(MapPointRules rules) =>
				rules == null
					? Enumerable.Empty<ExpressionInfo>()
					: Concat(
						AppearanceRuleFields(rules.MapSizeRule),
						AppearanceRuleFields(rules.MapColorRule),
						AppearanceRuleFields(rules.MapMarkerRule));

			/// <summary>
			/// Unlike the other helpers, this method has no null guard, so element and its
			/// MapFields must be non-null.
			/// </summary>
			private static IEnumerable<ExpressionInfo> ElementFields(MapSpatialElement element) =>
				Concat(
					element.MapFields.SelectMany(Fields),
					MapOrDefault(
						element as MapPoint,
						e => Fields(
							e.X,
							e.Y,
							e.Longitude,
							e.Latitude)),
					MapOrDefault(
						element as MapLine,
						e => Fields(
							e.Points)),
					MapOrDefault(
						element as MapPolygon,
						e => Fields(
							e.Points))
				);

			/// <summary>
			/// The marker image goes through MapOrDefault because it may be absent, while the style
			/// is passed straight to Fields.
			/// </summary>
			private static IEnumerable<ExpressionInfo> MarkerFields(MapMarker marker) =>
				marker == null
					? Enumerable.Empty<ExpressionInfo>()
					: Concat(
						Fields(marker.MapMarkerStyle),
						MapOrDefault(marker.MapMarkerImage, Fields));

			/// <summary>
			/// Shared template properties such as style, action, offsets, label and tooltip come
			/// first, followed by the Value or marker image of the matching template subtype.
			/// </summary>
			private static IEnumerable<ExpressionInfo> TemplateFields(MapSpatialElementTemplate template)
			{
				return template == null
					? Enumerable.Empty<ExpressionInfo>()
					: Concat(
						Fields(template.Style),
						Fields(template.ActionInfo),
						Fields(
							template.Hidden,
							template.OffsetX,
							template.OffsetY,
							template.Label,
							template.ToolTip,
							template.DataElementLabel),
						MapOrDefault(
							template as MapPointTemplate,
							t => Fields(
								t.Value)),
						MapOrDefault(
							template as MapLineTemplate,
							t => Fields(
								t.Value)),
						MapOrDefault(
							template as MapPolygonTemplate,
							t => Fields(
								t.Value)),
						MapOrDefault(
							template as MapMarkerTemplate,
							t => Fields(
								t.MapMarkerImage))
					);
			}

			/// <summary>
			/// Bucketing values common to all rules come first. Each subtype check is separate, so
			/// an object that is more than one of these types adds the fields of each.
			/// </summary>
			private static IEnumerable<ExpressionInfo> AppearanceRuleFields(MapAppearanceRule rule) =>
				rule == null
					? Enumerable.Empty<ExpressionInfo>()
					: Concat(
						Fields(
							rule.DataValue,
							rule.DistributionType,
							rule.BucketCount,
							rule.StartValue,
							rule.EndValue),
						MapOrDefault(
							rule as MapColorRule,
							r => Fields(
								r.Field)),
						MapOrDefault(
							rule as MapColorPaletteRule,
							r => Fields(
								r.Color)),
						MapOrDefault(
							rule as MapColorRangeRule,
							r => Fields(
								r.MaximumColor,
								r.MinimumColor,
								r.StepOptionsDefined)),
						MapOrDefault(
							rule as MapCustomColorRule,
							r => Fields(
								r.Values)),
						MapOrDefault(
							rule as MapSizeRule,
							r => Fields(
								r.Unit,
								r.Width,
								r.Height,
								r.MaximumSize,
								r.MinimumSize)),
						MapOrDefault(
							rule as MapMarkerRule,
							r => Fields(
								r.MapMarkerTemplates))
					);
		}
	}
}
