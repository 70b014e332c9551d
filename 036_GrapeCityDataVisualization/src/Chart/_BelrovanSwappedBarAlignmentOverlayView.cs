
/*
 * Overlay view for swapped-bar alignment labels that passes everything to its base.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _BelrovanSwappedBarAlignmentOverlayView : _BaseDataLabelOverlayView<IPlotView,IDataLabelDefinition>
    {
        public _BelrovanSwappedBarAlignmentOverlayView( IPlotView plotView, IDataLabelDefinition definition ) : base( plotView, definition )
        {
        }
    }
}
