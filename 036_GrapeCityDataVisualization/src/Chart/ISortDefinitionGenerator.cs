/*
 * Builds a sort definition from a sort option, the data schema, a base field and an optional
 * aggregate.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISortDefinitionGenerator
  {
    ISortDefinition _buildSortDefinition(ISortEncodingOption sortOption, IDataSchema dataSchema,
     string baseField, Aggregate? baseAggregate = null);
  }
}
