/*
 * Encoding definition that pairs a read-only data field definition with a read-only Aggregate, and
 * can be compared to any IEncodingDefinition through IEquatable.
 */
using System;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
   */
    public interface IAggregateFieldEncodingDefinition : IEncodingDefinition, IEquatable<IEncodingDefinition>
    {
        IDataFieldDefinition _dataFieldDefinition { get; }
        Aggregate _aggregate { get; }
    }
}
