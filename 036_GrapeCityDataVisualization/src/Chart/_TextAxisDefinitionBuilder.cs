/*
 * Creates text axis definitions for plots whose coordinate system type matches one of the accepted
 * strings. Unlike the polygonal and radial builders, it fixes the orientation to horizontal
 * whatever the axis option type or the swapAxes flag. The constructor fills the plugin fields
 * through registerPlugin.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _TextAxisDefinitionBuilder : IAxisDefinitionBuilder, IQueryInterface, IPlugin
	{
		/// <summary>
		/// A static field initializer runs the constructor, so the shared instance has its plugin
		/// fields set before first use.
		/// </summary>
		public static readonly _TextAxisDefinitionBuilder _defaultTextAxisDefinitionBuilder = new _TextAxisDefinitionBuilder();

		public IAxisDefinition _buildAxisDefinition(ICoordinateSystemDefinition coordinateSystemDefinition,IPlotDefinition plotDefinition,IAxisOption axisOption,IConfigPluginOption pluginOption)
		{
			if (plotDefinition._getCoordinateSystemType() == "" || plotDefinition._getCoordinateSystemType() == "")
			{
				// The orientation is always horizontal here, which is the only orientation the
				// text axis view builder handles.
				return new _TextAxisDefinition(coordinateSystemDefinition,axisOption, Orientation.Horizontal,null);
			}

			return null;
		}

		public string name { get; private set; }

		public string type { get; private set; }

		public double priority { get; private set; }

		private void registerPlugin()
		{
			this.name = "";
			this.priority = 1;
			this.type = "";
		}

		public _TextAxisDefinitionBuilder()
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
