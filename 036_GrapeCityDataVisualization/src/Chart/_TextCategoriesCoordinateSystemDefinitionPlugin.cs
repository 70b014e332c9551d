/*
 * Builds text categories coordinate system definitions on request.
 * _buildCoordinateSystemDefinition creates one from the layout and alignments when the requested
 * type matches and returns null otherwise, and queryInterface returns this object for a matching
 * name. One shared default instance is kept, and name, type and priority 1 are set once in the
 * constructor.
 */
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Chart
{
    public class _TextCategoriesCoordinateSystemDefinitionPlugin : ICoordinateSystemDefinitionBuilder, IQueryInterface, IPlugin
    {
        public static readonly _TextCategoriesCoordinateSystemDefinitionPlugin _defaultPlugin = new _TextCategoriesCoordinateSystemDefinitionPlugin();

        public _TextCategoriesCoordinateSystemDefinitionPlugin()
        {
            this.name = "";
            this.type = "";
            this.priority = 1;
        }

        public ICoordinateSystemDefinition _buildCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, string type, GrapeCity.DataVisualization.Options.HAlign? hAlign, GrapeCity.DataVisualization.Options.VAlign? vAlign)
        {
            if (type == "")
            {
                return new _TextCategoriesCoordinateSystemDefinition(layoutDefinition, hAlign, vAlign);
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
