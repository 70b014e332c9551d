/*
 * Provides a coordinate system definition builder that creates a radial cartesian definition when
 * asked for the "radialCartesian" type, passing the layout definition and alignments straight
 * through. Any other type gets null. A static default instance is shared, and queryInterface
 * exposes it under the builder and plugin interface names.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _RadialCartesianCoordinateSystemDefinitionPlugin : ICoordinateSystemDefinitionBuilder
    {
        public _RadialCartesianCoordinateSystemDefinitionPlugin() {
            this.name = "RadialCartesian";
            #region
            this.type = "RadialCartesian";
            this.priority = 1;
            #endregion
        }

        public ICoordinateSystemDefinition _buildCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, string type, Options.HAlign? hAlign, Options.VAlign? vAlign)
        {
            #region
            // The comparison is exact and case sensitive, so only the string "radialCartesian"
            // produces a definition.
            if (type == "radialCartesian")
        {
            return new _RadialCartesianCoordinateSystemDefinition(layoutDefinition, hAlign, vAlign);
        }
            return null;
            #endregion
        }

        public static readonly _RadialCartesianCoordinateSystemDefinitionPlugin _defaultPlugin = new _RadialCartesianCoordinateSystemDefinitionPlugin();

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "ICoordinateSystemDefinitionBuilder" || name == "IPlugin")
                return this;
            return null;
        }
    }
}
