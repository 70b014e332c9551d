/*
 * Creates radial axis definitions when the plot's coordinate system type matches one of the
 * accepted type strings. The constructor sets the plugin name, type and priority through
 * registerPlugin. _buildAxisDefinition works out the orientation from the axis option's type and
 * the plot's swapAxes flag, and queryInterface returns null for any name other than those
 * accepted.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _RadialAxisDefinitionBuilder : IAxisDefinitionBuilder, IQueryInterface, IPlugin
	{
		private void registerPlugin()
		{
			this.name = "";
			this.priority = 1;
			this.type = "";
		}

		public IAxisDefinition _buildAxisDefinition(ICoordinateSystemDefinition coordinateSystemDefinition,IPlotDefinition plotDefinition,IAxisOption axisOption,IConfigPluginOption pluginOption)
		{
			if (plotDefinition._getCoordinateSystemType() == "" || plotDefinition._getCoordinateSystemType() == "")
			{
				// Without swapAxes an X axis is horizontal and other axes vertical. With swapAxes
				// set the mapping flips, so an X axis is laid out vertically.
				var orientation = plotDefinition._plotConfigOption.swapAxes == false ? (axisOption.type == global::GrapeCity.DataVisualization.Options.AxisType.X ? Orientation.Horizontal : Orientation.Vertical):(axisOption.type == global::GrapeCity.DataVisualization.Options.AxisType.X ? Orientation.Vertical : Orientation.Horizontal);
				return new _RadialAxisDefinition(coordinateSystemDefinition, axisOption, orientation,null);
			}

			return null;
		}

		public string name { get; private set; }

		public string type { get; private set; }

		public double priority { get; private set; }

		/// <summary>
		/// This shared default instance goes through the constructor, so its name, type and
		/// priority are already set.
		/// </summary>
		public static readonly _RadialAxisDefinitionBuilder _defaultRadialAxisDefinitionBuilder = new _RadialAxisDefinitionBuilder();

		public _RadialAxisDefinitionBuilder()
		{
			registerPlugin();
		}

		public IQueryInterface queryInterface(string name)
		{
			if (name != "" && name != "")
			{
				return null;
			}

			return this;
		}
	}
}
