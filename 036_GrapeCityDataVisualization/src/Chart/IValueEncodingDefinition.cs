/*
 * An identifier encoding with a flag for excluding nulls and a sort definition.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IValueEncodingDefinition : IIdentifierEncodingDefinition
    {
        bool _excludeNulls { get; }
        ISortDefinition _sortDefinition { get; }
    }
}
