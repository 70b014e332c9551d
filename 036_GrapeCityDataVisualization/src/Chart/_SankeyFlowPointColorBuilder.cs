/*
 * Works out the color of each Sankey flow and caches it on the flow view, so the work runs only
 * while the cached `_color` is null. The plot's flow color mode picks the rule. Default asks the
 * plot's value color provider to map the flow weight to a color, and falls back to a color from a
 * flow or plot-area color iterator. Source and Target take the palette color of that end's node.
 * Gradient turns the two node palette colors into a two-stop gradient through
 * `_createFlowGradientColor`, which is public so the flow style builder can reuse it.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyFlowPointColorBuilder : _PointColorBuilder<ISankeyFlowView>, ISankeyFlowPointColorBuilder
    {
        /// <summary>
        /// Any view that is not an `ISankeyFlowView` raises `ParameterSankeyFlowViewInvalid` rather
        /// than yielding null, so later code can rely on a real flow view.
        /// </summary>
        protected override ISankeyFlowView _toPointView(IPointView pointView)
        {
            if (pointView is ISankeyFlowView)
                return (ISankeyFlowView)pointView;
            throw new RuntimeError(ErrorCode.ParameterSankeyFlowViewInvalid);
        }

        protected override IColor _calculateColor(ISankeyFlowView pointView)
        {
            IColor pointColor = pointView._color;
            // When `_calcPointColor` returns null, as in Target mode with no target node, nothing
            // is stored, so the calculation runs again on the next call.
            if (pointColor == null)
            {
                pointColor = _calcPointColor(pointView);
                pointView._color = pointColor;
            }
            return pointColor;
        }

        private IColor _calcPointColor(ISankeyFlowView pointView)
        {
            IColor pointColor = null;
            // The mode is read from the plot's flow options on every call; a mode outside the four
            // handled values leaves the color null.
            SankeyColorMode colorMode = pointView._getSankeyPlotView()._getSankeyPlotDefinition()._getSankeyPlotConfigOption().flow.colorMode;
            if (colorMode == SankeyColorMode.Default)
            {
                pointColor = _calcColorByWeight(pointView);
                // The weight-based color is null only when the plot has no value encodings, so the
                // iterator is used just in that case; caching means each flow takes one color from
                // it.
                if (pointColor == null)
                    pointColor = _getColorIterator(pointView._getSankeyPlotView())._next(true);
            }
            else if (colorMode == SankeyColorMode.Source)
                pointColor = pointView._getSourceNodeView()._paletteColor;
            else if (colorMode == SankeyColorMode.Target)
                pointColor = _getTargetModeColor(pointView._getTargetNodeView());
            else if (colorMode == SankeyColorMode.Gradient)
                pointColor = _getGradientModeColor(pointView._getSourceNodeView(), pointView._getTargetNodeView());
            return pointColor;
        }

        private IColorIterator _getColorIterator(ISankeyPlotView plotView)
        {
            // A flow-specific iterator on the plot definition wins; otherwise the plot area's
            // iterator is shared with the plot area.
            IColorIterator iterator = plotView._getSankeyPlotDefinition()._flowColorIterator();
            if (iterator == null)
                iterator = plotView._getLayoutView()._getPlotAreaView()._colorIterator;
            return iterator;
        }

        private IColor _calcColorByWeight(ISankeyFlowView pointView)
        {
            ISankeyPlotView plotView = pointView._getSankeyPlotView();
            IValueColorProvider colorProvider = plotView._getSankeyPlotDefinition()._flowValueColorProvider;
            var valueEncodings = plotView._getSankeyPlotDefinition()._encodingsDefinition._valueEncodingDefinitions;
            // Only the first value encoding is consulted, and it is treated as an aggregate
            // encoding to reach its data field.
            if (valueEncodings.Count > 0)
            {
                var dataField = (valueEncodings.get(0) as IAggregateValueEncodingDefinition)._getDataFieldDefinition()._dataField;
                double? weight = pointView._weight;
                var colorValue = _DataValueTypeUtil._createDataValueType(weight);
                // For a date-typed measure the weight is rewrapped as a `Date`, so the color
                // provider maps it as a date value; a null weight keeps the generic wrapper.
                if (dataField is IDateDataField)
                {
                    if (weight != null)
                        colorValue = new Date(weight, null);
                }
                return colorProvider._colorWithValue(colorValue);
            }
            // Returning null here is the signal for `_calcPointColor` to fall back to the color
            // iterator.
            return null;
        }

        protected virtual IColor _getTargetModeColor(ISankeyNodeView targetNode)
        {
            if (targetNode != null)
                return targetNode._paletteColor;
            return null;
        }

        protected virtual IColor _getGradientModeColor(ISankeyNodeView sourceNode, ISankeyNodeView targetNode)
        {
            // Both node palette colors must exist; if either is missing no gradient is made and
            // the result is null.
            if (targetNode != null)
            {
                var sourceColor = sourceNode._paletteColor;
                var targetColor = targetNode._paletteColor;
                if (sourceColor != null && targetColor != null)
                {
                        return _createFlowGradientColor(sourceColor, targetColor);
                }
            }
            return null;
        }

        public IColor _createFlowGradientColor(IColor sourceColor, IColor targetColor)
        {
            // Pattern colors cannot be blended, so the source color is used unchanged.
            if (sourceColor is IPatternColor || targetColor is IPatternColor)
            {
                return sourceColor;
            }
            // A CSS source joins its color to the target's first stop, and the gradient kind
            // follows the target. For example, red into a radial target whose first stop is blue
            // gives a radial red-to-blue gradient.
            if (sourceColor is ICssColor)
            {
                if (targetColor is ICssColor)
                    return _createLinearGradientColor(((ICssColor)sourceColor).color, ((ICssColor)targetColor).color);
                else if (targetColor is ILinearGradientColor)
                    return _createLinearGradientColor(((ICssColor)sourceColor).color, ((ILinearGradientColor)targetColor).colorStops.get(0).color);
                else if (targetColor is IRadialGradientColor)
                    return _createRadialGradientColor(((ICssColor)sourceColor).color, ((IRadialGradientColor)targetColor).colorStops.get(0).color);
            }
            else if (sourceColor is ILinearGradientColor)
            {
                // Linear and radial gradients are not mixed: the source gradient is kept as it is.
                if (targetColor is IRadialGradientColor)
                    return sourceColor;
                // Same-kind gradients join the source's last stop to the target's first stop. For
                // example, source stops [red, orange] and target [blue, green] give orange to
                // blue.
                if (targetColor is ILinearGradientColor)
                    return _createLinearGradientColor(((ILinearGradientColor)sourceColor).colorStops.get(((ILinearGradientColor)sourceColor).colorStops.Count - 1).color, ((ILinearGradientColor)targetColor).colorStops.get(0).color);
                if (targetColor is ICssColor)
                    return _createLinearGradientColor(((ILinearGradientColor)sourceColor).colorStops.get(((ILinearGradientColor)sourceColor).colorStops.Count - 1).color, ((ICssColor)targetColor).color);
            }
            else if (sourceColor is IRadialGradientColor)
            {
                if (targetColor is ILinearGradientColor)
                    return sourceColor;
                if (targetColor is IRadialGradientColor)
                    return _createRadialGradientColor(((IRadialGradientColor)sourceColor).colorStops.get(((IRadialGradientColor)sourceColor).colorStops.Count - 1).color, ((IRadialGradientColor)targetColor).colorStops.get(0).color);
                if (targetColor is ICssColor)
                    return _createRadialGradientColor(((IRadialGradientColor)sourceColor).colorStops.get(((IRadialGradientColor)sourceColor).colorStops.Count - 1).color, ((ICssColor)targetColor).color);
            }
            // Any pairing not matched above, such as a CSS source with another color type as
            // target, also keeps the source color.
            return sourceColor;
        }

        private ILinearGradientColor _createLinearGradientColor(string startColor, string endColor)
        {
            List<IColorStop> colorStops = new List<IColorStop>()
            {
                new _ColorStop(startColor, 0),
                new _ColorStop(endColor, 1)
            };
            // Two stops at offsets 0 and 1 run from start to end at 90 degrees.
            return _LinearGradientColor._fromDegree(90, colorStops);
        }

        private IRadialGradientColor _createRadialGradientColor(string startColor, string endColor)
        {
            List<IColorStop> colorStops = new List<IColorStop>()
            {
                new _ColorStop(startColor, 0),
                new _ColorStop(endColor, 1)
            };
            var pos = new _Point(50, 50);
            double r = 50;
            // The start and end circles share center (50, 50) and radius 50, so the gradient
            // differs only in its stops.
            return new _RadialGradientColor(pos, r, pos, r, colorStops);
        }
    }
}
