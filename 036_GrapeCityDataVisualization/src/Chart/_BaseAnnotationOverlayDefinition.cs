/*
 * Base for annotation overlays that turns an annotation option into an overlay view for a plot.
 * The constructor passes the option's display setting, with PlotView as the fallback, to the base
 * definition and creates a legend definition of the annotation overlay type. _buildOverlayView
 * chooses a view type from the form of pointPath. _getLegendItemsBuilder supplies a fresh
 * annotation legend items builder on each call.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseAnnotationOverlayDefinition<TOption> : _BaseOverlayDefinition<TOption>, IAnnotationOverlayDefinition, ILegendOverlayDefinition where TOption : IAnnotationOverlayOption
    {
        public _BaseAnnotationOverlayDefinition(IPlotDefinition plotDefinition, TOption option) : base(plotDefinition, option, option.display._toNonNullEnum(OverlayDisplay.PlotView))
        {
            _legendOverlayDefinition = new _LegendOverlayDefinition(plotDefinition, LegendType.annotationOverlay);
        }

        public ILegendDefinition _legendOverlayDefinition
        {
            get;
            private set;
        }

        public IAnnotationOverlayOption _getAnnotationOverlayOption()
        {
            return _option;
        }

        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            var pointPath = _option.pointPath;
            // A null or empty pointPath yields no view.
            if (pointPath != null && pointPath != "")
            {
                // The coordinate-value builder is tried before the data-point builder, so a path
                // that both accept gets the coordinate-value view.
                if (_CoordinateValueExpressionBuilder._defaultBuilder._build(pointPath) != null)
                {
                    // Only cartesian plot views that are not text cartesian can host these views;
                    // any other plot view gets null.
                    if (plotView is ITextCartesianPlotView || (!(plotView is ICartesianPlotView)))
                        return null;

                    return new _CoordinateValueCartesianAnnotationOverlayView(plotView as ICartesianPlotView, this);
                }
                else if (_DataPointPointPathExpressionBuilder._defaultBuilder._build(pointPath) != null)
                {
                    if (plotView is ITextCartesianPlotView || (!(plotView is ICartesianPlotView)))
                        return null;

                    return new _CartesianPointAnnotationOverlayView(plotView as ICartesianPlotView, this);
                }
            }

            return null;
        }

        public override IOverlayLegendItemsBuilder _getLegendItemsBuilder()
        {
            return new _AnnotationOverlayLegendItemsBuilder();
        }
    }
}
