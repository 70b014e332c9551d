/*
 * Builds legend views while keeping the Sjs legend manager option, which it hands to each itemized
 * legend view it creates.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SjsLegendViewBuilder : _DefaultLegendViewBuilder
    {
        readonly ISjsLegendViewManagerOption _option;

        public _SjsLegendViewBuilder(ISjsLegendViewManagerOption option)
        {
            _option = option;
        }

        protected override ILegendView _createItemizedLegendView(IPlotAreaView plotAreaView, IItemizedLegendDataModel legendModel)
        {
            // When _isType reports the model as an itemized legend, null is returned; otherwise an
            // SjsItemizedLegendView is built with the stored option.
            if (_LegendUtility._isType(legendModel, LegendType.itemized))
                return null;

            return new SjsItemizedLegendView(plotAreaView, legendModel, _option);
        }
    }
}
