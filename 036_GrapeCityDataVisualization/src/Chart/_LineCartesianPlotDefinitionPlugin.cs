/*
 * Plot-definition plugin that builds a line Cartesian plot definition only for options whose type
 * is "lineCartesian", and returns null otherwise. Callers reach it through queryInterface under
 * the builder or plugin names. A single static default instance carries priority 0.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _LineCartesianPlotDefinitionPlugin : IPlotDefinitionBuilder, IQueryInterface, IPlugin
	{
		public _LineCartesianPlotDefinitionPlugin()
		{
			this.name = /*{*/"_LineCartesianPlotDefinitionPlugin"/*}*/;
			this.type = /*{*/"lineCartesian"/*}*/;
			this.priority = 0;
		}

		public static readonly _LineCartesianPlotDefinitionPlugin _defaultPlugin = new _LineCartesianPlotDefinitionPlugin();

		public IPlotDefinition _buildPlotDefinition(
			IPlotListLayoutDefinition layoutDefinition,
			IPlotOption option,
			IPlotDefinitionBuildContext context)
		{
			if (option.type == /*{*/"lineCartesian"/*}*/)
			{
				// The schema is resolved from option.data through the layout definition, and null
				// is passed for the three trailing constructor arguments.
				return new _LineCartesianPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, layoutDefinition._findDataSchema(option.data), option, null, null, null);
			}
			return null;
		}

		public string name { get; private set; }

		public string type { get; private set; }

		public double priority { get; private set; }

		public IQueryInterface queryInterface(string name)
		{
			// Any other interface name returns null.
			if (name == /*{*/"plotDefinitionBuilder"/*}*/ || name == /*{*/"plugin"/*}*/)
			{
				return this;
			}
			return null;
		}
	}
}
