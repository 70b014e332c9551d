/*
 * Identifier encoding for the x field, with a flag for excluding nulls, a sort definition and the
 * x data field definition.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{


    public interface IXFieldEncodingDefinition : IIdentifierEncodingDefinition
    {
        bool _excludeNulls { get; }
        ISortDefinition _sortDefinition { get; }
        IDataFieldDefinition _getXDataFieldDefinition();
    }
}
