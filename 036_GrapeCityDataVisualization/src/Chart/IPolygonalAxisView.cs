/*
 * A radial axis view that can be linked to another axis view, and that returns a list of angles
 * for a given axis view.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IPolygonalAxisView : IRadialAxisView
    {
        void _setOtherAxisView(IAxisView otherAxisView);

        List<double> __angles(IAxisView axisView);
    }
}
