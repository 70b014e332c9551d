/*
 * Marks a single-field detail encoding as clustered. It adds no state or behaviour and passes
 * every argument unchanged to the single-field base. The single-field builder creates it for
 * Group.Cluster.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ClusterGroupDetailEncodingDefinition : _SingleDataFieldDetailEncodingDefinition, IClusterGroupDetailEncodingDefintion
    {
        public _ClusterGroupDetailEncodingDefinition(IPlotDefinition plotDefinition, IDataFieldDefinition dataFieldDefinition, Group group, bool excludeNulls, ISortDefinition sortDefinition)
            : base(plotDefinition, dataFieldDefinition, group, excludeNulls, sortDefinition)
        {
        }
    }
}
