/*
 * Creates the size legend initializer only when the legend is a size legend data model and its
 * definition is a size legend encoding definition, and returns null for any other legend.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
  public class _BelrovanSizeLegendInitializerBuilder : ILegendInitializerBuilder, IPlugin
  {
    public string name { get; private set; }
    public string type { get; private set; }
    public double priority { get; private set; }
    public _BelrovanSizeLegendInitializerBuilder()
    {
      name = "";
      type = "";
      // Priority is one above the size legend plugin's 101.
      priority = 102;
    }

    public ILegendInitializer? _buildLegendInitializer(IPlotAreaView plotAreaView, ILegendDataModel legend)
    {
      var definition = legend._getDefinition();
      if (legend is _BelrovanSizeLegendDataModel legendDataModel)
        if (definition is _BelrovanSizeLegendEncodingDefinition encodingDefinition)
          return new _BelrovanSizeLegendInitializer(plotAreaView, legendDataModel, encodingDefinition);

      return null;
    }

    public IQueryInterface? queryInterface(string name)
    {
      // Answers to the legend-initializer builder and plugin interface names, returning null for
      // others.
      return name == "ILegendInitializerBuilder" || name == "IPlugin" ? this : null;
    }

    public static readonly _BelrovanSizeLegendInitializerBuilder _defaultPlugin = new _BelrovanSizeLegendInitializerBuilder();
  }
}
