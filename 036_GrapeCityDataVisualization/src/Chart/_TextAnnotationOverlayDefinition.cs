/*
 * Holds a text group overlay option for one plot and picks the concrete overlay view that renders
 * it. The point path in the option decides the choice. A path that parses as a coordinate-value
 * expression is handled on plain cartesian plots. A path that parses as a data-point expression is
 * handled on text plots or on cartesian plots. Any other combination yields no view, and legend
 * items come from a dedicated text annotation builder.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

// ReSharper disable once InconsistentNaming

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextAnnotationOverlayDefinition : _BaseAnnotationOverlayDefinition<ITextGroupOverlayOption>, ITextAnnotationOverlayDefinition
    {
        public _TextAnnotationOverlayDefinition(IPlotDefinition plotDefinition, ITextGroupOverlayOption option) :
            base(plotDefinition, option)
        {
        }

        public ITextGroupOverlayOption _textGroupOverlayOption()
        {
            return _option;
        }

        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            var option = _textGroupOverlayOption();

            if (option.type == OverlayType.textAnnotation)
            {
                var pathString = option.pointPath;
                // A null or empty path means the annotation has no anchor, so no view is built.
                if (pathString != null && pathString != "")
                {
                    // The coordinate-value parse is tried first; because the data-point parse sits
                    // in an else branch, a path that parses here is never retried as a data-point
                    // path, even when the plot type rejects it.
                    if (_CoordinateValueExpressionBuilder._defaultBuilder._build(pathString) != null)
                    {
                        // Coordinate-anchored text is not offered on text plot views, only on
                        // other cartesian views.
                        if (!(plotView is ITextCartesianPlotView))
                        {
                            if (plotView is ICartesianPlotView)
                            {
                                return new _TextCoordinateCartesianAnnotationOverlayView(plotView as ICartesianPlotView, this);
                            }
                        }
                    }
                    else if (_DataPointPointPathExpressionBuilder._defaultBuilder._build(pathString) != null)
                    {
                        // The text plot test comes before the general cartesian test, so a view
                        // matching both gets the text point view.
                        if (plotView is ITextCartesianPlotView)
                        {
                            return new _TextPointAnnotationOverlayView(plotView as IPlotView, this);
                        }

                        if (plotView is ICartesianPlotView)
                        {
                            return new _CartesianPointTextAnnotationOverlayView(plotView as ICartesianPlotView, this);
                        }
                    }
                }
            }

            return null;
        }

        public override IOverlayLegendItemsBuilder _getLegendItemsBuilder()
        {
            return new _TextAnnotationOverlayLegendItemsBuilder();
        }
    }
}
