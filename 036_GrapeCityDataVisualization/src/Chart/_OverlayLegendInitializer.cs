/*
 * Builds the items of an overlay legend from the overlays of the plot views that the legend finds
 * related to the plot area. Set-up does nothing, and all work happens in the apply step. That step
 * first initializes the style of every overlay view. A second pass then asks each overlay
 * definition's legend-items builder for item models and appends them to the legend's item list.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _OverlayLegendInitializer : _ItemizedLegendInitializer<_OverlayItemizedLegendDataModel, ILegendDefinition>
    {
        public _OverlayLegendInitializer(IPlotAreaView plotAreaView, _OverlayItemizedLegendDataModel legend, ILegendDefinition definition)
            : base(plotAreaView, legend, definition)
        {
        }

        protected override void _setUp()
        {
        }

        protected override void _apply()
        {
            // This pass initializes the styles of all overlays before _createMarkers builds any
            // legend items.
            foreach (IPlotView plotView in _legend._findRelatedPlotViews(_plotAreaView))
            {
                foreach (IOverlayView overlayView in plotView._getOverlayViews())
                {
                    _initializeMarkerStyle(overlayView);
                }
            }

            _createMarkers(_plotAreaView);
        }

        private void _initializeMarkerStyle(IOverlayView overlayView)
        {
            overlayView._initializeStyle();
        }

        private void _createMarkers(IPlotAreaView plotAreaView)
        {
            // Walks the same related plot views and their overlays in the same order as the style
            // pass in _apply.
            foreach (IPlotView plotView in _legend._findRelatedPlotViews(_plotAreaView))
            {
                foreach (IOverlayView overlayView in plotView._getOverlayViews())
                {
                    List<_ItemizedLegendItemDataModel> markerSeriesLegendItemDataModels = overlayView._getDefinition()._getLegendItemsBuilder()._buildLegendItemDataModels(_legend, overlayView);
                    // A null or empty result from the builder is skipped, so no empty group is
                    // pushed onto the legend's items.
                    if (markerSeriesLegendItemDataModels != null && markerSeriesLegendItemDataModels.Count > 0)
                    {
                        _legend.__items.push(markerSeriesLegendItemDataModels.toArray());
                    }
                }
            }
        }
    }
}
