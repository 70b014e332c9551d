/*
 * Registers the "sankey-radial" coordinate system. One shared instance answers interface queries
 * for its plugin and definition-builder roles. It builds a _SankeyRadialCoordinateSystemDefinition
 * only when asked for that exact type string, and returns null for any other type.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyRadialCoordinateSystemPlugin : ICoordinateSystemDefinitionBuilder
    {
        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }

        public _SankeyRadialCoordinateSystemPlugin() {
            this.name = "_SankeyRadialCoordinateSystemPlugin";
            this.type = "sankey-radial";
            this.priority = 0;
        }

        public ICoordinateSystemDefinition _buildCoordinateSystemDefinition(
            IPlotListLayoutDefinition layoutDefinition, string type,
            GrapeCity.DataVisualization.Options.HAlign? hAlign, GrapeCity.DataVisualization.Options.VAlign? vAlign)
        {
            // This is an exact, case-sensitive match against the string that
            // _SankeyRadialPlotDefinition._getCoordinateSystemType returns, so the two literals
            // must stay identical.
            if (type == "sankey-radial")
                return new _SankeyRadialCoordinateSystemDefinition(layoutDefinition, type, hAlign, vAlign);
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            // Any other interface name gets null.
            if (name == "IPlugin" || name == "ICoordinateSystemDefinitionBuilder")
                return this;

            return null;
        }

        public static readonly _SankeyRadialCoordinateSystemPlugin _defaultPlugin = new _SankeyRadialCoordinateSystemPlugin();
    }
}
