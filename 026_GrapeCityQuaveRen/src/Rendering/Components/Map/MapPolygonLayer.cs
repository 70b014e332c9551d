using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using IMapImageLocator = GrapeCity.QuaveRen.Rendering.Components.Interfaces.IMapImageLocator;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using PolygonShowLabel = GrapeCity.QuaveRen.PageReportModel.MapPolygonTemplate.PolygonShowLabel;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class MapPolygonLayer : MapVectorLayer
    {
        private readonly GrapeCity.QuaveRen.PageReportModel.MapPolygonLayer _layer;
        private readonly IExpressionEvaluatorService _layerScope;
        private readonly IMapImageLocator _imageLocator;
        /// <summary>
        /// Rules are built lazily, at most once per layer; a null value means the layer defines no
        /// rules of that kind.
        /// </summary>
        private readonly Lazy<ColorRule> _colorRule;
        private readonly Lazy<ColorRule> _centerColorRule;
        private readonly Lazy<MapSizeSequence> _centerSizeRule;
        private readonly Lazy<MapMarkerCollection2> _centerMarkerRule;

        public MapPolygonLayer(
            PageReportModel.MapPolygonLayer layer,
            IExpressionEvaluatorService layerScope,
            ISpatialDataProvider dataProvider,
            IStyleFactory styleFactory,
            IMapImageLocator imageLocator,
            IActionFactory actionFactory,
            Lazy<double> shadowIntensity
        ) : base(layer, layerScope, dataProvider, styleFactory, imageLocator, actionFactory, shadowIntensity)
        {
            _layer = layer;
            _layerScope = layerScope;
            _imageLocator = imageLocator;
            // A missing MapPolygonRules or MapCenterPointRules block yields a null rule rather
            // than an exception, and every caller checks for null.
            _colorRule = new Lazy<ColorRule>(() => layer.MapPolygonRules == null ? null : CreateRule(layer.MapPolygonRules.MapColorRule, layerScope));
            _centerColorRule = new Lazy<ColorRule>(() => layer.MapCenterPointRules == null ? null : CreateRule(layer.MapCenterPointRules.MapColorRule, layerScope));
            _centerSizeRule = new Lazy<MapSizeSequence>(() => layer.MapCenterPointRules == null ? null : CreateRule(layer.MapCenterPointRules.MapSizeRule, layerScope));
            _centerMarkerRule = new Lazy<MapMarkerCollection2>(() => layer.MapCenterPointRules == null ? null : CreateRule(layer.MapCenterPointRules.MapMarkerRule, layerScope));
        }

        private ColorRule ColorRule => _colorRule.Value;

        private ColorRule CenterColorRule => _centerColorRule.Value;

        private MapSizeSequence CenterSizeRule => _centerSizeRule.Value;

        private MapMarkerCollection2 CenterMarkerRule => _centerMarkerRule.Value;

        /// <summary>
        /// Builds one polygon element. Everything read from the template is wrapped in Lazy, so
        /// expressions are evaluated only when the renderer asks for them, and each at most once.
        /// </summary>
        protected override IMapSpatialElement CreateElement(SpatialData data, int index)
        {
            var evaluator = data.Scope;
            // A per-shape template supplied by the data takes precedence over the layer template.
            // Layer color rules then do not apply, because that template carries its own styling.
            var dataTemplate = (data as IMapPointData)?.Template as MapPolygonTemplate;
            var useDataTemplate = dataTemplate != null;
            var template = useDataTemplate ? dataTemplate : _layer.MapPolygonTemplate;
            var colorRule = useDataTemplate ? null : ColorRule;

            var style = new Lazy<IStyle>(() =>
            {
                // The base style is created before the null check. When the template has no style,
                // the created style is discarded and the element gets a null style.
                var baseStyle = StyleFactory.Create(template.Style, evaluator);
                if (template.Style == null)
                {
                    return null;
                }

                // The color rule overrides only the background color. The base style's background
                // is passed as the fallback when no rule applies or no range matches.
                return new StyleOverride(baseStyle, LookupRuleValue(colorRule, evaluator, baseStyle.BackgroundColor));
            });
            var hidden = new Lazy<bool>(() => evaluator.Evaluate<bool>(template.Hidden));
            // Offsets default to 0 and the scale factor defaults to 1, so an empty expression
            // leaves the shape unmoved and unscaled.
            var offsetX = new Lazy<double>(() => evaluator.Evaluate<double>(template.OffsetX, 0d));
            var offsetY = new Lazy<double>(() => evaluator.Evaluate<double>(template.OffsetY, 0d));
            var scaleFactor = new Lazy<double>(() => evaluator.Evaluate<double>(template.ScaleFactor, 1d));
            var label = new Lazy<string>(() => evaluator.Evaluate<string>(template.Label));
            var toolTip = new Lazy<string>(() => evaluator.Evaluate<string>(template.ToolTip));
            var centerPointOffsetX = new Lazy<double>(() => evaluator.Evaluate<double>(template.CenterPointOffsetX, 0d));
            var centerPointOffsetY = new Lazy<double>(() => evaluator.Evaluate<double>(template.CenterPointOffsetY, 0d));
            var labelPlacement = new Lazy<MapPolygonLabelPlacement>(() => evaluator.Evaluate(template.LabelPlacement, MapPolygonLabelPlacement.MiddleCenter));
            var labelVisibility = new Lazy<MapPolygonLabelVisibility>(
                () => ConvertLabelVisibility(evaluator.Evaluate(template.ShowLabel, PolygonShowLabel.Auto)));
            // The center marker follows the same precedence as the polygon template. A marker
            // template from the data disables all three center-point rules, not just the color
            // rule.
            var centerMarkerTemplate = (data as IMapPointData)?.MarkerTemplate as MapMarkerTemplate;
            var useTemplate = centerMarkerTemplate != null;
            centerMarkerTemplate = centerMarkerTemplate ?? _layer.MapCenterPointTemplate;
            var centerColorRule = useTemplate ? null : CenterColorRule;
            var centerSizeRule = useTemplate ? null : CenterSizeRule;
            var centerMarkerRule = useTemplate ? null : CenterMarkerRule;
            // Element names are derived from the index, for example index 3 gives "PolygonMarker3"
            // and "Polygon3". They are unique only if indexes are unique within the layer.
            var marker = CreateMarker("PolygonMarker" + index, centerMarkerTemplate, evaluator, centerColorRule, centerSizeRule, centerMarkerRule);
            marker.Action = CreateAction(centerMarkerTemplate, evaluator);
            var pe = new MapPolygonElement(
                "Polygon" + index,
                data.Shape,
                style,
                hidden,
                offsetX,
                offsetY,
                scaleFactor,
                labelVisibility,
                label,
                labelPlacement,
                toolTip,
                centerPointOffsetX,
                centerPointOffsetY,
                marker,
                Transparency,
                ShadowIntensity)
            {
                Action = CreateAction(template, evaluator),
                DataElementName = template.DataElementName,
                DataElementOutput = RenderTools.ConvertRdlDataElementOutput(template.DataElementOutput, null),
            };
            // Label and data values are computed only for elements that produce data output, which
            // avoids rule evaluation for the others.
            if (pe.DataElementOutput != DataElementOutput.NoOutput)
            {
                pe.DataElementLabel = evaluator.Evaluate<string>(template.DataElementLabel);
                pe.Values = GetElementDataValues(data);
            }

            return pe;
        }

        /// <summary>
        /// Both the polygon and the center-point color ranges use the polygon template's style,
        /// evaluated in layer scope rather than per shape.
        /// </summary>
        public override IEnumerable<IMapColorScaleElement> ColorScaleElements
        {
            get
            {
                var elements = Enumerable.Empty<IMapColorScaleElement>();
                var template = _layer.MapPolygonTemplate;
                var style = template.Style != null ? StyleFactory.Create(template.Style, _layerScope) : null;
                // A rule contributes entries only when it exists and is flagged for the color
                // scale. With neither rule present, the result is an empty sequence.
                if (ColorRule != null && ColorRule.ShowInColorScale)
                {
                    elements = elements.Concat(ColorRule.Ranges.Select(x =>
                        new MapColorScaleElement(x.Start, x.Middle, x.End, style, x.Value, x.IsScalar)));
                }

                if (CenterColorRule != null && CenterColorRule.ShowInColorScale)
                {
                    elements = elements.Concat(CenterColorRule.Ranges.Select(x =>
                        new MapColorScaleElement(x.Start, x.Middle, x.End, style, x.Value, x.IsScalar)));
                }

                return elements;
            }
        }

        /// <summary>
        /// Legend items come from the layer templates only. Per-shape data templates do not affect
        /// the legend.
        /// </summary>
        public override IEnumerable<IMapLegendItem> ProcessLegend(IMapLegend legend)
        {
            var template = _layer.MapPolygonTemplate;
            var polygonLegendMarkerStyle = MapLegendMarkerStyle.Rectangle;
            var style = template.Style != null ? StyleFactory.Create(template.Style, _layerScope) : null;
            var markerTemplate = _layer.MapCenterPointTemplate;
            var markerStyle = markerTemplate.Style != null ? StyleFactory.Create(markerTemplate.Style, _layerScope) : null;
            // The marker size defaults to 5.25pt when the template gives no size.
            var markerSize = _layerScope.EvaluateLength(markerTemplate.Size, "5.25pt");
            var legendMarkerStyle = MapMarkerStyle.None;
            IMapMarkerImage markerImage = null;
            if (markerTemplate.MapMarker != null)
            {
                legendMarkerStyle = _layerScope.Evaluate(markerTemplate.MapMarker.MapMarkerStyle, MapMarkerStyle.None);
                var markerImageDef = markerTemplate.MapMarker.MapMarkerImage;
                if (markerImageDef != null)
                {
                    markerImage = new LazyMarkerImage(
                        _imageLocator,
                        _layerScope.Evaluate(markerImageDef.Source, ImageSource.External),
                        _layerScope.Evaluate<string>(markerImageDef.MIMEType),
                        _layerScope.Evaluate(markerImageDef.Value),
                        _layerScope.Evaluate(markerImageDef.TransparentColor, "Transparent"),
                        _layerScope.Evaluate(markerImageDef.ResizeMode, MapImageResizeMode.AutoFit));
                }
            }

            var markerStyleLegend = MapLegendMarkerConverter.Convert(legendMarkerStyle);
            // Union removes duplicate items across the four rules, under the legend items' own
            // equality. Order follows the polygon color rule, then center color, size and marker.
            return Enumerable.Empty<IMapLegendItem>()
                .Union(ProcessRule(legend.Name, ColorRule, polygonLegendMarkerStyle, null, null, style))
                .Union(ProcessRule(legend.Name, CenterColorRule, markerStyleLegend, markerImage, markerSize, markerStyle))
                .Union(ProcessRule(legend.Name, CenterSizeRule, markerStyleLegend, markerImage, markerSize, markerStyle))
                .Union(ProcessRule(legend.Name, CenterMarkerRule, markerStyleLegend, markerImage, markerSize, markerStyle));
        }

        /// <summary>
        /// Data values are taken from the rule definitions, including rules a data template
        /// overrode during rendering. Polygon color values come first, then center color, size and
        /// marker.
        /// </summary>
        private IEnumerable<KeyValuePair<string, object>> GetElementDataValues(SpatialData data)
        {
            IEnumerable<KeyValuePair<string, object>> result;
            if (_layer.MapPolygonRules != null)
            {
                result = ProcessRuleDataValue(_layer.MapPolygonRules.MapColorRule, data.Scope);
            }
            else
            {
                result = Enumerable.Empty<KeyValuePair<string, object>>();
            }

            if (_layer.MapCenterPointRules != null)
            {
                return result
                    .Concat(ProcessRuleDataValue(_layer.MapCenterPointRules.MapColorRule, data.Scope))
                    .Concat(ProcessRuleDataValue(_layer.MapCenterPointRules.MapSizeRule, data.Scope))
                    .Concat(ProcessRuleDataValue(_layer.MapCenterPointRules.MapMarkerRule, data.Scope));
            }

            return result;
        }

        /// <summary>
        /// Any PolygonShowLabel value other than the three mapped ones throws
        /// NotSupportedException.
        /// </summary>
        private MapPolygonLabelVisibility ConvertLabelVisibility(PolygonShowLabel showLabel) =>
            showLabel switch
            {
                PolygonShowLabel.Auto => MapPolygonLabelVisibility.Auto,
                PolygonShowLabel.False => MapPolygonLabelVisibility.Hidden,
                PolygonShowLabel.True => MapPolygonLabelVisibility.Visible,
                _ => throw new NotSupportedException(),
            };
    }
}
