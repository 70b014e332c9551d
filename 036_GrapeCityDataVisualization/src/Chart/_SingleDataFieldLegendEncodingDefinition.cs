/*
 * A legend definition tied to one field definition and one aggregate. The base receives the
 * field's label and a format chosen by _DataFieldUtil: the explicit format, "auto" for number
 * fields, or null. The field and aggregate are exposed through paired accessors and a
 * single-element list. Equality compares the aggregate, then the sort definitions (both null, or
 * equal), then the field definitions.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SingleDataFieldLegendEncodingDefinition : _LegendEncodingDefinition, IDataFieldsLegendEncodingDefinition
    {
        private readonly IDataFieldDefinition _fieldDefinition_0;
        private readonly Aggregate _aggregate_0;

        public _SingleDataFieldLegendEncodingDefinition(IPlotDefinition plotDefinition,
            LegendType legendType, string legendVisualType, IDataFieldDefinition fieldDefinition, Aggregate aggregate, ISortDefinition sortDefinition,
            ILegendDataModelBuilder legendDataModelBuilder) : base(plotDefinition, legendType, legendVisualType, fieldDefinition._label, sortDefinition, legendDataModelBuilder, _DataFieldUtil.instance._getDataFieldVisualFormat(fieldDefinition))
        {
            if (fieldDefinition is null)
            {
                throw new AssertError(ErrorCode.SingleFieldLegendEempty);
            }

            _aggregate_0 = aggregate;
            _fieldDefinition_0 = fieldDefinition;
        }

        public Aggregate _aggregate()
        {
            return _aggregate_0;
        }

        public IDataFieldDefinition _fieldDefinition()
        {
            return _fieldDefinition_0;
        }

        /// <summary>
        /// A new list is built on every call, so callers can change it without affecting the stored
        /// field.
        /// </summary>
        public List<IDataFieldDefinition> _getDataFieldDefinitions()
        {
            return new List<IDataFieldDefinition>() { _fieldDefinition_0 };
        }

        public Aggregate _getAggregate()
        {
            return _aggregate_0;
        }

        /// <summary>
        /// Only the aggregate, sort and field definitions are compared; legend type, visual type,
        /// label and data model builder do not take part.
        /// </summary>
        public override bool equalsWith(ILegendDefinition definition)
        {
            if (this == definition) { return true; }
            if (!(definition is _SingleDataFieldLegendEncodingDefinition))
            {
                return false;
            }

            var fieldDef = definition as _SingleDataFieldLegendEncodingDefinition;
            if (this == fieldDef)
            {
                return true;
            }

            if (_aggregate() != fieldDef._aggregate())
            {
                return false;
            }

            // Sort definitions match only when both are null or both exist and are equal; null
            // against non-null fails either way round.
            if (_sortDefinition is null && !(fieldDef._sortDefinition is null))
            {
                return false;
            }

            if (!(_sortDefinition is null) && fieldDef._sortDefinition is null)
            {
                return false;
            }

            // Example: two definitions with the same aggregate and field but different sort orders
            // end here as unequal.
            if (!(_sortDefinition is null) && fieldDef._sortDefinition != null && !_sortDefinition.equalsWith(fieldDef._sortDefinition))
            {
                return false;
            }
            return _fieldDefinition().equalsWith(fieldDef._fieldDefinition());
        }
    }
}
