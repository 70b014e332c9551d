/*
 * Builds the line elements of a map vector layer from spatial data, and also supplies the layer's
 * color-scale entries and legend items. The color and size rules come from the layer's line rules.
 * They are built once, on first use, in the layer scope. Each element's properties are wrapped in
 * lazy evaluations against the data item's own scope, so an expression runs only when the renderer
 * reads it. A data item whose template is a line template uses that template and skips the layer
 * rules. Every other item uses the layer's line template and rules.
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
using MapLineLayerModel = GrapeCity.QuaveRen.PageReportModel.MapLineLayer;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal sealed class MapLineLayer : MapVectorLayer
	{
		private readonly MapLineLayerModel _layer;
		private readonly IExpressionEvaluatorService _layerScope;
		private readonly Lazy<MapColorRule> _colorRule;
		private readonly Lazy<MapSizeRule> _sizeRule;

		public MapLineLayer(MapLineLayerModel layer, IExpressionEvaluatorService layerScope, ISpatialDataProvider dataProvider, IStyleFactory styleFactory, IImageLocator imageLocator, IActionFactory actionFactory, Lazy<double> shadowIntensity)
			: base(layer, layerScope, dataProvider, styleFactory, imageLocator, actionFactory, shadowIntensity)
		{
			_layer = layer;
			_layerScope = layerScope;

			// Both rules stay null when the model has no line rules, and CreateRule runs only the
			// first time a rule is read.
			_colorRule = Lazy.Expr(() =>
				_layer.MapLineRules == null ? null :
				CreateRule(_layer.MapLineRules.MapColorRule, layerScope));
			_sizeRule = Lazy.Expr(() =>
				_layer.MapLineRules == null ? null :
				CreateRule(_layer.MapLineRules.MapSizeRule, layerScope));
		}

		private MapColorRule ColorRule => _colorRule.Value;
		private MapSizeRule SizeRule => _sizeRule.Value;

		protected override IMapSpatialElement CreateElement(SpatialData data, int index)
		{
			// Only templated data whose template is a line template counts as a template line; any
			// other template is treated as none and the layer template is used.
			var line = data is ITemplatedSpatialData templated ? templated.Template as MapLineTemplate : null;
			bool templateLine = line != null;
			line = line ?? _layer.MapLineTemplate;
			var evaluator = data.Scope;
			// Template lines pass a null rule to LookupRuleValue, so layer rules never change
			// their color or width.
			var colorRule = templateLine ? null : ColorRule;
			var sizeRule = templateLine ? null : SizeRule;
			var style = Lazy.Expr(() =>
			{
				var innerStyle = StyleFactory.Create(line.Style, evaluator);
				// The result is null when the line has no style; otherwise the style is wrapped so
				// its background color goes through the color rule lookup.
				return line.Style == null ? null : new RuleStyle(innerStyle, LookupRuleValue(colorRule, evaluator, innerStyle.BackgroundColor));
			});

			var hidden = Lazy.Expr(() => evaluator.Evaluate(line.Hidden));
			var offsetX = Lazy.Expr(() => evaluator.Evaluate(line.OffsetX, (double)0));
			var offsetY = Lazy.Expr(() => evaluator.Evaluate(line.OffsetY, (double)0));
			var labelExpr = Lazy.Expr(() => evaluator.Evaluate(line.Label));
			var tooltip = Lazy.Expr(() => evaluator.Evaluate(line.ToolTip));
			// A width that is not set falls back to "3.75pt" before the size rule lookup.
			var size = Lazy.Expr(() => LookupRuleValue(sizeRule, evaluator, (Length)evaluator.EvaluateLength(line.Width, "3.75pt")));
			var labelPlacement = Lazy.Expr(() => evaluator.Evaluate(line.LabelPlacement, default(MapLineLabelPlacement)));

			// Element names come from the data index, so index 4 gives "Line4".
			var el = new MapLineElement(
				"Line" + index, data.Shape, style,
				hidden, offsetX, offsetY, size,
				labelExpr, labelPlacement,
				tooltip, Transparency, ShadowIntensity)
			{
				Action = CreateAction(line, evaluator),
				DataElementName = line.DataElementName,
				DataElementOutput = line.DataElementOutput.ConvertRdlDataElementOutput()
			};
			// The label and rule data values are evaluated only when the element produces data
			// output.
			if (el.DataElementOutput != DataElementOutput.NoOutput)
			{
				el.DataElementLabel = evaluator.Evaluate(line.DataElementLabel);
				el.Values = GetElementDataValues(data);
			}
			return el;
		}

		public override IEnumerable<IMapColorScaleElement> ColorScaleElements
		{
			get
			{
				// One color-scale entry is made per color-rule range, all sharing the layer
				// template's style evaluated in the layer scope; Select defers building them until
				// the sequence is enumerated.
				if (ColorRule != null && ColorRule.ShowInColorScale)
				{
					var defaultValue = _layer.MapLineTemplate;
					var style = defaultValue.Style != null ? StyleFactory.Create(defaultValue.Style, _layerScope) : null;
					return ColorRule.Ranges.Select(x => new MapColorScaleElement(x.Start, x.Middle, x.End, style, x.Value, x.IsScalar));
				}
				return Enumerable.Empty<IMapColorScaleElement>();
			}
		}

		public override IEnumerable<IMapLegendItem> ProcessLegend(IMapLegend legend)
		{
			var line = _layer.MapLineTemplate;
			const MapLegendMarkerStyle legendMarkerStyle = MapLegendMarkerStyle.Line;

			var style = line.Style != null
				? StyleFactory.Create(line.Style, _layerScope)
				: null;

			// Both rules receive the template width, evaluated once in the layer scope, as the
			// default size for their legend items.
			string defaultSize = _layerScope.EvaluateLength(line.Width, "3.75pt");
			var items1 = Enumerable.Empty<IMapLegendItem>();
			// Union drops items that compare equal, so a legend item returned by both rules
			// appears once.
			items1 = items1.Union(ProcessRule(legend.Name, ColorRule, legendMarkerStyle, null, defaultSize, style));
			items1 = items1.Union(ProcessRule(legend.Name, SizeRule, legendMarkerStyle, null, defaultSize, style));
			return items1;
		}

		private IEnumerable<KeyValuePair<string, object>> GetElementDataValues(SpatialData data)
		{
			// Rule data values are the color rule's values followed by the size rule's, both
			// evaluated in the data item's scope; there are none without line rules.
			if (_layer.MapLineRules == null)
				return Enumerable.Empty<KeyValuePair<string, object>>();
			return
				ProcessRuleDataValue(_layer.MapLineRules.MapColorRule, data.Scope).Concat(
				ProcessRuleDataValue(_layer.MapLineRules.MapSizeRule, data.Scope));

		}
	}
}
