/*
 * Collects every expression a map vector layer can hold, so that the report builder knows which
 * fields the layer's data depends on. LayerFields is the entry point: it gathers the layer's own
 * settings, then its spatial data, binding pairs and the parts that belong to its point, line or
 * polygon subtype. Those parts go down through templates, rules, markers and single spatial
 * elements. Each helper returns a sequence that Concat joins, and helpers that take a nullable
 * object return an empty sequence for null.
 */
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	using System.Collections.Generic;
	using System.Linq;
	using Enterprise.Data.DataEngine.Expressions;
	using PageReportModel;

	public static partial class ReportBuilder
	{
		private static partial class Map
		{
			/// <summary>
			/// Each as-cast below is null unless the layer is that subtype, and MapOrDefault
			/// receives that null. A point layer therefore adds its template, point rules and
			/// points, while the line and polygon branches get null. Polygon layers add both a
			/// polygon template and a center-point template with its own point rules.
			/// </summary>
			private static IEnumerable<ExpressionInfo> LayerFields(MapVectorLayer layer) => Concat(
				Fields(layer.VisibilityMode, layer.MinimumZoom, layer.MaximumZoom,
					layer.Transparency),
				SpatialDataFields(layer.MapSpatialData),
				layer.MapBindingFieldPairs.SelectMany(a => Fields(a.FieldName, a.BindingExpression)),
				MapOrDefault(layer as MapPointLayer, t => Concat(
					TemplateFields(t.MapPointTemplate),
					PointRulesFields(t.MapPointRules),
					t.MapPoints.SelectMany(ElementFields))),
				MapOrDefault(layer as MapLineLayer, t => Concat(
					TemplateFields(t.MapLineTemplate),
					MapOrDefault(t.MapLineRules, r => Concat(
						AppearanceRuleFields(r.MapSizeRule),
						AppearanceRuleFields(r.MapColorRule))),
					Fields(t.MapLines.SelectMany(ElementFields)))),
				MapOrDefault(layer as MapPolygonLayer, t => Concat(
					MapOrDefault(t.MapPolygonRules, r => AppearanceRuleFields(r.MapColorRule)),
					TemplateFields(t.MapPolygonTemplate),
					TemplateFields(t.MapCenterPointTemplate),
					PointRulesFields(t.MapCenterPointRules),
					t.MapPolygons.SelectMany(ElementFields))));

			/// <summary>
			/// LayerFields calls this without a context, so ctx stays null there. A spatial data
			/// set then adds only its spatial field and none of its data set's fields.
			/// </summary>
			private static IEnumerable<ExpressionInfo> SpatialDataFields(MapSpatialData data, Context ctx = null)
			{
				if (data == null)
					return Enumerable.Empty<ExpressionInfo>();
				// At most one of the three casts is non-null for a given object. A spatial data
				// object of any other type falls through all three.
				return Concat(
					MapOrDefault(data as MapShapefile, CollectShapefileFields),
					MapOrDefault(data as MapSpatialDataRegion, CollectSpatialDataRegionFields),
					MapOrDefault(data as MapSpatialDataSet, ds => GetSpatialFields(ds, ctx))
				);
			}

			private static IEnumerable<ExpressionInfo> CollectShapefileFields(MapShapefile shapefile) => Fields(shapefile.MapFieldNames);

			private static IEnumerable<ExpressionInfo> CollectSpatialDataRegionFields(MapSpatialDataRegion dataRegion) => Fields(dataRegion.VectorData);

			/// <summary>
			/// The data set's fields (when a context is given) and its spatial field; a spatial field
			/// given as a plain name, such as Shape, becomes "=Fields!Shape.Value".
			/// </summary>
			private static IEnumerable<ExpressionInfo> GetSpatialFields(MapSpatialDataSet dataSet, Context ctx)
			{
				// A null SpatialField stays null and is still placed in the array passed to
				// Concat. A field already marked as an expression is used as it stands.
				var spatialField = dataSet.SpatialField == null ? null
					: dataSet.SpatialField.IsExpression ? dataSet.SpatialField
					: ExpressionInfo.FromString($"=Fields!{dataSet.SpatialField.Expression}.Value");
				// When ctx is null, the ?. call gives null as the first argument to Concat. The
				// data set name is cast to string before the lookup.
				return Concat(ctx?.GetDataSetFields((string)dataSet.DataSetName), new[] { spatialField }).Uniq();
			}

			private static IEnumerable<ExpressionInfo> PointRulesFields(MapPointRules rules)
			{
				if (rules == null)
					return Enumerable.Empty<ExpressionInfo>();
				return Concat(
					AppearanceRuleFields(rules.MapSizeRule),
					AppearanceRuleFields(rules.MapColorRule),
					AppearanceRuleFields(rules.MapMarkerRule)
				);
			}

			private static IEnumerable<ExpressionInfo> ElementFields(MapSpatialElement element)
			{
				// Fields come from every name/value pair on the element. After that come the
				// subtype's flags for using a custom template, along with that custom template's
				// fields.
				return Concat(
					element.MapFields.SelectMany(t => Fields(t.Name, t.Value)),
					MapOrDefault(element as MapPoint, t => Concat(
						Fields(t.UseCustomPointTemplate),
						TemplateFields(t.MapPointTemplate))),
					MapOrDefault(element as MapLine, t => Concat(
						Fields(t.UseCustomLineTemplate),
						TemplateFields(t.MapLineTemplate))),
					MapOrDefault(element as MapPolygon, t => Concat(
						Fields(t.UseCustomPolygonTemplate, t.UseCustomCenterPointTemplate),
						TemplateFields(t.MapPolygonTemplate),
						TemplateFields(t.MapCenterPointTemplate)))
				);
			}

			private static IEnumerable<ExpressionInfo> MarkerFields(MapMarker marker)
			{
				if (marker == null)
					return Enumerable.Empty<ExpressionInfo>();
				// The image's five settings are read only when a MapMarkerImage is present.
				return Concat(
					Fields(marker.MapMarkerStyle),
					MapOrDefault(marker.MapMarkerImage, t => Fields(t.Source, t.Value, t.MIMEType, t.TransparentColor, t.ResizeMode))
				);
			}

			private static IEnumerable<ExpressionInfo> TemplateFields(MapSpatialElementTemplate template)
			{
				if (template == null)
					return Enumerable.Empty<ExpressionInfo>();
				// Style, ActionInfo and the shared template settings are read for all templates.
				// Then subtype branches add their own size, width, scale or offset settings. A
				// marker template also takes in its marker's fields.
				return Concat(
					Fields(template.Style),
					Fields(template.ActionInfo),
					Fields(template.Hidden, template.OffsetX, template.OffsetY, template.Label, template.ToolTip, template.DataElementLabel),
					MapOrDefault(template as MapPointTemplate, t => Fields(t.Size, t.LabelPlacement)),
					MapOrDefault(template as MapLineTemplate, t => Fields(t.Width, t.LabelPlacement)),
					MapOrDefault(template as MapPolygonTemplate, t => Fields(t.ScaleFactor, t.CenterPointOffsetX, t.CenterPointOffsetY, t.ShowLabel, t.LabelPlacement)),
					MapOrDefault(template as MapMarkerTemplate, t => MarkerFields(t.MapMarker))
				);
			}

			private static IEnumerable<ExpressionInfo> AppearanceRuleFields(MapAppearanceRule rule)
			{
				if (rule == null)
					return Enumerable.Empty<ExpressionInfo>();
				// The shared DataValue, DistributionType, BucketCount, StartValue and EndValue are
				// read for every rule. The subtype branches then add color, palette, size or
				// marker settings. For a marker rule, the fields of each of its markers are
				// gathered through MarkerFields.
				return Concat(
					Fields(rule.DataValue, rule.DistributionType, rule.BucketCount, rule.StartValue, rule.EndValue),
					MapOrDefault(rule as MapColorRule, t => Fields(t.ShowInColorScale)),
					MapOrDefault(rule as MapColorPaletteRule, t => Fields(t.Palette)),
					MapOrDefault(rule as MapColorRangeRule, t => Fields(t.StartColor, t.MiddleColor, t.EndColor)),
					MapOrDefault(rule as MapCustomColorRule, t => Fields(t.MapCustomColors)),
					MapOrDefault(rule as MapSizeRule, t => Fields(t.StartSize, t.EndSize)),
					MapOrDefault(rule as MapMarkerRule, t => t.MapMarkers.SelectMany(MarkerFields))
				);
			}
		}
	}
}
