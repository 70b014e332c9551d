using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using IMapImageLocator = GrapeCity.QuaveRen.Rendering.Components.Interfaces.IMapImageLocator;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class MapLineLayer : MapVectorLayer
	{
		private readonly PageReportModel.MapLineLayer _layer;
		private readonly IExpressionEvaluatorService _layerScope;
		private readonly Lazy<ColorRule> _colorRule;
		private readonly Lazy<MapSizeSequence> _sizeRule;

		public MapLineLayer(
			PageReportModel.MapLineLayer layer,
			IExpressionEvaluatorService layerScope,
			ISpatialDataProvider dataProvider,
			IStyleFactory styleFactory,
			IMapImageLocator imageLocator,
			IActionFactory actionFactory,
			Lazy<double> shadowIntensity)
			: base(layer, layerScope, dataProvider, styleFactory, imageLocator, actionFactory, shadowIntensity)
		{
			_layer = layer;
			_layerScope = layerScope;
			// Rules are built on first use and cached, so one layer evaluates them once; with no
			// rules block both stay null.
			_colorRule = new Lazy<ColorRule>(() => _layer.MapLineRules == null ? null : CreateRule(_layer.MapLineRules.MapColorRule, layerScope));
			_sizeRule = new Lazy<MapSizeSequence>(() => _layer.MapLineRules == null ? null : CreateRule(_layer.MapLineRules.MapSizeRule, layerScope));
		}

		private ColorRule ColorRule => _colorRule.Value;
		private MapSizeSequence SizeRule => _sizeRule.Value;

		protected override IMapSpatialElement CreateElement(SpatialData data, int index)
		{
			// We should use data evaluator for the template,
			// even in the case of categorization when the template is spliited into multile instances by category name.
			// Reason: there might have some expression in the template.
			IExpressionEvaluatorService evaluator = data.Scope;
			var pointData = data as IMapPointData;
			var mapLineTemplate = pointData != null ? pointData.Template as MapLineTemplate : null;
			// A line template on the point data means the item was split by category; that
			// template wins and the layer-wide color and size rules are not applied.
			bool useCategorizationInfo = mapLineTemplate != null;
			var template = useCategorizationInfo ? mapLineTemplate : _layer.MapLineTemplate;
			var colorRule = useCategorizationInfo ? null : ColorRule;
			var sizeRule = useCategorizationInfo ? null : SizeRule;

			var style = new Lazy<IStyle>(() =>
				{
					// The factory is called before the null check, so it must accept a null style;
					// when the template has no style the line gets no style at all, not a rule
					// override.
					var baseStyle = StyleFactory.Create(template.Style, evaluator);
					if (template.Style == null)
						return null;
					return new StyleOverride(baseStyle, LookupRuleValue(colorRule, evaluator, baseStyle.BackgroundColor));
				});

			var element = new RenderedMapLine("Line" + index, data.Shape, style,
				new Lazy<bool>(() => evaluator.Evaluate<bool>(template.Hidden)),
				new Lazy<double>(() => evaluator.Evaluate<double>(template.OffsetX, 0d)),
				new Lazy<double>(() => evaluator.Evaluate<double>(template.OffsetY, 0d)),
				new Lazy<Length>(() => LookupRuleValue(sizeRule, evaluator, (Length)evaluator.EvaluateLength(template.Width, "3.75pt"))),
				new Lazy<string>(() => evaluator.Evaluate<string>(template.Label)),
				new Lazy<MapLineLabelPlacement>(() => evaluator.Evaluate<MapLineLabelPlacement>(template.LabelPlacement, MapLineLabelPlacement.Above)),
				new Lazy<string>(() => evaluator.Evaluate<string>(template.ToolTip)),
				Transparency, ShadowIntensity)
			{
				Action = CreateAction(template, evaluator),
				DataElementName = template.DataElementName,
				DataElementOutput = RenderTools.ConvertRdlDataElementOutput(template.DataElementOutput, null),
			};

			// Data values and the label are computed only when the element outputs data, which
			// skips rule evaluation otherwise.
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
				// If there are ranges and I want them to show up, map color_scale_ranges to color_scale_entries and return them.
				if (ColorRule != null && ColorRule.ShowInColorScale)
				{
					var template = _layer.MapLineTemplate;
					var templateStyle = template.Style != null ? StyleFactory.Create(template.Style, _layerScope) : null;
					return ColorRule.Ranges.Select(x => (IMapColorScaleElement)new MapColorScaleElement(x.Start, x.Middle, x.End, templateStyle, x.Value, x.IsScalar));
				}
				return Enumerable.Empty<IMapColorScaleElement>();
			}
		}

		public override IEnumerable<IMapLegendItem> ProcessLegend(IMapLegend legend)
		{
			var template = _layer.MapLineTemplate;
			const MapLegendMarkerStyle markerStyle = MapLegendMarkerStyle.Line;
			var templateStyle = template.Style != null ? StyleFactory.Create(template.Style, _layerScope) : null;
			// Uses the layer scope, not per-item data, so legend markers share one width evaluated
			// from the layer template.
			var scaledLineWidth = _layerScope.EvaluateLength(template.Width, "3.75pt");
			// Union removes duplicate items that both rules may yield for the same legend.
			return
				Enumerable.Empty<IMapLegendItem>()
					.Union(ProcessRule(legend.Name, ColorRule, markerStyle, null, (Length)scaledLineWidth, templateStyle))
					.Union(ProcessRule(legend.Name, SizeRule, markerStyle, null, (Length)scaledLineWidth, templateStyle));
		}

		private IEnumerable<KeyValuePair<string, object>> GetElementDataValues(SpatialData data)
		{
			// Without rules there are no extra data values; each present rule adds its own
			// entries, color first then size.
			if (_layer.MapLineRules == null)
				return Enumerable.Empty<KeyValuePair<string, object>>();

			return
					ProcessRuleDataValue(_layer.MapLineRules.MapColorRule, data.Scope)
					.Concat(ProcessRuleDataValue(_layer.MapLineRules.MapSizeRule, data.Scope));
		}
	}
}
