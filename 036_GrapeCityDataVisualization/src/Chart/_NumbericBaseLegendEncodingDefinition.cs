/*
 * An abstract base for single-field legends over numeric data. It adds one requirement, that
 * subclasses expose the numeric data field. All constructor arguments pass straight to the
 * single-field base.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _NumbericBaseLegendEncodingDefinition : _SingleDataFieldLegendEncodingDefinition
    {
        public abstract INumberDataField _numberFieldInfo();

        public _NumbericBaseLegendEncodingDefinition(IPlotDefinition plotDefinition, LegendType legendType, string legendVisualType, IDataFieldDefinition fieldDefinition, Aggregate aggregate, ISortDefinition sortDefinition, ILegendDataModelBuilder legendDataModelBuilder) : base(plotDefinition, legendType, legendVisualType, fieldDefinition, aggregate, sortDefinition, legendDataModelBuilder) {
        }
    }
}
