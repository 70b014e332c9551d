/*
 * Prepares a size legend by finding the range of the aggregated values it must represent. Setup
 * takes the point views that the built-in data points policy picks for the plot area's plugins. It
 * aggregates each view's value for the definition's field and aggregate, then stores the smallest
 * and largest on the legend. Apply hands the plot area to the adopter.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Text.Json;

using GrapeCity.DataVisualization.Options;


namespace GrapeCity.DataVisualization.Chart
{
  public class _BelrovanSizeLegendInitializer : _LegendInitializer<_BelrovanSizeLegendDataModel, _BelrovanSizeLegendEncodingDefinition>
  {
    public _BelrovanSizeLegendInitializer(IPlotAreaView plotAreaView, _BelrovanSizeLegendDataModel legend, _BelrovanSizeLegendEncodingDefinition definition) : base(plotAreaView, legend, definition)
    {
      
    }

    protected override void _setUp()
    {
      var configPluginOptions = _plotAreaView._getDefinition()._plotAreaOption.plugins;
      var pluginCollection = _plotAreaView._getDefinition()._pluginCollection;
      var dataPointsPolicy = _BuildInLegendDataPointsPolicyBuilderCollection._defaultBuildInLegendDataPointsPolicyBuilders()._dataPointsPolicy(_legend, configPluginOptions, pluginCollection);
      var viewPointViews = dataPointsPolicy._getPointViews(_plotAreaView, _legend);

      double maxHeight = double.MinValue;
      double minHeight = double.MaxValue;


      foreach (var item in viewPointViews)
      {
        var aggregateValue = item._getAggregateValue(_definition._fieldDefinition()._dataField, _definition._aggregate());

        // Null and NaN values are skipped; if every value is skipped, the minimum stays at
        // double.MaxValue and the maximum at double.MinValue.
        if (aggregateValue != null && !Functions.isNaN(aggregateValue))
        {
          if (maxHeight < aggregateValue)
            maxHeight = (double)aggregateValue;
          if (minHeight > aggregateValue)
            minHeight = (double)aggregateValue;
        }
      }

      _legend._minValue = minHeight;
      _legend._maxValue = maxHeight;
    }
    protected override void _apply()
    {
      _adopterApply(_plotAreaView);

    }
  }
}
