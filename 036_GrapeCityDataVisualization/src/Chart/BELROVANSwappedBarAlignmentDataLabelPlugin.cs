/*
 * Builds the data label definition for bar plots drawn with swapped axes, with labels on each
 * point. It returns null unless the text option's scope is "points", a plugin option is supplied,
 * the plot type is "bar" and swapAxes is set. It then reads the plugin arguments as a swapped-bar
 * alignment option and hands that option, with the plot, to the label definition.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
  public class BELROVANSwappedBarAlignmentDataLabelPlugin : IDataLabelDefinitionBuilder
  {
    public string name { get; private set; }
    public string type { get; private set; }
    public double priority { get; private set; }
    public BELROVANSwappedBarAlignmentDataLabelPlugin()
    {
      name = "";
      type = "";
      priority = 4.5;
    }
    public IDataLabelDefinition? _buildDataLabelDefinition(IPlotDefinition plotDefinition, IPlotConfigTextOption option, IConfigPluginOption pluginOption)
    {
      if (option.scope != "points")
        return null;
      if (pluginOption == null)
        return null;
      if (plotDefinition._getType() != "bar")
        return null;
      if (!plotDefinition._plotConfigOption.swapAxes)
        return null;

      var optinoCollection = pluginOption.arguments;
      // Null when the arguments are missing or do not expose a strict mode flag.
      bool? strictMode = (optinoCollection as IOptionStrictMode)?._strictMode;

      // StrictMode:false的情况下，把optionCollection里面的内容全部当作option来用
      var belroVanSwappedBarAlignmentDataLabelOption = optinoCollection as IGCESSwappedBarAlignmentDataLabelOption ?? new _BELROVANSwappedBarAlignmentDataLabelOverlayOption(optinoCollection?.option(), strictMode);

      // The resolved plugin option carries its own scope, which must also be "points".
      if (belroVanSwappedBarAlignmentDataLabelOption.scope != "points")
        return null;

      return new _BelrovanSwappedBarAlignmentDataLabelDefinition(plotDefinition, belroVanSwappedBarAlignmentDataLabelOption);
    }

    public IQueryInterface? queryInterface(string name)
    {
      return name == "IDataLabelDefinitionBuilder" || name == "IPlugin" ? this : null;
    }

    public static readonly BELROVANSwappedBarAlignmentDataLabelPlugin defaultPlugin = new BELROVANSwappedBarAlignmentDataLabelPlugin();
  }
}
