/*
 * Plot-definition plugin that builds an empty Cartesian plot definition only for options whose
 * type is "emptyCartesian", and returns null otherwise. Callers reach it through queryInterface
 * under the builder or plugin names. A single static default instance carries priority 1.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _EmptyCartesianPlotDefinitionPlugin : IPlotDefinitionBuilder, IQueryInterface, IPlugin
	{
		public _EmptyCartesianPlotDefinitionPlugin()
		{
			this.name = /*{*/"_EmptyCartesianPlotDefinitionPlugin"/*}*/;
			this.type = /*{*/"emptyCartesian"/*}*/;
			this.priority = 1;
		}

		public static readonly _EmptyCartesianPlotDefinitionPlugin _defaultPlugin = new _EmptyCartesianPlotDefinitionPlugin();

		public IPlotDefinition _buildPlotDefinition(
			IPlotListLayoutDefinition layoutDefinition,
			IPlotOption option,
			IPlotDefinitionBuildContext context)
		{
			// Any other option type yields null, which lets other registered builders handle the
			// option. The data schema is looked up from option.data through the layout definition.
			if (option.type == /*{*/"emptyCartesian"/*}*/)
			{
				return new _EmptyCartesianPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, layoutDefinition._findDataSchema(option.data), option);
			}
			return null;
		}

		public string name { get; private set; }

		public string type { get; private set; }

		public double priority { get; private set; }

		public IQueryInterface queryInterface(string name)
		{
			// The same instance serves both roles, and every other interface name returns null.
			if (name == /*{*/"plotDefinitionBuilder"/*}*/ || name == /*{*/"plugin"/*}*/)
			{
				return this;
			}
			return null;
		}
	}
}
