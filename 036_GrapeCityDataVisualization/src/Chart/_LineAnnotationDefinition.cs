/*
 * Line annotation overlay definition: it pairs a line overlay option with a plot. It builds a
 * coordinate line view only for a matching option type on a non-text cartesian plot view, and it
 * supplies a legend item builder for line annotations.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    public class _LineAnnotationDefinition : _BaseAnnotationOverlayDefinition<ILineOverlayOption>,
        ILineAnnotationDefinition, IAnnotationOverlayDefinition, IOverlayDefinition,
        ILegendOverlayDefinition
    {
        public _LineAnnotationDefinition(IPlotDefinition plotDefinition, ILineOverlayOption option) : base(plotDefinition,
            option)
        {
        }

        /// <summary>
        /// Exposes the option held by the base class with its line-specific type.
        /// </summary>
        public ILineOverlayOption _getLineOverlayOption()
        {
            return this._option;
        }

        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            // A view is built only when the option type equals the value from QKsC.RgYce8; any
            // other type returns null.
            if (this._getLineOverlayOption().type == QKsC.RgYce8("15<1/51M=-\"<7==7M;<)&(M#9M8:M%7=.=<&("))
            {
                // Text cartesian views are excluded even though they may also be cartesian.
                if (!(plotView is ITextCartesianPlotView) && plotView is ICartesianPlotView)
                {
                    return new _CartesianLineCoordinateAnnotationOverlayView(plotView as
                    ICartesianPlotView, this);
                }
            }
            return null;
        }

        /// <summary>
        /// Each call returns a new legend items builder.
        /// </summary>
        public override IOverlayLegendItemsBuilder _getLegendItemsBuilder()
        {
            return new _LineAnnotationOverlayLegendItemsBuilder();
        }
    }
}
