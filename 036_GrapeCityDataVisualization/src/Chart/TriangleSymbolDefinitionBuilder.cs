/*
 * Exposes the triangle symbol as a plugin through a shared static instance with name and type
 * "triangle" and priority 0.3. Each buildSymbolDefinition call returns a new
 * TriangleSymbolDefinition.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class TriangleSymbolDefinitionBuilder : ISymbolDefinitionBuilder, IPlugin
    {
        public static readonly TriangleSymbolDefinitionBuilder _triangleSymbolDefinitionBuilder = new TriangleSymbolDefinitionBuilder();

        public TriangleSymbolDefinitionBuilder()
        {
            this.name = "triangle";
            this.priority = 0.3;
            this.type = "triangle";
        }

        public ISymbolDefinition buildSymbolDefinition()
        {
            return new TriangleSymbolDefinition();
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
