/*
 * Builds a line axis definition for plots whose coordinate system type is "xy" or "polar",
 * returning null for any other. It picks the axis orientation from the axis type and the plot's
 * swapAxes flag. A shared default instance is exposed as a static field.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
   public partial class _LineAxisDefinitionBuilder : IAxisDefinitionBuilder, IPlugin
   {
      public _LineAxisDefinitionBuilder()
      {
         name = "line";
         type = "line";
         priority = 60d;
      }
      public IAxisDefinition _buildAxisDefinition(ICoordinateSystemDefinition coordinateSystemDefinition, IPlotDefinition plotDefinition, IAxisOption axisOption, IConfigPluginOption pluginOption)
      {
         if (plotDefinition._getCoordinateSystemType() != "xy" && plotDefinition._getCoordinateSystemType() != "polar")
            return null;

         // Without swapAxes an X axis is horizontal and any other axis vertical; swapAxes inverts
         // both, so an X axis becomes vertical.
         Orientation _orientation = !plotDefinition._plotConfigOption.swapAxes ?
               (axisOption.type == AxisType.X ? Orientation.Horizontal : Orientation.Vertical) :
               (axisOption.type == AxisType.X ? Orientation.Vertical : Orientation.Horizontal);

         return new _LineAxisDefinition(coordinateSystemDefinition, axisOption, _orientation, null);
      }

      public string name { get; private set; }
      public string type { get; private set; }
      public double priority { get; private set; }

      public static readonly _LineAxisDefinitionBuilder _defaultLineAxisDefinitionBuilder = new _LineAxisDefinitionBuilder();
   }
}
