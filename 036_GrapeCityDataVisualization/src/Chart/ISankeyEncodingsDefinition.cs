/*
 * Groups the encodings a Sankey plot uses: one category encoding for the from and to fields, plus
 * lists of detail encodings and value encodings.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyEncodingsDefinition : IEncodingsDefinition
  {
    ISankeyCategoryEncodingDefinition _getSankeyCategoryEncodingDefinition();

    List<IDetailEncodingDefinition> _detailEncodingDefinitions { get; }

    List<IValueEncodingDefinition> _valueEncodingDefinitions { get; }
  }
}
