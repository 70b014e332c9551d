/*
 * A value encoding definition with separate field definitions for the lower end and the upper end
 * of a range.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRangeValueEncodingDefinition : IValueEncodingDefinition
    {
        IDataFieldDefinition _lowerFieldDefinition { get; }
        IDataFieldDefinition _upperFieldDefinition { get; }
    }
}
