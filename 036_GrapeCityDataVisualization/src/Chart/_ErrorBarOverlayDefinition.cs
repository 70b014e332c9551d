/*
 * Overlay definition for error bars: the display mode falls back to inSeries when the option gives
 * none. _buildOverlayView creates an _ErrorBarCartesianOverlayView only for errorBar options on
 * cartesian plots that are not text cartesian plots, and only if the variability calculator
 * builder produces a calculator; otherwise it returns null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    public class _ErrorBarOverlayDefinition :
        _BaseOverlayDefinition<GrapeCity.DataVisualization.Options.IErrorBarOption>,
        IErrorBarOverlayDefinition
    {
        public _ErrorBarOverlayDefinition(IPlotDefinition plotDefinition,
            GrapeCity.DataVisualization.Options.IErrorBarOption option) :
            base(plotDefinition, option, _NativeExtension._toNonNullEnum(option.display, OverlayDisplay.inSeries)) {
        }

        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            if (this._option.type == _OptionType.errorBar)
            {
                if (!(plotView is ITextCartesianPlotView) && plotView is ICartesianPlotView)
                {
                    // The calculator is built from this definition; a null result means no view is
                    // created, rather than a view without a calculator.
                    var builder = new _ErrorBarVaribilityCalculatorBuilder(this);
                    var calculator = builder.build();
                    if (calculator != null)
                        return new _ErrorBarCartesianOverlayView(plotView as ICartesianPlotView, calculator, this);
                }
            }
            return null;
        }
    }
}
