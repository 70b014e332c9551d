/*
 * Creates a Geography coordinate system view for the given layout view, or returns null when no
 * layout view is given.
 */
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.plugins;

namespace DataVisualization.Map.plugins
{
    class _GeographyCoordinateSystemPlugin : ICoordinateSystemPlugin
    {
        public _CoordinateSystemView create(_LayoutView layoutView)
        {
            if (layoutView != null)
            {
                return new DataVisualization.Map._GeographyCoordinateSystemView(layoutView);
            }
            return null;
        }
    }
}
