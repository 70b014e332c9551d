/*
 * Gathers every expression used by a map vector layer into one sequence of ExpressionInfo.
 * LayerFields is the entry point: it takes the layer's own settings, its spatial data source and
 * its binding pairs, then branches on the layer's concrete kind (point, line or polygon). The
 * branches descend through templates, rules, elements and markers, and each helper returns an
 * empty sequence when handed null. Concat joins the pieces, and `as` casts inside MapOrDefault
 * choose the branch, because a cast yields null for any other kind.
 */
namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	using System.Collections.Generic;
	using System.Linq;
	using GrapeCity.Enterprise.Data.Expressions;
	using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

	public static partial class ReportBuilder
	{
		private static partial class Map
		{
			/// <summary>
			/// The layer itself is read directly, so it must not be null; the helpers it calls
			/// handle their own null inputs. Rules, templates and elements follow the shared
			/// settings, so the result order is layer settings first, then the kind-specific parts.
			/// </summary>
			static IEnumerable<ExpressionInfo> LayerFields(PageReportModel.MapVectorLayer layer)
			{
				return Concat(
					Fields(
						layer.VisibilityMode,
						layer.MinimumZoom,
						layer.MaximumZoom,
						layer.Transparency),
					SpatialDataFields(layer.MapSpatialData),
					layer.MapBindingFieldPairs.SelectMany(a => Fields(
						a.FieldName, a.BindingExpression
					)),
					MapOrDefault(layer as PageReportModel.MapPointLayer, t => Concat(
						TemplateFields(t.MapPointTemplate),
						PointRulesFields(t.MapPointRules),
						t.MapPoints.SelectMany(ElementFields)
					)),
					MapOrDefault(layer as PageReportModel.MapLineLayer, t => Concat(
						TemplateFields(t.MapLineTemplate),
						MapOrDefault(t.MapLineRules, r => Concat(
							AppearanceRuleFields(r.MapSizeRule),
							AppearanceRuleFields(r.MapColorRule)
						)),
						Fields(t.MapLines.SelectMany(ElementFields))
					)),
					MapOrDefault(layer as PageReportModel.MapPolygonLayer, t => Concat(
						MapOrDefault(t.MapPolygonRules, r => AppearanceRuleFields(r.MapColorRule)),
						TemplateFields(t.MapPolygonTemplate),
						TemplateFields(t.MapCenterPointTemplate),
						PointRulesFields(t.MapCenterPointRules),
						t.MapPolygons.SelectMany(ElementFields)
					))
				);
			}

			/// <summary>
			/// A spatial source is one of three kinds. A shapefile gives a content and MIME type
			/// expression for each file, a spatial data region gives a name and field for each
			/// spatial field, and a spatial dataset gives its query, value field and shapefile id
			/// field.
			/// </summary>
			static IEnumerable<ExpressionInfo> SpatialDataFields(
				PageReportModel.MapSpatialData data, Context ctx = null)
			{
				if (data == null)
					return Enumerable.Empty<ExpressionInfo>();

				return Concat(
					MapOrDefault(data as PageReportModel.MapShapefile,
						t => t.MapFiles.SelectMany(c => Fields(
							c.Content, c.MIMEType
						))),
					MapOrDefault(data as PageReportModel.MapSpatialDataRegion,
						t => t.MapSpatialFields.SelectMany(c => Fields(
							c.Name, c.SpatialField
						))),
					MapOrDefault(data as PageReportModel.MapSpatialDataSet, t => new[]
					{
						t.Query,
						t.ValueField,
						t.ShapefileIdField,
					})
				);
			}

			/// <summary>
			/// Point rules are reused by point layers and by polygon center points. Any of the
			/// three rules may be null, which AppearanceRuleFields turns into nothing.
			/// </summary>
			static IEnumerable<ExpressionInfo> PointRulesFields(PageReportModel.MapPointRules rules)
			{
				if (rules == null)
					return Enumerable.Empty<ExpressionInfo>();

				return Concat(
					AppearanceRuleFields(rules.MapSizeRule),
					AppearanceRuleFields(rules.MapColorRule),
					AppearanceRuleFields(rules.MapMarkerRule)
				);
			}

			/// <summary>
			/// Each element's own name/value fields come first, then its custom-template flag or
			/// flags and its template. A polygon has two of each because its center point has a
			/// separate template.
			/// </summary>
			static IEnumerable<ExpressionInfo> ElementFields(PageReportModel.MapSpatialElement element)
			{
				return Concat(
					element.MapFields.SelectMany(t => Fields(
						t.Name, t.Value
					)),
					MapOrDefault(element as PageReportModel.MapPoint, t => Concat(
						Fields(t.UseCustomPointTemplate),
						TemplateFields(t.MapPointTemplate))),
					MapOrDefault(element as PageReportModel.MapLine, t => Concat(
						Fields(t.UseCustomLineTemplate),
						TemplateFields(t.MapLineTemplate))),
					MapOrDefault(element as PageReportModel.MapPolygon, t => Concat(
						Fields(
							t.UseCustomPolygonTemplate,
							t.UseCustomCenterPointTemplate),
						TemplateFields(t.MapPolygonTemplate),
						TemplateFields(t.MapCenterPointTemplate)))
				);
			}

			/// <summary>
			/// Markers are reached both from marker templates and from each marker in a marker
			/// rule. The image part is added only when the marker has one.
			/// </summary>
			static IEnumerable<ExpressionInfo> MarkerFields(PageReportModel.MapMarker marker)
			{
				if (marker == null)
					return Enumerable.Empty<ExpressionInfo>();

				return Concat(
					Fields(marker.MapMarkerStyle),
					MapOrDefault(marker.MapMarkerImage, t => Fields(
						t.Source, t.Value, t.MIMEType, t.TransparentColor, t.ResizeMode)));
			}

			/// <summary>
			/// Style, action info and six shared properties are taken from every template, then the
			/// fields of its concrete kind. A marker template reaches its marker through
			/// MarkerFields.
			/// </summary>
			static IEnumerable<ExpressionInfo> TemplateFields(PageReportModel.MapSpatialElementTemplate template)
			{
				if (template == null)
					return Enumerable.Empty<ExpressionInfo>();

				return Concat(
					Fields(template.Style),
					Fields(template.ActionInfo),
					Fields(
						template.Hidden,
						template.OffsetX,
						template.OffsetY,
						template.Label,
						template.ToolTip,
						template.DataElementLabel
					),
					MapOrDefault(template as PageReportModel.MapPointTemplate,
						t => Fields(t.Size, t.LabelPlacement)),
					MapOrDefault(template as PageReportModel.MapLineTemplate,
						t => Fields(t.Width, t.LabelPlacement)),
					MapOrDefault(template as PageReportModel.MapPolygonTemplate,
						t => Fields(t.ScaleFactor,
							t.CenterPointOffsetX,
							t.CenterPointOffsetY,
							t.ShowLabel,
							t.LabelPlacement)),
					MapOrDefault(template as PageReportModel.MapMarkerTemplate,
						t => MarkerFields(t.MapMarker))
				);
			}

			/// <summary>
			/// The five bucket settings are common to every appearance rule. The casts after them
			/// are tested independently, so a rule whose type matches several casts contributes the
			/// fields of each.
			/// </summary>
			static IEnumerable<ExpressionInfo> AppearanceRuleFields(PageReportModel.MapAppearanceRule rule)
			{
				if (rule == null)
					return Enumerable.Empty<ExpressionInfo>();

				return Concat(Fields(
					rule.DataValue,
					rule.DistributionType,
					rule.BucketCount,
					rule.StartValue,
					rule.EndValue),
					MapOrDefault(rule as PageReportModel.MapColorRule,
						t => Fields(t.ShowInColorScale)),
					MapOrDefault(rule as PageReportModel.MapColorPaletteRule,
						t => Fields(t.Palette)),
					MapOrDefault(rule as PageReportModel.MapColorRangeRule,
						t => Fields(t.StartColor, t.MiddleColor, t.EndColor)),
					MapOrDefault(rule as PageReportModel.MapCustomColorRule,
						t => Fields(t.MapCustomColors)),
					MapOrDefault(rule as PageReportModel.MapSizeRule,
						t => Fields(t.StartSize, t.EndSize)),
					MapOrDefault(rule as PageReportModel.MapMarkerRule,
						t => t.MapMarkers.SelectMany(MarkerFields))
				);
			}
		}
	}
}
