/*
 * Builds mirrored XY cartesian coordinate system definitions on request.
 * _buildCoordinateSystemDefinition compares the requested type and either creates a definition
 * from the given layout and alignments or returns null, and queryInterface hands back this same
 * object for a matching name. One shared default instance is kept, and name, type and priority are
 * fixed in the constructor and read-only outside it.
 */
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorXyCartesianCoordinateSystemDefinitionPlugin : ICoordinateSystemDefinitionBuilder, IQueryInterface, IPlugin
    {
        public static readonly _MirrorXyCartesianCoordinateSystemDefinitionPlugin _defaultPlugin = new _MirrorXyCartesianCoordinateSystemDefinitionPlugin();

        public _MirrorXyCartesianCoordinateSystemDefinitionPlugin()
        {
            this.name = "";
            this.type = "";
            this.priority = 0;
        }

        public ICoordinateSystemDefinition _buildCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, string type, GrapeCity.DataVisualization.Options.HAlign? hAlign, GrapeCity.DataVisualization.Options.VAlign? vAlign)
        {
            if (type == "")
            {
                // The alignments pass through unchanged, and any other type yields null rather
                // than an exception.
                return new _MirrorXyCartesianCoordinateSystemDefinition(layoutDefinition, hAlign, vAlign, null);
            }

            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }
        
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
