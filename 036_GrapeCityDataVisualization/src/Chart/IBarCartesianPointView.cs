/*
 * Bar point view that can animate and is a rectangle view; it reports x and y domain values and
 * whether it alternates.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IBarCartesianPointView : ICartesianPointView, IAnimationView, IRectangleView
    {
        bool _isAlternate();
        IDataDomain _getXDomainValues(double? widthRate = null);
        IDataDomain _getYDomainValues();
    }
}
