/*
 * Builds the renderable points of a map point layer, choosing a marker template for each data item
 * and applying the layer's color, size and marker rules. The three rules are built lazily from the
 * layer definition and then shared by element creation, the color scale and the legend. A data
 * item that carries its own marker template gets none of the rules. The color scale and legend use
 * the layer-level template, evaluated in the layer scope rather than any item's scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal sealed class MapPointLayer : MapVectorLayer
	{
		private readonly PageReportModel.MapPointLayer _layer;
		private readonly IExpressionEvaluatorService _layerScope;
		private readonly Lazy<MapColorRule> _colorRule;
		private readonly Lazy<MapSizeRule> _sizeRule;
		private readonly Lazy<MapMarkerRule> _markerRule;
		private readonly IImageLocator _imageLocator;

		public MapPointLayer(PageReportModel.MapPointLayer layer, IExpressionEvaluatorService layerScope, ISpatialDataProvider dataProvider, IStyleFactory styleFactory, IImageLocator imageLocator, IActionFactory actionFactory, Lazy<double> shadowIntensity)
			: base(layer, layerScope, dataProvider, styleFactory, imageLocator, actionFactory, shadowIntensity)
		{
			_layer = layer;
			_layerScope = layerScope;
			_imageLocator = imageLocator;
			// Each rule is built once, on first access, and is null when the layer defines no
			// point rules, so ColorRule, SizeRule and MarkerRule may be null.
			_colorRule = Lazy.Expr(() => _layer.MapPointRules == null ? null : CreateRule(_layer.MapPointRules.MapColorRule, layerScope));
			_sizeRule = Lazy.Expr(() => _layer.MapPointRules == null ? null : CreateRule(_layer.MapPointRules.MapSizeRule, layerScope));
			_markerRule = Lazy.Expr(() => _layer.MapPointRules == null ? null : CreateRule(_layer.MapPointRules.MapMarkerRule, layerScope));
		}

		private MapColorRule ColorRule => _colorRule.Value;
		private MapSizeRule SizeRule => _sizeRule.Value;
		private MapMarkerRule MarkerRule => _markerRule.Value;

		protected override IMapSpatialElement CreateElement(SpatialData data, int index)
		{
			var evaluator = data.Scope;
			// A marker template supplied by the data item takes precedence over the layer's
			// MapPointTemplate.
			var template = data is ITemplatedSpatialData { Template: MapMarkerTemplate spatialDataTemplate }
				? spatialDataTemplate
				: _layer.MapPointTemplate;

			// When the item has its own template, all three rules are passed to CreateMarker as
			// null.
			var hasDataTemplate = data is ITemplatedSpatialData { Template: MapMarkerTemplate };
			MapColorRule colorRule = hasDataTemplate ? null : ColorRule;
			MapSizeRule sizeRule = hasDataTemplate ? null : SizeRule;
			MapMarkerRule markerRule = hasDataTemplate ? null : MarkerRule;

			// These values are evaluated lazily in the item's own scope, and both offsets default
			// to 0.
			var hidden = Lazy.Expr(() => evaluator.Evaluate<bool>(template.Hidden));
			var offsetX = Lazy.Expr(() => evaluator.Evaluate(template.OffsetX, 0d));
			var offsetY = Lazy.Expr(() => evaluator.Evaluate(template.OffsetY, 0d));

			// Names come from the index, so index 3 gives "Point3" with marker "PointMarker3".
			var element = new MapPointElement($"Point{index}", data.Shape, hidden, offsetX, offsetY,
				CreateMarker($"PointMarker{index}", template, data.Scope, colorRule, sizeRule, markerRule),
				Transparency, ShadowIntensity)
			{
				DataElementName = template.DataElementName,
				DataElementOutput = RenderTools.ConvertRdlDataElementOutput(template.DataElementOutput, null)
			};
			// The label and data values are evaluated only when the element produces data output.
			if (element.DataElementOutput != Extensibility.Rendering.Components.DataElementOutput.NoOutput)
			{
				element.DataElementLabel = evaluator.Evaluate<string>(template.DataElementLabel);
				element.Values = GetElementDataValues(data);
			}

			return element;
		}

		public override IEnumerable<IMapColorScaleElement> ColorScaleElements
		{
			get
			{
				// The scale is empty when there is no color rule or the rule is not shown in the
				// color scale.
				if (ColorRule == null || !ColorRule.ShowInColorScale)
					return Enumerable.Empty<IMapColorScaleElement>();

				var template = _layer.MapPointTemplate;
				var style = template.Style == null ? null : StyleFactory.Create(template.Style, _layerScope);
				// Yields one scale entry per color range, and all entries share the layer
				// template's style.
				return ColorRule.Ranges.Select(x => new MapColorScaleElement(x.Start, x.Middle, x.End, style, x.Value, x.IsScalar));
			}
		}

		public override IEnumerable<IMapLegendItem> ProcessLegend(IMapLegend legend)
		{
			var markerTemplate = _layer.MapPointTemplate;
			var style = markerTemplate.Style == null ? null : StyleFactory.Create(markerTemplate.Style, _layerScope);
			// The marker size defaults to 5.25pt when the template gives none.
			var size = _layerScope.EvaluateLength(markerTemplate.Size, "5.25pt");

			// Without a marker definition, the legend uses the default marker style and no image.
			MapMarkerStyle markerStyle = default(MapMarkerStyle);
			IMapMarkerImage image = null;
			if (markerTemplate.MapMarker != null)
			{
				markerStyle = _layerScope.Evaluate(markerTemplate.MapMarker.MapMarkerStyle, default(MapMarkerStyle));
				var imageTemplate = markerTemplate.MapMarker.MapMarkerImage;
				if (imageTemplate != null)
					image = new MapMarkerImage(_imageLocator, _layerScope.Evaluate(imageTemplate.Source, default(ImageSource)), _layerScope.Evaluate<string>(imageTemplate.MIMEType), _layerScope.Evaluate(imageTemplate.Value),
						_layerScope.Evaluate(imageTemplate.TransparentColor, "Transparent"), _layerScope.Evaluate(imageTemplate.ResizeMode, default(MapImageResizeMode)));
			}

			var markerType = MapLegendMarker.Convert(markerStyle);
			var elements = Enumerable.Empty<IMapLegendItem>();

			// Union drops duplicate legend items, so an item produced by more than one rule
			// appears only once.
			elements = elements.Union(
				ProcessRule(legend.Name, ColorRule, markerType, image, (Length)size, style));

			elements = elements.Union(
				ProcessRule(legend.Name, SizeRule, markerType, image, (Length)size, style));

			elements = elements.Union(
				ProcessRule(legend.Name, MarkerRule, markerType, image, (Length)size, style));

			return elements;
		}

		private IEnumerable<KeyValuePair<string, object>> GetElementDataValues(SpatialData data)
		{
			// Without point rules an element carries no rule data values.
			if (_layer.MapPointRules == null)
				return Enumerable.Empty<KeyValuePair<string, object>>();

			// Values are gathered in color, size, marker order, using the item's scope rather than
			// the layer scope.
			return ProcessRuleDataValue(_layer.MapPointRules.MapColorRule, data.Scope)
				.Concat(ProcessRuleDataValue(_layer.MapPointRules.MapSizeRule, data.Scope))
				.Concat(ProcessRuleDataValue(_layer.MapPointRules.MapMarkerRule, data.Scope));
		}
	}
}
