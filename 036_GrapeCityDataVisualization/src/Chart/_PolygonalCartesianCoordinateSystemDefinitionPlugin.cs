/*
 * Builds polygonal cartesian coordinate system definitions on request.
 * _buildCoordinateSystemDefinition creates one from the layout and alignments when the requested
 * type matches and returns null otherwise, while queryInterface returns this object for a matching
 * name and null for any other. One shared default instance is kept, and name, type and priority 1
 * are set once in the constructor.
 */
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Chart
{
    public class _PolygonalCartesianCoordinateSystemDefinitionPlugin : ICoordinateSystemDefinitionBuilder, IQueryInterface, IPlugin
    {
        public static readonly _PolygonalCartesianCoordinateSystemDefinitionPlugin _defaultPlugin = new _PolygonalCartesianCoordinateSystemDefinitionPlugin();

        public _PolygonalCartesianCoordinateSystemDefinitionPlugin()
        {
            this.name = "";
            this.type = "";
            this.priority = 1;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public ICoordinateSystemDefinition _buildCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, string type, GrapeCity.DataVisualization.Options.HAlign? hAlign, GrapeCity.DataVisualization.Options.VAlign? vAlign)
        {
            if (type == "")
            {
                return new _PolygonalCartesianCoordinateSystemDefinition(layoutDefinition, hAlign, vAlign);
            }

            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "" || name == "")
            {
                return this;
            }

            return null;
        }

    }
}
