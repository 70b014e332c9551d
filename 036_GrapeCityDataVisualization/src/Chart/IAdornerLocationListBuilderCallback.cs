/*
 * Declares a callback that, given a view of type TView, builds a list of adorner points.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAdornerLocationListBuilderCallback<TView>
         where TView : IView
    {
        List<IPoint> _buildAdornerLocations(TView view);
    }
}
