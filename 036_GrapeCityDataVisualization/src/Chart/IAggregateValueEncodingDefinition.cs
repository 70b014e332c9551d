/*
 * Value and identifier encoding definition that exposes its data field definition and an
 * Aggregate; the nullable return lets it report that there is no aggregate.
 */
using System;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAggregateValueEncodingDefinition : IValueEncodingDefinition, IIdentifierEncodingDefinition, IEquatable<IEncodingDefinition>
    {
        IDataFieldDefinition _getDataFieldDefinition();
        Aggregate? _getAggregate();
    }
}
