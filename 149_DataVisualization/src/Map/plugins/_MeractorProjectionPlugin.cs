/*
 * Projection factory registered as Meractor that returns a new MercatorProjection on every create
 * call.
 */
using DataVisualization.Map.models;

namespace DataVisualization.Map.plugins
{
    class _MeractorProjectionPlugin : IProjectionPlugin
    {
        public models.IProjection create()
        {
            return new MercatorProjection();
        }
    }
}
