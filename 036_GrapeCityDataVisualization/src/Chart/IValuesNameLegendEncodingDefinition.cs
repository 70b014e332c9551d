/*
 * Legend definition holding a list of value encoding definitions and a list of data field
 * definitions.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IValuesNameLegendEncodingDefinition : ILegendDefinition
    {
        List<IValueEncodingDefinition> _valueEncodingDefinitions { get; }

        List<IDataFieldDefinition> _dataFieldDefinitions { get; }
    }
}
