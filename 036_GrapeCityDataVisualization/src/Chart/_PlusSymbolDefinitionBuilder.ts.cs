/*
 * Registers the plus symbol as a plugin. Its name and type are both "Plus" with priority 0, and
 * each buildSymbolDefinition call returns a new PlusSymbolDefinition. One shared instance is kept
 * in the static field.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class PlusSymbolDefinitionBuilder : ISymbolDefinitionBuilder, IQueryInterface, IPlugin
    {
        public PlusSymbolDefinitionBuilder()
        {
            name = "Plus";
            priority = 0;
            type = "Plus";
        }
        public ISymbolDefinition buildSymbolDefinition()
        {
            return new PlusSymbolDefinition();
        }
        private string _name;
        public string name
        {
            get
            {
                return this._name;
            }
            private set
            {
                this._name = value;
            }
        }
        private string _type;
        public string type
        {
            get
            {
                return this._type;
            }
            private set
            {
                this._type = value;
            }
        }
        private double _priority;
        public double priority
        {
            get
            {
                return this._priority;
            }
            private set
            {
                this._priority = value;
            }
        }
        public IQueryInterface queryInterface(string name)
        {
            // Only the exact, case-sensitive name ISymbolDefinitionBuilder returns this object;
            // any other name, including IPlugin, returns null.
            if (name == "ISymbolDefinitionBuilder")
            {
                return this;
            }
            return null;
        }
        public static readonly PlusSymbolDefinitionBuilder _plusSymbolDefinitionBuilder = new PlusSymbolDefinitionBuilder();
    }
}
