/*
 * A detail encoding bound to one data field, with a flag for excluding null values.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISingleDataFieldDetailEncodingDefinition : IDetailEncodingDefinition
  {
    IDataFieldDefinition _dataFieldDefinition { get; }

    bool _excludeNulls { get; }
  }
}
