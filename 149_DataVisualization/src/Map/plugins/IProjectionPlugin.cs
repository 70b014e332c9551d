/*
 * A plugin whose create() returns a new IProjection instance.
 */
using DataVisualization.Map.models;

namespace DataVisualization.Map.plugins
{
    internal interface IProjectionPlugin
    {
        IProjection create();
    }
}
