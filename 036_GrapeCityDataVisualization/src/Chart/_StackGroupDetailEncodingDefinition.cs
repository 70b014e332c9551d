/*
 * Marks a single-field detail encoding as stacked. It adds nothing to the base, and the
 * single-field builder creates it for Group.Stack.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StackGroupDetailEncodingDefinition : _SingleDataFieldDetailEncodingDefinition, IStackGroupDetailEncodingDefintion
    {
        public _StackGroupDetailEncodingDefinition(IPlotDefinition plotDefinition, IDataFieldDefinition dataFieldDefinition, Group group, bool excludeNulls, ISortDefinition sortDefinition)
           : base(plotDefinition, dataFieldDefinition, group, excludeNulls, sortDefinition)
        {
        }
    }
}
