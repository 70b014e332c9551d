/*
 * A single-field legend definition for itemized value legends. Its only change is to fix the
 * legend visual type to an empty string; all other arguments are forwarded to the single-field
 * base unchanged.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemizedSingleDataFieldLegendEncodingDefinition : _SingleDataFieldLegendEncodingDefinition
    {
        public _ItemizedSingleDataFieldLegendEncodingDefinition(
            IPlotDefinition plotDefinition,
            LegendType type,
            IDataFieldDefinition fieldDefinition,
            Aggregate aggregate,
            ISortDefinition sortDefinition,
            ILegendDataModelBuilder legendDataModelBuilder
        ) : base(plotDefinition, type, "", fieldDefinition, aggregate, sortDefinition, legendDataModelBuilder)
        {
        }
    }
}
