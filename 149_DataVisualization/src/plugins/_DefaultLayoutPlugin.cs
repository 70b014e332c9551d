/*
 * Builds a _DefaultLayoutView from a plot area, a layout option and plot options. It returns null
 * unless a plot area is given and the plot option list is non-null and non-empty.
 */
using System.Collections.Generic;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization.plugins
{
    class _DefaultLayoutPlugin : ILayoutPlugin
    {
        public _LayoutView create(_PlotAreaView plotAreaView, _LayoutEncodingOption option, List<_PlotOption> plotOptions)
        {
            if (plotAreaView != null && plotOptions != null && plotOptions.Count > 0)
            {
                _LayoutView layoutView = new _DefaultLayoutView(plotAreaView, option, plotOptions);
                return layoutView;
            }
            return null;
        }
    }
}
