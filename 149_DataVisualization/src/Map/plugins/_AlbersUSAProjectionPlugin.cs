/*
 * Projection factory that returns a new AlbersUsaProjection on every create call.
 */
using DataVisualization.Map.models;

namespace DataVisualization.Map.plugins
{
    class _AlbersUSAProjectionPlugin : IProjectionPlugin
    {
        public models.IProjection create()
        {
            return new AlbersUsaProjection();
        }
    }
}
