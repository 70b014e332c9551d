/*
 * Plugin that builds a mirror radial Cartesian definition when asked for the
 * "MirrorRadialCartesian" type. It is exposed through the shared _defaultPlugin and is reachable
 * via queryInterface only as a definition builder.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorRadialCartesianCoordinateSystemDefinitionPlugin : ICoordinateSystemDefinitionBuilder, IQueryInterface, IPlugin
    {
        public _MirrorRadialCartesianCoordinateSystemDefinitionPlugin()
        {
            name = "MirrorRadialCartesianCoordinateSystemDefinition";
            // This literal must match the one tested in _buildCoordinateSystemDefinition, since
            // neither reads a shared constant.
            this.type = "MirrorRadialCartesian";
            this.priority = _SeriesLayoutPolicyUtility._plotsLayoutPolicyPluginMaxPriority + 2;
        }
        public static readonly _MirrorRadialCartesianCoordinateSystemDefinitionPlugin _defaultPlugin = new _MirrorRadialCartesianCoordinateSystemDefinitionPlugin();

        public ICoordinateSystemDefinition _buildCoordinateSystemDefinition(
            IPlotListLayoutDefinition layoutDefinition,
            string type,
            HAlign? hAlign,
            VAlign? vAlign)
        {
            // Exact, case-sensitive comparison; each matching call makes a new definition with
            // null as its fourth argument, and every other type gets null.
            if (type == "MirrorRadialCartesian")
            {
                return new _MirrorRadialCartesianCoordinateSystemDefinition(layoutDefinition, hAlign, vAlign, null);
            }

            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            // Only this interface name returns the plugin.
            if (name == "ICoordinateSystemDefinitionBuilder")
                return this;

            return null;
        }
    }
}
