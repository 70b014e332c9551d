/*
 * Collects the ExpressionInfo values held in each part of a map report item, so the builder can
 * reach every expression a map uses. Each method takes one model object, passes its
 * expression-bearing properties to Fields and joins the groups with Concat into one sequence.
 * Optional nested parts such as titles, limits and rule sets go through MapOrDefault with a
 * selector. Child collections are flattened with SelectMany over per-element helpers. The methods
 * shown keep no state of their own and need no calling order.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	internal static partial class ReportBuilder
	{
		#region Map

		private static partial class Map
		{
			public static IEnumerable<ExpressionInfo> MapDockableSubItem(PageReportModel.MapDockableSubItem t) => Concat(
				Fields(t.ActionInfo),
				Fields(
					t.Position, t.DockOutsideViewport, t.Hidden, t.ToolTip));

			public static IEnumerable<ExpressionInfo> MapTitle(PageReportModel.MapTitle t) => Fields(
				t.Text, t.Angle, t.TextShadowOffset);

			/// <summary>
			/// The title is reached only through the MapOrDefault selector, which gathers its Style
			/// and then its Caption; the scale's own label, gap and color-bar settings follow.
			/// </summary>
			public static IEnumerable<ExpressionInfo> MapColorScale(PageReportModel.MapColorScale t) => Concat(
				MapOrDefault(
					t.MapColorScaleTitle,
					_tt => Concat(
						Fields(_tt.Style),
						Fields(_tt.Caption))),
				Fields(
					t.NoDataText, t.RangeGapColor, t.HideEndLabels, t.LabelBehavior, t.LabelPlacement, t.LabelFormat, t.LabelInterval, t.ColorBarBorderColor, t.TickMarkLength));

			public static IEnumerable<ExpressionInfo> MapDistanceScale(PageReportModel.MapDistanceScale t) => Fields(
				t.ScaleColor, t.ScaleBorderColor);

			public static IEnumerable<ExpressionInfo> MapLegend(PageReportModel.MapLegend l) => Concat(
				MapOrDefault(
					l.MapLegendTitle,
					_t => Concat(
						Fields(_t.Style),
						Fields(_t.Caption, _t.TitleSeparator, _t.TitleSeparatorColor))),
				Fields(
					l.TextWrapThreshold, l.EquallySpacedItems, l.InterlacedRowsColor, l.InterlacedRows, l.AutoFitTextDisabled, l.Layout));

			/// <summary>
			/// Parallels and meridians both go through GridLinesFields, and the view goes through
			/// ViewFields. The limits contribute their four bounds through MapOrDefault. The
			/// viewport's zoom, projection and margin settings come last.
			/// </summary>
			public static IEnumerable<ExpressionInfo> MapViewport(PageReportModel.MapViewport p) => Concat(
				GridLinesFields(p.MapParallels),
				GridLinesFields(p.MapMeridians),
				ViewFields(p.MapView),
				MapOrDefault(
					p.MapLimits,
					_t => Fields(_t.MinimumX, _t.MinimumY, _t.MaximumX, _t.MaximumY)),
				Fields(
					p.GridUnderContent, p.ContentMargin, p.SimplificationResolution, p.MinimumZoom, p.MaximumZoom, p.ProjectionCenterY, p.ProjectionCenterX, p.MapProjection, p.MapCoordinateSystem));

			public static IEnumerable<ExpressionInfo> MapCustomView(PageReportModel.MapCustomView t) => Fields(
				t.CenterX, t.CenterY);

			/// <summary>
			/// Each binding pair adds its FieldName and then its BindingExpression after the
			/// LayerName group. An empty pair list adds nothing. MapBindingFieldPairs has no
			/// MapOrDefault guard, so a null list makes SelectMany throw ArgumentNullException.
			/// </summary>
			public static IEnumerable<ExpressionInfo> MapElementView(PageReportModel.MapElementView t) => Concat(
				Fields(t.LayerName),
				t.MapBindingFieldPairs.SelectMany(p => Fields(
					p.FieldName, p.BindingExpression)));

			/// <summary>
			/// The expressions from LayerFields are passed through Fields again rather than
			/// returned as they are.
			/// </summary>
			public static IEnumerable<ExpressionInfo> MapVectorLayer(PageReportModel.MapVectorLayer layer) => Fields(LayerFields(layer));

			public static IEnumerable<ExpressionInfo> MapBindingFieldPair(PageReportModel.MapBindingFieldPair a) => Fields(
				a.FieldName, a.BindingExpression);

			/// <summary>
			/// The template comes first, then the point rules, then each point in MapPoints through
			/// ElementFields.
			/// </summary>
			public static IEnumerable<ExpressionInfo> MapPointLayer(PageReportModel.MapPointLayer t) => Concat(
				TemplateFields(t.MapPointTemplate),
				PointRulesFields(t.MapPointRules),
				t.MapPoints.SelectMany(ElementFields));

			/// <summary>
			/// The rules use MapOrDefault with MapLineRules as the selector. The flattened line
			/// elements are also wrapped in Fields, unlike the point and polygon layers.
			/// </summary>
			public static IEnumerable<ExpressionInfo> MapLineLayer(PageReportModel.MapLineLayer t) => Concat(
				TemplateFields(t.MapLineTemplate),
				MapOrDefault(
					t.MapLineRules,
					MapLineRules),
				Fields(t.MapLines.SelectMany(ElementFields)));

			/// <summary>
			/// Polygons carry a second, center-point template and point rules. These use the same
			/// TemplateFields and PointRulesFields helpers as the point layer.
			/// </summary>
			public static IEnumerable<ExpressionInfo> MapPolygonLayer(PageReportModel.MapPolygonLayer t) => Concat(
				MapOrDefault(
					t.MapPolygonRules,
					MapPolygonRules),
				TemplateFields(t.MapPolygonTemplate),
				TemplateFields(t.MapCenterPointTemplate),
				PointRulesFields(t.MapCenterPointRules),
				t.MapPolygons.SelectMany(ElementFields));

			/// <summary>
			/// Size-rule expressions come before color-rule expressions, and both are read with
			/// AppearanceRuleFields.
			/// </summary>
			public static IEnumerable<ExpressionInfo> MapLineRules(PageReportModel.MapLineRules r) => Concat(
				AppearanceRuleFields(r.MapSizeRule),
				AppearanceRuleFields(r.MapColorRule));

			/// <summary>
			/// Only the color rule is read here, since this rule set is handled with MapColorRule
			/// alone.
			/// </summary>
			public static IEnumerable<ExpressionInfo> MapPolygonRules(PageReportModel.MapPolygonRules r) => AppearanceRuleFields(r.MapColorRule);

			public static IEnumerable<ExpressionInfo> MapShapefile(PageReportModel.MapShapefile shapefile) => Fields(
				shapefile.MapFieldNames);

			public static IEnumerable<ExpressionInfo> MapSpatialDataRegion(PageReportModel.MapSpatialDataRegion dataRegion) => Fields(
				dataRegion.VectorData);

			public static IEnumerable<ExpressionInfo> MapField(PageReportModel.MapField t) => Fields(
				t.Name, t.Value);

			public static IEnumerable<ExpressionInfo> MapPoint(PageReportModel.MapPoint t) => Concat(
				Fields(t.UseCustomPointTemplate),
				TemplateFields(t.MapPointTemplate));

			public static IEnumerable<ExpressionInfo> MapLine(PageReportModel.MapLine t) => Concat(
				Fields(t.UseCustomLineTemplate),
				TemplateFields(t.MapLineTemplate));

			/// <summary>
			/// Both custom-template flags come first, then the polygon template and the
			/// center-point template, in that order.
			/// </summary>
			public static IEnumerable<ExpressionInfo> MapPolygon(PageReportModel.MapPolygon t) => Concat(
				Fields(
					t.UseCustomPolygonTemplate, t.UseCustomCenterPointTemplate),
				TemplateFields(t.MapPolygonTemplate),
				TemplateFields(t.MapCenterPointTemplate));

			public static IEnumerable<ExpressionInfo> MapMarkerImage(PageReportModel.MapMarkerImage t) => Fields(
				t.Source, t.Value, t.MIMEType, t.TransparentColor, t.ResizeMode);

			public static IEnumerable<ExpressionInfo> MapPointTemplate(PageReportModel.MapPointTemplate t) => Fields(
				t.Size, t.LabelPlacement);

			public static IEnumerable<ExpressionInfo> MapLineTemplate(PageReportModel.MapLineTemplate t) => Fields(
				t.Width, t.LabelPlacement);

			public static IEnumerable<ExpressionInfo> MapPolygonTemplate(PageReportModel.MapPolygonTemplate t) => Fields(
				t.ScaleFactor, t.CenterPointOffsetX, t.CenterPointOffsetY, t.ShowLabel, t.LabelPlacement);

			/// <summary>
			/// Only the nested marker is read, via MarkerFields; the template adds no fields of its
			/// own.
			/// </summary>
			public static IEnumerable<ExpressionInfo> MapMarkerTemplate(PageReportModel.MapMarkerTemplate t) => MarkerFields(t.MapMarker);

			public static IEnumerable<ExpressionInfo> MapColorRule(PageReportModel.MapColorRule t) => Fields(t.ShowInColorScale);

			/// <summary>
			/// Only Palette is gathered here; ShowInColorScale is collected by MapColorRule.
			/// </summary>
			public static IEnumerable<ExpressionInfo> MapColorPaletteRule(PageReportModel.MapColorPaletteRule t) => Fields(t.Palette);
		}
		#endregion
	}
}
