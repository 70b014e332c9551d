/*
 * Projection factory that returns a new AlbersProjection on every create call.
 */
using DataVisualization.Map.models;

namespace DataVisualization.Map.plugins
{
    class _AlbersProjectionPlugin : IProjectionPlugin
    {
        public models.IProjection create()
        {
            return new AlbersProjection();
        }
    }
}
