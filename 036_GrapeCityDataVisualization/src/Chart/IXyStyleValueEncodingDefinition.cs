/*
 * Value encoding definition that also gives access to its x field encoding.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IXyStyleValueEncodingDefinition : IValueEncodingDefinition
    {
        IXFieldEncodingDefinition _getXFieldEncodingDefinition();

    }
}
