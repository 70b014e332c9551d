/*
 * Definition of a reference band overlay. It takes display from the option, defaulting to All when
 * unset, and pairs it with a line-type legend definition. It builds a Cartesian band view only for
 * Cartesian plot views that are not text plots, and returns null for any other view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ReferenceBandDefinition : 
        _BaseOverlayDefinition<IReferenceBandOverlayOption>, IReferenceBandDefinition
    {
        public ILegendDefinition _legendOverlayDefinition { get; private set; }

        public _ReferenceBandDefinition(
            IPlotDefinition plotDefinition, 
            IReferenceBandOverlayOption option
        ) : base(plotDefinition, option, option.display._toNonNullEnum(OverlayDisplay.All))
        {
            _legendOverlayDefinition = new _LegendOverlayDefinition(plotDefinition, LegendType.Line);
        }

        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            if ((!(plotView is ITextCartesianPlotView ) && (plotView is ICartesianPlotView)))
            {
                return new _ReferenceBandCartesianOverlayView((ICartesianPlotView)plotView, this);
            }

            return null;
        }
    }
}
