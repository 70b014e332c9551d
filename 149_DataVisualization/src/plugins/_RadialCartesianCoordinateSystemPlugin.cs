/*
 * Creates a _RadialCartesianCoordinateSystemView over the given layout view through the
 * coordinate-system plugin interface, or returns null when no layout view is given.
 */
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization.plugins
{
    class _RadialCartesianCoordinateSystemPlugin : ICoordinateSystemPlugin
    { 
        public _CoordinateSystemView create(_LayoutView layoutView) {

            if (layoutView != null)
            {
                _CoordinateSystemView cs = new _RadialCartesianCoordinateSystemView(layoutView);

                return cs;
            }
            return null;
        }
    }
}
