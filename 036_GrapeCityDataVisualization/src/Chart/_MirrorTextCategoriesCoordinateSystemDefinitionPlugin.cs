/*
 * Plugin mapping the "MirrorTextCategories" key to a new mirror text-categories definition on each
 * matching call. It is used through the shared _defaultPlugin and answers queryInterface only for
 * the definition-builder interface. Like the other mirror definition plugins, it ranks two above
 * _plotsLayoutPolicyPluginMaxPriority.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorTextCategoriesCoordinateSystemDefinitionPlugin : ICoordinateSystemDefinitionBuilder, IQueryInterface, IPlugin
    {
        public _MirrorTextCategoriesCoordinateSystemDefinitionPlugin()
        {
            name = "MirrorTextCategoriesCoordinateSystemDefinition";
            this.type = _MirrorTextCategoriesCoordinateSystemDefinition._type;
            this.priority = _SeriesLayoutPolicyUtility._plotsLayoutPolicyPluginMaxPriority + 2;
        }
        public static readonly _MirrorTextCategoriesCoordinateSystemDefinitionPlugin _defaultPlugin = new _MirrorTextCategoriesCoordinateSystemDefinitionPlugin();

        public ICoordinateSystemDefinition _buildCoordinateSystemDefinition(
            IPlotListLayoutDefinition layoutDefinition,
            string type,
            HAlign? hAlign,
            VAlign? vAlign)
        {
            // Matches _type, not the _typeMirror value the built definition passes to its base;
            // any other type, null included, returns null.
            if (type == _MirrorTextCategoriesCoordinateSystemDefinition._type)
            {
                return new _MirrorTextCategoriesCoordinateSystemDefinition(layoutDefinition, hAlign, vAlign);
            }

            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            // Other names, including "IPlugin", get null.
            if (name == "ICoordinateSystemDefinitionBuilder")
                return this;

            return null;
        }
    }
}
