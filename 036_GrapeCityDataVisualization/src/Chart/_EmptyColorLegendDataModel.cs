/*
 * Supplies a single color legend with no legend option. Its color iterator comes from the plot
 * definition when the plot has one, and otherwise from the plot area view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _EmptyColorLegendDataModel : _SingleLegendDataModel, IColorLegend, IQueryInterface
    {
        public _EmptyColorLegendDataModel(ILegendDefinition encodingDefinition, ILegendAdopter adopter = null) 
            : base(encodingDefinition, null, adopter)
        {
        }

        public IColorIterator _getColorIterator(IPlotAreaView plotAreaView)
        {
            var colorIterator = this._definition._plotDefinition.colorIterator();
            // This falls back for plots that define no color iterator of their own.
            if (colorIterator == null)
            {
                colorIterator = plotAreaView._colorIterator;
            }
            return colorIterator;
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == "")
            {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
