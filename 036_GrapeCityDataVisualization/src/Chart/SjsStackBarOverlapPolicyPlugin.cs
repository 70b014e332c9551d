/*
 * Builds the cluster key string that decides which stacked bar series share a cluster. The key
 * joins the plot option name, the value definition identifier and that definition's index in the
 * plot's value definitions, separated by dots. Mirror groups in value axis mode with swapped axes
 * also append the mirror dimension key. Only series whose detail encoding is a stack-group detail
 * get a key; all other series get null.
 */
using static GrapeCity.DataVisualization.Chart._SeriesUtility;
using GrapeCity.DataVisualization.Options;
using static GrapeCity.DataVisualization.TypeScript.Functions;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class SjsStackBarOverlapPolicyPlugin : IClusterKeyBuilder
    {
        public SjsStackBarOverlapPolicyPlugin()
        {
            name = nameof(SjsStackBarOverlapPolicyPlugin);
            type = nameof(SjsStackBarOverlapPolicyPlugin);
            priority = 0;
        }

        /// <summary>
        /// Example: plot option name "p", identifier "v", index 1 and detail value "A" give
        /// "p.v.1." followed by the detail's TypeOf text, then ".A".
        /// </summary>
        public string _buildClusterKey(IBarCartesianPlotView plot, ICartesianSeriesDataModel dataSeries, AxisMode axisMode)
        {
            var index = plot._getCartesianPlotDefinition()._valueDefinitions().indexOf(dataSeries._valueDefinition());
            string clusterKey = null;
            var seriesGroup = dataSeries._group();

            clusterKey = plot._getDefinition()._plotOption.name + "." + dataSeries._valueDefinition()._getIdentifier() + "." + index;
            // The mirror key is added only when all three conditions hold. A null key still
            // appends a bare "." because concatenating a null string adds nothing.
            if (seriesGroup is ICartesianMirrorGroupDataModel)
            {
                if (axisMode == AxisMode.value)
                {
                    if (plot._isSwapedAxes())
                    {
                        var mirrorSeriesGroup = seriesGroup as ICartesianMirrorGroupDataModel;
                        clusterKey += "." + mirrorSeriesGroup._mirrorDimension()._key()?.toString();
                    }
                }
            }

            // For series without a stack-group detail, the key built above is discarded and null
            // is returned.
            if (dataSeries._detailValue() != null && dataSeries._detailValue()._definition() is IStackGroupDetailEncodingDefintion)
            {
                // Both the detail's type text and its value are appended, so details with the same
                // text but different types get different keys.
                clusterKey += "." + TypeOf(dataSeries._detail());
                clusterKey += "." + dataSeries._detail()?.toString();
                return clusterKey;
            }
            return null;
        }

        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }
        public IQueryInterface queryInterface(string name)
        {
            if (name == ClusterKeyBuilderPluginName)
                return this;
            return null;
        }
    }
}
