/*
 * The category encoding for Sankey charts, which names two data fields: the one a flow comes from
 * and the one it goes to.
 */
using System;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISankeyCategoryEncodingDefinition : ICategoryEncodingDefinition, IEncodingDefinition, IEquatable<IEncodingDefinition>
    {
        IDataFieldDefinition _fromFieldDefinition { get; }
        IDataFieldDefinition _toFieldDefinition { get; }
    }
}
