/*
 * Registers the dot symbol kind as a plugin. A shared instance holds a fixed name, type and
 * priority, and each buildSymbolDefinition call returns a new DotSymbolDefinition. queryInterface
 * hands back this same object under either of two interface names.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;


namespace GrapeCity.DataVisualization.Chart
{
	public class DotSymbolDefinitionBuilder : ISymbolDefinitionBuilder, IPlugin
	{
		public static readonly DotSymbolDefinitionBuilder _dotSymbolDefinitionBuilder = new DotSymbolDefinitionBuilder();

		private string _name;
		private string _type;
		private double _priority;
		public DotSymbolDefinitionBuilder()
		{
			this.name = "dot";
			this.type = "dot";
			// All three values are set only here, because their setters are private.
			this.priority = 7;
		}
		public ISymbolDefinition buildSymbolDefinition()
		{
			return new DotSymbolDefinition();
		}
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
			// Any other name, null included, gives null.
			if ((name == "DotSymbolDefinitionBuilder") || (name == "ISymbolDefinitionBuilder"))
			{
				return this;
			}
			return null;
		}
	}
}
