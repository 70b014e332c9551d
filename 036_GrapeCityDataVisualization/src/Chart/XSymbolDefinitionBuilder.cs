/*
 * Exposes the X symbol as a plugin through a shared static instance with name and type "x" and
 * priority 2. Each buildSymbolDefinition call returns a new XSymbolDefinition.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class XSymbolDefinitionBuilder : ISymbolDefinitionBuilder, IPlugin
    {
        public static readonly XSymbolDefinitionBuilder _xSymbolDefinitionBuilder = new XSymbolDefinitionBuilder();

        public XSymbolDefinitionBuilder()
        {
            this.name = "x";
            this.priority = 2;
            this.type = "x";
        }

        public ISymbolDefinition buildSymbolDefinition()
        {
            return new XSymbolDefinition();
        }

        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            // Only these two exact, case-sensitive interface names return this builder; any other
            // name gets null.
            if (name == "ISymbolDefinitionBuilder" || name == "IPlugin")
                return this;

            return null;
        }
    }
}
