/*
 * Builds the drawable pieces of a map polygon layer: one polygon element with a center-point
 * marker for each spatial data item, plus color-scale entries and legend items. A data item may
 * carry its own polygon or marker template; otherwise the layer's template is used together with
 * the layer's color, size and marker rules. The rules are created once per layer on first use and
 * shared by every element. Most element properties are wrapped in lazy values, so their
 * expressions are evaluated only when read. A small tile class pairs a tile key with its image
 * stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal sealed class MapPolygonLayer : MapVectorLayer
	{
		private readonly PageReportModel.MapPolygonLayer _layer;
		private readonly IExpressionEvaluatorService _layerScope;
		private readonly IImageLocator _imageLocator;
		/// <summary>
		/// Each rule is built on first access and then reused for all elements, the color scale and
		/// the legend. It is null when the layer has no rules section of that kind.
		/// </summary>
		private readonly Lazy<MapColorRule> _colorRule;
		private readonly Lazy<MapColorRule> _centerColorRule;
		private readonly Lazy<MapSizeRule> _centerSizeRule;
		private readonly Lazy<MapMarkerRule> _centerMarkerRule;

		public MapPolygonLayer(
			PageReportModel.MapPolygonLayer layer,
			IExpressionEvaluatorService layerScope,
			ISpatialDataProvider dataProvider,
			IStyleFactory styleFactory,
			IImageLocator imageLocator,
			IActionFactory actionFactory,
			Lazy<double> shadowIntensity)
			: base(layer, layerScope, dataProvider, styleFactory, imageLocator, actionFactory, shadowIntensity)
		{
			_layer = layer;
			_layerScope = layerScope;
			_imageLocator = imageLocator;
			// The null check covers only the rules container. Deferring the work means CreateRule
			// never runs for a layer whose rules are never read.
			_colorRule = Lazy.Expr(() => _layer.MapPolygonRules == null ? null : CreateRule(_layer.MapPolygonRules.MapColorRule, layerScope));
			_centerColorRule = Lazy.Expr(() => _layer.MapCenterPointRules == null ? null : CreateRule(_layer.MapCenterPointRules.MapColorRule, layerScope));
			_centerSizeRule = Lazy.Expr(() => _layer.MapCenterPointRules == null ? null : CreateRule(_layer.MapCenterPointRules.MapSizeRule, layerScope));
			_centerMarkerRule = Lazy.Expr(() => _layer.MapCenterPointRules == null ? null : CreateRule(_layer.MapCenterPointRules.MapMarkerRule, layerScope));
		}

		private MapColorRule ColorRule
		{
			get { return _colorRule.Value; }
		}

		private MapColorRule CenterColorRule
		{
			get { return _centerColorRule.Value; }
		}

		private MapSizeRule CenterSizeRule
		{
			get { return _centerSizeRule.Value; }
		}

		private MapMarkerRule CenterMarkerRule
		{
			get { return _centerMarkerRule.Value; }
		}

		protected override IMapSpatialElement CreateElement(SpatialData data, int index)
		{
			var evaluator = data.Scope;

			var templatedData = data as ITemplatedSpatialData;
			// A template attached to the data item replaces the layer's polygon template for this
			// one element.
			var itemTemplate = templatedData != null ? templatedData.Template as PageReportModel.MapPolygonTemplate : null;
			var hasItemTemplate = itemTemplate != null;
			var template = hasItemTemplate ? itemTemplate : _layer.MapPolygonTemplate;
			// An item-level template turns off the layer color rule, so no rule is passed when the
			// style's color is looked up.
			var colorRule = hasItemTemplate ? null : ColorRule;

			// The rule lookup receives the template style's background color. The resulting style
			// is null when the template defines no Style.
			var style = Lazy.Expr(() => {
				var humanStyle = StyleFactory.Create(template.Style, evaluator);
				return template.Style == null ? null : new RuleStyle(
					humanStyle,
					LookupRuleValue(colorRule, evaluator, humanStyle.BackgroundColor));
			});
			var hidden = Lazy.Expr(() => evaluator.Evaluate<bool>(template.Hidden));
			var offsetX = Lazy.Expr(() => evaluator.Evaluate(template.OffsetX, 0.0));
			var offsetY = Lazy.Expr(() => evaluator.Evaluate(template.OffsetY, 0.0));
			// Unset offsets default to 0.0 and an unset scale factor to 1.0, which leaves the
			// shape unmoved and unscaled.
			var scaleFactor = Lazy.Expr(() => evaluator.Evaluate(template.ScaleFactor, 1.0));
			var label = Lazy.Expr(() => evaluator.Evaluate<string>(template.Label));
			var toolTip = Lazy.Expr(() => evaluator.Evaluate<string>(template.ToolTip));
			var centerPointOffsetX = Lazy.Expr(() => evaluator.Evaluate(template.CenterPointOffsetX, 0.0));
			var centerPointOffsetY = Lazy.Expr(() => evaluator.Evaluate(template.CenterPointOffsetY, 0.0));
			var labelPlacement = Lazy.Expr(() => evaluator.Evaluate(template.LabelPlacement, default(MapPolygonLabelPlacement)));
			// An unset ShowLabel expression counts as Auto before it is mapped to the renderer's
			// visibility enum.
			var showLabel = Lazy.Expr(() => ConvertLabelVisibility(evaluator.Evaluate(template.ShowLabel,
																				  PageReportModel.MapPolygonTemplate.PolygonShowLabel.Auto)));
			// The marker template is chosen separately from the polygon template, so an item can
			// replace one and keep the other. With an item marker template, the center color, size
			// and marker rules are all skipped.
			var markerTemplate = templatedData != null ? templatedData.MarkerTemplate as PageReportModel.MapMarkerTemplate : null;
			var hasMarkerTemplate = markerTemplate != null;
			var polygonTemplate = hasMarkerTemplate ? markerTemplate : _layer.MapCenterPointTemplate;
			var markerColorRule = hasMarkerTemplate ? null : CenterColorRule;
			var markerSizeRule = hasMarkerTemplate ? null : CenterSizeRule;
			// Names come from the index. For example, index 3 gives "PolygonMarker3" for the
			// marker and "Polygon3" for the polygon.
			var marker = CreateMarker($"PolygonMarker{index}", polygonTemplate,
									  evaluator,
									  markerColorRule, markerSizeRule, hasMarkerTemplate ? null : CenterMarkerRule);
			// The marker's action comes from the center-point or marker template, not from the
			// polygon template.
			marker.Action = CreateAction(polygonTemplate, evaluator);

			var element = new MapPolygonElement($"Polygon{index}", data.Shape,
												style, hidden, offsetX, offsetY, scaleFactor,
												showLabel, label, labelPlacement, toolTip,
												centerPointOffsetX, centerPointOffsetY,
												marker,
												Transparency,
												ShadowIntensity);
			element.Action = CreateAction(template, evaluator);
			element.DataElementName = template.DataElementName;
			element.DataElementOutput = RenderTools.ConvertRdlDataElementOutput(template.DataElementOutput, null);
			// The data label and rule data values are evaluated only when the element produces
			// data output.
			if (element.DataElementOutput != DataElementOutput.NoOutput)
			{
				element.DataElementLabel = evaluator.Evaluate<string>(template.DataElementLabel);
				element.Values = this.GetElementDataValues(data);
			}
			return element;
		}

		/// <summary>
		/// The result is empty unless the polygon color rule or the center color rule is set to
		/// show in the color scale. Polygon ranges come first, then center ranges. Both sets use
		/// the layer polygon template's style, evaluated in the layer scope.
		/// </summary>
		public override IEnumerable<IMapColorScaleElement> ColorScaleElements
		{
			get
			{
				IEnumerable<IMapColorScaleElement> result = Enumerable.Empty<IMapColorScaleElement>();
				var polygonTemplate = _layer.MapPolygonTemplate;
				var style = polygonTemplate.Style != null ? StyleFactory.Create(polygonTemplate.Style, _layerScope) : null;
				if (ColorRule != null && ColorRule.ShowInColorScale)
				{
					result = result.Concat(ColorRule.Ranges.Select(x => new MapColorScaleElement(x.Start, x.Middle, x.End, style, x.Value, x.IsScalar)));
				}

				if (CenterColorRule != null && CenterColorRule.ShowInColorScale)
				{
					result = result.Concat(CenterColorRule.Ranges.Select(x => new MapColorScaleElement(x.Start, x.Middle, x.End, style, x.Value, x.IsScalar)));
				}

				return result;
			}
		}

		/// <summary>
		/// The polygon color rule uses a square marker with no image or width. The three
		/// center-point rules share the center marker type, image, width and style. The marker
		/// style defaults to Circle and the width to 5.25pt when they are not set.
		/// </summary>
		public override IEnumerable<IMapLegendItem> ProcessLegend(IMapLegend legend)
		{
			var polygonTemplate = _layer.MapPolygonTemplate;
			var polygonMarkerStyle = MapLegendMarkerStyle.Square;
			var polygonStyle = polygonTemplate.Style != null ? StyleFactory.Create(polygonTemplate.Style, _layerScope) : null;
			var centerTemplate = _layer.MapCenterPointTemplate;
			var centerStyle = centerTemplate.Style != null ? StyleFactory.Create(centerTemplate.Style, _layerScope) : null;
			var centerWidth = _layerScope.EvaluateLength(centerTemplate.Size, "5.25pt");
			var centerMarkerStyle = MapMarkerStyle.Circle;
			IMapMarkerImage centerImage = null;
			if (centerTemplate.MapMarker != null)
			{
				// These expressions are evaluated in the layer scope rather than per item, so
				// legend entries do not vary by data item.
				centerMarkerStyle = _layerScope.Evaluate(centerTemplate.MapMarker.MapMarkerStyle, MapMarkerStyle.Circle);
				var image = centerTemplate.MapMarker.MapMarkerImage;
				if (image != null)
					centerImage = new MapMarkerImage(_imageLocator,
												_layerScope.Evaluate(image.Source, default(ImageSource)),
												_layerScope.Evaluate<string>(image.MIMEType),
												_layerScope.Evaluate(image.Value),
												_layerScope.Evaluate(image.TransparentColor, "Transparent"),
												_layerScope.Evaluate(image.ResizeMode, MapImageResizeMode.AutoFit));
			}
			var centerMarkerType = MapLegendMarker.Convert(centerMarkerStyle);
			var items = Enumerable.Empty<IMapLegendItem>();
			// Union drops legend items that compare equal, so a duplicate item from a later rule
			// is not repeated.
			items = items.Union(ProcessRule(legend.Name, ColorRule, polygonMarkerStyle, null, (string)null, polygonStyle));
			items = items.Union(ProcessRule(legend.Name, CenterColorRule, centerMarkerType, centerImage, centerWidth, centerStyle));
			items = items.Union(ProcessRule(legend.Name, CenterSizeRule, centerMarkerType, centerImage, centerWidth, centerStyle));
			items = items.Union(ProcessRule(legend.Name, CenterMarkerRule, centerMarkerType, centerImage, centerWidth, centerStyle));
			return items;
		}

		/// <summary>
		/// Values are gathered from the rule definitions in a fixed order: polygon color, then
		/// center color, size and marker. Each rule is evaluated in the item's own scope.
		/// </summary>
		private IEnumerable<KeyValuePair<string, object>> GetElementDataValues(SpatialData data)
		{
			var result = _layer.MapPolygonRules == null
						 ? Enumerable.Empty<KeyValuePair<string, object>>()
						 : ProcessRuleDataValue(_layer.MapPolygonRules.MapColorRule, data.Scope);

			// Center-point values are added only when the layer has a center-point rules section.
			if (_layer.MapCenterPointRules != null)
				result = result.Concat(ProcessRuleDataValue(_layer.MapCenterPointRules.MapColorRule, data.Scope))
					.Concat(ProcessRuleDataValue(_layer.MapCenterPointRules.MapSizeRule, data.Scope))
					.Concat(ProcessRuleDataValue(_layer.MapCenterPointRules.MapMarkerRule, data.Scope));

			return result;
		}

		/// <summary>
		/// False maps to Hidden and True maps to Visible. Any value outside the three known cases
		/// throws NotSupportedException.
		/// </summary>
		private MapPolygonLabelVisibility ConvertLabelVisibility(PageReportModel.MapPolygonTemplate.PolygonShowLabel showLabel)
		{
			switch (showLabel)
			{
				case PageReportModel.MapPolygonTemplate.PolygonShowLabel.Auto:
					return MapPolygonLabelVisibility.Auto;
				case PageReportModel.MapPolygonTemplate.PolygonShowLabel.False:
					return MapPolygonLabelVisibility.Hidden;
				case PageReportModel.MapPolygonTemplate.PolygonShowLabel.True:
					return MapPolygonLabelVisibility.Visible;
				default:
					throw new NotSupportedException();
			}
		}
	}
	/// <summary>
	/// Holds one map tile's key and image stream. The private setters keep both values fixed after
	/// construction.
	/// </summary>
	internal sealed class MapTile : IMapTile
	{
		public MapTile(MapTileKey id, System.IO.Stream imageStream)
		{
			this.Id = id;
			this.Image = imageStream;
		}

		public MapTileKey Id { get; private set; }

		public System.IO.Stream Image { get; private set; }
	}
}
