/*
 * Registers the map module's coordinate system, plots and projections with their plugin
 * registries. Each is registered only if its name is still free, so calling registry again adds
 * nothing and keeps any existing registration for that name.
 */
using DataVisualization.Map.plugins;
using DataVisualization.plugins;

namespace DataVisualization.Map.plugins {
    class Registry
    {
        /// <summary>
        /// 注册服务
        /// </summary>
        public static void registry()
        {
            if (!DataVisualization.plugins.Utils.hasRegisteredCoordinateSystem("Geography"))
            {
                DataVisualization.plugins.Utils.registerCoordinateSystem("Geography", new _GeographyCoordinateSystemPlugin());
            }
            if (!DataVisualization.plugins.Utils.hasRegisteredPlot("Map"))
            {
                DataVisualization.plugins.Utils.registerPlot("Map", new _MapPlotPlugin());
            }
            if (!DataVisualization.plugins.Utils.hasRegisteredPlot("Scatter"))
            {
                DataVisualization.plugins.Utils.registerPlot("Scatter", new _MapScatterPlotPlugin());
            }
            // registerProjection reports Plugin_IsRegistered for a name that is already taken;
            // this check avoids that.
            if (!plugins.Utils.hasRegisteredProjection("AlbersUsa"))
            {
                plugins.Utils.registerProjection("AlbersUsa", new _AlbersUSAProjectionPlugin());
            }
            if (!plugins.Utils.hasRegisteredProjection("Meractor"))
            {
                plugins.Utils.registerProjection("Meractor", new _MeractorProjectionPlugin());
            }
            if (!plugins.Utils.hasRegisteredProjection("Albers"))
            {
                plugins.Utils.registerProjection("Albers", new _AlbersProjectionPlugin());
            }
        }
    }
}
