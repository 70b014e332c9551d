/*
 * A cartesian overlay view for a reference band. It gives the band's definition, its start and end
 * values as doubles, its fill colour and a cartesian plot view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IReferenceBandCartesianOverlayView : ICartesianOverlayView
    {
        IReferenceBandDefinition _referenceBandOverlayDefinition();

        double _start();

        double _end();

        IColor _fillColor();
        ICartesianPlotView _getCartesianPlotView();
    }
}
