/*
 * Selecting view that also exposes its adorner locations as a list of points.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAdornerSelectingView : ISelectingView, IView, IQueryInterface
    {
        List<IPoint> _getAdornerLocations();
    }
}
