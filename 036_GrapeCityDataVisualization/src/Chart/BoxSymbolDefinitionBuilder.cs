/*
 * A plugin that supplies box symbol definitions: it reports a name, a plugin type and a priority,
 * and each buildSymbolDefinition call returns a new BoxSymbolDefinition.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class BoxSymbolDefinitionBuilder : ISymbolDefinitionBuilder, IPlugin
    {
        private string _name;
        private string _type;
        private double _priority;

        /// <summary>
        /// A shared instance for registration; the public constructor still allows other instances.
        /// </summary>
        public static readonly BoxSymbolDefinitionBuilder _boxSymbolDefinitionBuilder = new BoxSymbolDefinitionBuilder();

        public BoxSymbolDefinitionBuilder()
        {
            name = "boxBuilder";
            // This matches _BuildinSymbolDefinitionBuilderCollection._pluginType.
            type = "Symbol";
            priority = 30;
        }

        public ISymbolDefinition buildSymbolDefinition()
        {
            return new BoxSymbolDefinition();
        }

        public string name
        {
            get { return _name; }
            private set { _name = value; }
        }

        public string type
        {
            get { return _type; }
            private set { _type = value; }
        }

        public double priority
        {
            get { return _priority; }
            private set { _priority = value; }
        }

        public IQueryInterface queryInterface(string name)
        {
            // Returns itself only for the two names checked here; any other name gives null.
            if (name == "" || name == "PluginBuilder")
            {
                return this;
            }

            return null;
        }
    }
}
