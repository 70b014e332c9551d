/*
 * A range value encoding whose lower and upper bounds are both date field definitions; every
 * argument goes unchanged to the general range encoding base.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _DateRangeValueEncodingDefinition : _RangeValueEncodingDefinition, IRangeValueEncodingDefinition
    {
        public _DateRangeValueEncodingDefinition(IPlotDefinition plotDefinition, IDateDataFieldDefinition lowerFieldDefinition, IDateDataFieldDefinition upperFieldDefinition, bool excludeNulls) : base(plotDefinition, lowerFieldDefinition, upperFieldDefinition, excludeNulls)
        {
        }
    }
}
