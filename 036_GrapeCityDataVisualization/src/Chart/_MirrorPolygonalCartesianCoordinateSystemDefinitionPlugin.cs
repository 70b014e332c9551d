/*
 * Plugin that turns the "MirrorCartesianPolygonal" type key into a mirror polygonal definition,
 * and is used through the shared _defaultPlugin instance. _buildCoordinateSystemDefinition creates
 * a new definition on each matching call, and queryInterface exposes the plugin only as a
 * definition builder.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorPolygonalCartesianCoordinateSystemDefinitionPlugin : ICoordinateSystemDefinitionBuilder, IQueryInterface, IPlugin
    {
        public _MirrorPolygonalCartesianCoordinateSystemDefinitionPlugin()
        {
            name = "MirrorPolygonalCartesianCoordinateSystemDefinition";
            this.type = _MirrorPolygonalCartesianCoordinateSystemDefinition._type;
            // Priority sits two above _plotsLayoutPolicyPluginMaxPriority, the same offset the
            // other mirror definition plugins use.
            this.priority = _SeriesLayoutPolicyUtility._plotsLayoutPolicyPluginMaxPriority + 2;
        }
        public static readonly _MirrorPolygonalCartesianCoordinateSystemDefinitionPlugin _defaultPlugin = new _MirrorPolygonalCartesianCoordinateSystemDefinitionPlugin();

        public ICoordinateSystemDefinition _buildCoordinateSystemDefinition(
            IPlotListLayoutDefinition layoutDefinition,
            string type,
            HAlign? hAlign,
            VAlign? vAlign)
        {
            // Exact, case-sensitive match against the definition's key; any other type, null
            // included, falls through to return null.
            if (type == _MirrorPolygonalCartesianCoordinateSystemDefinition._type)
            {
                return new _MirrorPolygonalCartesianCoordinateSystemDefinition(layoutDefinition, hAlign, vAlign);
            }

            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            // Only this exact name yields the plugin; "IPlugin" and all other names get null.
            if (name == "ICoordinateSystemDefinitionBuilder")
                return this;

            return null;
        }
    }
}
