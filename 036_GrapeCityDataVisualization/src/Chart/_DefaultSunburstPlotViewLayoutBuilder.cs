 

/*
 * Returns a new auto-fitting sunburst layout for any non-null plot view and null otherwise,
 * ignoring the option; queryInterface answers only to the ISunburstPlotViewLayoutBuilder name.
 */
using GrapeCity.DataVisualization.Options;

 

namespace GrapeCity.DataVisualization.Chart

{
    public class _DefaultSunburstPlotViewLayoutBuilder : ISunburstPlotViewLayoutBuilder, IQueryInterface

    {

        public IQueryInterface queryInterface(string name)

        {

            if (name == nameof(ISunburstPlotViewLayoutBuilder))

            {

                return this;

            }

 

            return null;

        }

 

        public ISunburstPlotViewLayout _buildPlotViewLayout(ISunburstPlotView plotView, IConfigPluginOption option)

        {

            if (plotView != null)

            {

                return new _DefaultSunburstPlotViewLayout();

            }

 

            return null;

        }

    }

}
