/*
 * Pairs a plot option with its axis options, both set only through the constructor and stored as
 * given.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotOptionWithAxisOptions : IPlotOptionWithAxisOptions
    {
        public _PlotOptionWithAxisOptions(IPlotOption plotOption, List<IAxisOption> axisOptions)
        {
            _plotOption = plotOption;
            _axisOptions = axisOptions;
        }

        public IPlotOption _plotOption { get; private set; }

        public List<IAxisOption> _axisOptions { get; private set; }
    }
}
