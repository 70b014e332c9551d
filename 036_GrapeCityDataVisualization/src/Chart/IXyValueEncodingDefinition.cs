/*
 * Xy style value encoding that adds a data field definition.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IXyValueEncodingDefinition : IXyStyleValueEncodingDefinition
    {
        IDataFieldDefinition _getDataFieldDefinition();
    }
}
