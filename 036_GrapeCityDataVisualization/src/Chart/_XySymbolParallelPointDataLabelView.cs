/*
 * Data label view for symbol points of a parallel plot; it passes its point view, content and
 * option straight to the generic XY symbol label base.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _XySymbolParallelPointDataLabelView : _XySymbolPointDataLabelView<ISymbolParallelPointView>
    {
        public _XySymbolParallelPointDataLabelView(ISymbolParallelPointView pointView, IDataLabelContent content, IPlotConfigTextOption option)
            : base(pointView, content, option)
        { }
    }
}
