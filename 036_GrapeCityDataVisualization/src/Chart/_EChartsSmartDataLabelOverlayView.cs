/*
 * Creates, lays out and draws smart data labels for a plot. Radial bar points that have a label
 * get a _BelrovanEChartsDataLabelView; other points fall back to the definition. Layout is applied
 * only to bar cartesian plots. Drawing runs only when the context asks for labels, and labels that
 * the layout marked as overlapping are left out.
 */
using GrapeCity.DataVisualization.Options;
using static GrapeCity.DataVisualization.TypeScript.ArrayExtension;

namespace GrapeCity.DataVisualization.Chart
{
    public class _EChartsSmartDataLabelOverlayView : _BaseDataLabelOverlayView<IPlotView, IDataLabelDefinition>
    {
        public _EChartsSmartDataLabelOverlayView(IPlotView plotView, IDataLabelDefinition definition) : base(plotView,
            definition)
        {
        }

        protected override IDataLabelView _createDataLabelView(IPointView point)
        {
            var dataLabel = point._dataLabel();
            if (point is IBarRadialCartesianPointView && dataLabel != null)
            {
                var radialPoint = point as IBarRadialCartesianPointView;
                // The as cast yields null when the point's text option is not a smart data label
                // option.
                var echartsTextOption = radialPoint.text as IBelrovanRadialPlotSmartDataLabelOption;
                return new _BelrovanEChartsDataLabelView(radialPoint, dataLabel, echartsTextOption);
            }

            return _definition._getDataLabelView(point);
        }

        private IPlotDataLabelViewListLayoutPolicy _createDataLabelViewListLayoutPolicy()
        {
            var plotView = _ownerView;
            if (plotView is ICartesianPlotView)
            {
                if (plotView is IBarCartesianPlotView)
                {
                    var cartesianView = plotView as IBarCartesianPlotView;
                    var echartsTextOption = plotView._dataPointDataLabelOption() as IBelrovanRadialPlotSmartDataLabelOption;
                    return new _EChartsSmartDataLabelViewLayout(cartesianView, echartsTextOption);
                }
            }

            // Returning null makes _layoutContent skip layout, so labels on other plot types keep
            // their existing positions.
            return null;
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            var layout = _createDataLabelViewListLayoutPolicy();
            if (layout != null)
            {
                layout._layoutDataLabelViewList(render, _labelViews(), context);
            }
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            if (context._renderLabel)
            {
                var dataLabelsRender = _ownerView._getDataLabelsRender();
                // Only labels whose overlap flag is false are passed to the plot's data label
                // renderer.
                var visibleLabels = _labelViews().filter(a => a._getOverlap() == false);
                dataLabelsRender._render(render, visibleLabels, context);
            }
        }
    }
}
