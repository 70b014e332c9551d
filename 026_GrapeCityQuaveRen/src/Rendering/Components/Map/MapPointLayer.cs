using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using IMapImageLocator = GrapeCity.QuaveRen.Rendering.Components.Interfaces.IMapImageLocator;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	/// <summary>
	/// Performs rendering of a bound MapPointLayer object.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class MapPointLayer : MapVectorLayer
	{
		private readonly PageReportModel.MapPointLayer _layer;
		private readonly IExpressionEvaluatorService _layerScope;
		private readonly Lazy<ColorRule> _colorRule;
		private readonly Lazy<MapSizeSequence> _sizeRule;
		private readonly Lazy<MapMarkerCollection2> _markerRule;
		private readonly IMapImageLocator _imageLocator;

		/// <summary>
		/// Create a new instance of the MapPointLayer render object.
		/// </summary>
		/// <param name="layer">Object model defines the specifics of layer rendering.</param>
		/// <param name="layerScope">Expression evaluator of the layer.</param>
		/// <param name="dataProvider">Provides access to spatial data.</param>
		/// <param name="styleFactory">Provides completely evaluated report item styles.</param>
		/// <param name="imageLocator">Service for locating the embedded images.</param>
		/// <param name="actionFactory">Creates actions.</param>
		/// <param name="shadowIntensity">The shadow intensity of the control's elements.</param>
		public MapPointLayer(
			PageReportModel.MapPointLayer layer,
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
			_imageLocator = imageLocator;
            // The rules are built only on first use; each is null when the layer has no point
            // rules, so every caller must allow a null rule.
            _colorRule = new Lazy<ColorRule>(() => _layer.MapPointRules == null ? null : CreateRule(_layer.MapPointRules.MapColorRule, layerScope));
			_sizeRule = new Lazy<MapSizeSequence>(() => _layer.MapPointRules == null ? null : CreateRule(_layer.MapPointRules.MapSizeRule, layerScope));
			_markerRule = new Lazy<MapMarkerCollection2>(() => _layer.MapPointRules == null ? null : CreateRule(_layer.MapPointRules.MapMarkerRule, layerScope));
		}

		private ColorRule ColorRule
		{
			get { return _colorRule.Value; }
		}

		private MapSizeSequence SizeRule
		{
			get { return _sizeRule.Value; }
		}

		private MapMarkerCollection2 MarkerRule
		{
			get { return _markerRule.Value; }
		}

		/// <inheritdoc />
		protected override IMapSpatialElement CreateElement(SpatialData data, int index)
		{
			var evaluator = data.Scope;

			MapMarkerTemplate template;
			ColorRule colorRule;
			MapSizeSequence sizeRule;
			MapMarkerCollection2 markerRule;

			// A point that carries its own marker template is drawn from that template alone, and
			// the layer's color, size and marker rules are skipped for it.
			if (data is IMapPointData pointData && pointData.Template is MapMarkerTemplate markerTemplate)
			{
				template = markerTemplate;

				colorRule = null;
				sizeRule = null;
				markerRule = null;
			}
			else
			{
				template = _layer.MapPointTemplate;

				colorRule = ColorRule;
				sizeRule = SizeRule;
				markerRule = MarkerRule;
			}

			// Hidden and offsets are evaluated only when first read, in the scope of this data
			// point; missing offsets default to zero.
			var hidden = new Lazy<bool>(() => evaluator.Evaluate<bool>(template.Hidden));
			var offsetX = new Lazy<double>(() => evaluator.Evaluate(template.OffsetX, 0d));
			var offsetY = new Lazy<double>(() => evaluator.Evaluate(template.OffsetY, 0d));

			var element = new MarkerPointElement(
					"Point" + index,
					data.Shape,
					hidden,
					offsetX,
					offsetY,
					CreateMarker("PointMarker" + index, template, data.Scope, colorRule, sizeRule, markerRule),
					Transparency,
					ShadowIntensity)
			{
				DataElementName = template.DataElementName,
				DataElementOutput = RenderTools.ConvertRdlDataElementOutput(template.DataElementOutput, null),
			};
			// The label expression is evaluated only when the element produces data output, so it
			// never runs for NoOutput points.
			if (element.DataElementOutput != Extensibility.Rendering.Components.DataElementOutput.NoOutput)
				element.DataElementLabel = evaluator.Evaluate<string>(template.DataElementLabel);

			// Data values come from the layer rules even when a point template bypassed them for
			// drawing.
			element.Values = this.GetElementDataValues(data);

			return element;
		}

		/// <inheritdoc />
		public override IEnumerable<IMapColorScaleElement> ColorScaleElements
		{
			get
			{
				// Color scale entries come only from the layer's color rule and only when it is
				// set to show in the color scale; otherwise the sequence is empty.
				if (ColorRule != null && ColorRule.ShowInColorScale)
				{
					var template = _layer.MapPointTemplate;
					// The style is evaluated in the layer scope, not per point, since a scale
					// entry is not tied to one point.
					var style = template.Style != null ? StyleFactory.Create(template.Style, _layerScope) : null;
					return ColorRule.Ranges.Select(x => new MapColorScaleElement(x.Start, x.Middle, x.End, style, x.Value, x.IsScalar));
				}
				return Enumerable.Empty<IMapColorScaleElement>();
			}
		}

		public override IEnumerable<IMapLegendItem> ProcessLegend(IMapLegend legend)
		{
			var template = _layer.MapPointTemplate;
			var style = template.Style != null ? StyleFactory.Create(template.Style, _layerScope) : null;
			// Without a size, legend markers fall back to 5.25pt, which is 7px at 96 dpi.
			var size = _layerScope.EvaluateLength(template.Size, "5.25pt");		// 7px
			var markerStyle = MapMarkerStyle.None;
			IMapMarkerImage image = null;
			if (template.MapMarker != null)
			{
				markerStyle = _layerScope.Evaluate(template.MapMarker.MapMarkerStyle, MapMarkerStyle.None);
				var markerImage = template.MapMarker.MapMarkerImage;
				if (markerImage != null)
				{
					image = new LazyMarkerImage(
						_imageLocator,
						_layerScope.Evaluate(markerImage.Source, ImageSource.External),
						_layerScope.Evaluate<string>(markerImage.MIMEType),
						_layerScope.Evaluate(markerImage.Value),
						_layerScope.Evaluate(markerImage.TransparentColor, "Transparent"),
						_layerScope.Evaluate(markerImage.ResizeMode, MapImageResizeMode.AutoFit));
				}
			}
			// Legend items use the layer template's marker style and image for all three rules;
			// Union also drops duplicate items across the rules.
			var markerStyleConverted = MapLegendMarkerConverter.Convert(markerStyle);
			return
				Enumerable.Empty<IMapLegendItem>()
					.Union(ProcessRule<string>(legend.Name, ColorRule, markerStyleConverted, image, (Length)size, style))
					.Union(ProcessRule<Length>(legend.Name, SizeRule, markerStyleConverted, image, (Length)size, style))
					.Union(ProcessRule<ILegendValue>(legend.Name, MarkerRule, markerStyleConverted, image, (Length)size, style));
		}

		private IEnumerable<KeyValuePair<string, object>> GetElementDataValues(SpatialData data)
		{
			// With no point rules there are no data values to report.
			if (_layer.MapPointRules == null)
				return Enumerable.Empty<KeyValuePair<string, object>>();
			return
				ProcessRuleDataValue(_layer.MapPointRules.MapColorRule, data.Scope)
					.Concat(ProcessRuleDataValue(_layer.MapPointRules.MapSizeRule, data.Scope))
					.Concat(ProcessRuleDataValue(_layer.MapPointRules.MapMarkerRule, data.Scope));
		}
	}
}
