/*
 * Creates a _LineCartesianCoordinateSystemView over the given layout view through the
 * coordinate-system plugin interface, or returns null when no layout view is given.
 */
using DataVisualization.models;

namespace DataVisualization.plugins
{
    class _LineCartesianCoordinateSystemPlugin : ICoordinateSystemPlugin
    {
        public _CoordinateSystemView create(_LayoutView layoutView)
        {
            if (layoutView != null)
            {
                _CoordinateSystemView cs = new _LineCartesianCoordinateSystemView(layoutView);
                return cs;
            }
            return null;
        }
    }
}
