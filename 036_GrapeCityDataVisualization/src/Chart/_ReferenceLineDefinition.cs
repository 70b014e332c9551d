/*
 * Defines a reference-line overlay for a plot. It fixes the display mode, using absolute when the
 * option leaves it unset, and creates its own reference-line legend definition. It builds overlay
 * views only for cartesian plots.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ReferenceLineDefinition : _BaseOverlayDefinition<IReferenceLineOverlayOption>, IReferenceLineDefinition
    {
        public ILegendDefinition _legendOverlayDefinition { get; private set; }

        public _ReferenceLineDefinition(IPlotDefinition plotDefinition, IReferenceLineOverlayOption option)
            : base(
             plotDefinition, option, _NativeExtension._toNonNullEnum(option.display, OverlayDisplay.absolute))
        {
            // Each definition gets its own legend definition, typed as a reference-line overlay
            // legend.
            this._legendOverlayDefinition = new _LegendOverlayDefinition(plotDefinition, LegendType.overlayReferenceLine);
        }

        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            // Text cartesian plot views are excluded first. Any other cartesian plot view gets a
            // reference-line view, and every other plot kind gets none.
            if (plotView is ITextCartesianPlotView) return null;
            if (plotView is ICartesianPlotView) return new _ReferenceLineCartesianOverlayView(plotView as ICartesianPlotView, this);
            return null;
        }

        public override IOverlayLegendItemsBuilder _getLegendItemsBuilder()
        {
            return new _ReferenceLineOverlayLegendItemsBuilder();
        }
    }
}
