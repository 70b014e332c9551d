/*
 * Marks a single-field detail encoding as mirrored. It adds nothing to the base, and the
 * single-field builder creates it for Group.Mirror.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorGroupDetailEncodingDefinition : _SingleDataFieldDetailEncodingDefinition, IMirrorGroupDetailEncodingDefinition
    {
        public _MirrorGroupDetailEncodingDefinition(IPlotDefinition plotDefinition, IDataFieldDefinition dataFieldDefinition, Group group, bool excludeNulls, ISortDefinition sortDefinition)
            : base(plotDefinition, dataFieldDefinition, group, excludeNulls, sortDefinition)
        {
        }
    }
}
