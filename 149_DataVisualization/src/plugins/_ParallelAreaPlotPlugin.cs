/*
 * Offers parallel area views for the "Area" chart type at priority 2, ahead of the plain area
 * plugin. It builds one only when the encodings analyse to a parallel value definition. It picks
 * the radial or the line form from option.config.radial.
 */
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization.plugins
{
    class _ParallelAreaPlotPlugin : IPlotPlugin
    {
        public string chartType
        {
            get
            {
                return "Area";
            }
        }

        public double priority
        {
            get
            {
                return 2;
            }
        }

        public _PlotView create(_LayoutView layoutView, _PlotOption option)
        {
            if (option != null && layoutView != null)
            {
                // Analyses the encodings against the fields of the data source behind this layout,
                // together with the plot area's legend options.
                _ParallelEncodingsAnalyser analyser = new _ParallelEncodingsAnalyser(layoutView._plotAreaView()._dvView()._dataSource()._fields());
                tEncodingsAnalysisResult analysisResult = analyser._analyse(option.encodings, layoutView._plotAreaView()._option().legends);
                // Only the first value definition decides. Anything else returns null, so the
                // plain area plugin is tried next.
                if (analysisResult.valueDefinitions != null && analysisResult.valueDefinitions.Count > 0 && analysisResult.valueDefinitions[0] is _ParallelValueDefinition)
                {
                    // Radial plots get the radial view; all others get the line-axis view.
                    if (option.config.radial)
                    {
                        return new _RadialParallelAreaPlotView(layoutView, option);
                    }
                    return new _LineParallelAreaPlotView(layoutView, option);
                }
            }
            return null;
        }
    }
}
