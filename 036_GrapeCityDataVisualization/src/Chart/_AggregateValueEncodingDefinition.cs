/*
 * Represents a value encoding bound to one data field, with an optional aggregate added to the
 * plot, null-exclusion and sort settings kept by the base value encoding. The identifier comes
 * from the field's underlying data field name, and the label comes from the field definition's
 * label. Equality is checked in layers: reference identity first, then base equality, then the
 * interface type, then field definition equality, then aggregate equality.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AggregateValueEncodingDefinition : _ValueEncodingDefinition, IAggregateValueEncodingDefinition
    {
        private readonly IDataFieldDefinition _fieldDefinition_0;

        private readonly Aggregate? _aggregate;

        public _AggregateValueEncodingDefinition(IPlotDefinition plotDefinition, IDataFieldDefinition fieldDefinition, ISortDefinition sortDefinition, bool excludeNulls, Aggregate? aggregate) :
            base(plotDefinition, excludeNulls, sortDefinition)
        {
            _fieldDefinition_0 = fieldDefinition;
            _aggregate = aggregate;
        }

        public IDataFieldDefinition _getDataFieldDefinition()
        {
            return _fieldDefinition_0;
        }

        public Aggregate? _getAggregate()
        {
            return _aggregate;
        }

        public override string _getIdentifier()
        {
            return _fieldDefinition_0._dataField._name;
        }

        public override string _getLabel()
        {
            return _fieldDefinition_0._label;
        }

        /// <summary>
        /// Short-circuits on the same instance before the costlier base and field comparisons run.
        /// </summary>
        public override bool equalsWith(IEncodingDefinition definition)
        {
            if (this == definition)
            {
                return true;
            }
            if (!base.equalsWith(definition))
            {
                return false;
            }
            if (!(definition is IAggregateValueEncodingDefinition))
            {
                return false;
            }

            var valueDef = definition as IAggregateValueEncodingDefinition;
            if (valueDef is null)
            {
                return false;
            }
            if (!_getDataFieldDefinition().equalsWith(valueDef._getDataFieldDefinition()))
            {
                return false;
            }
            // Nullable comparison: two null aggregates count as equal, but null against any value
            // (for example null versus sum) makes the definitions unequal.
            return _getAggregate() == valueDef._getAggregate();
        }
    }
}
