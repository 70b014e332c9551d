/*
 * Detail encoding bound to one data field, which also records whether null values are excluded.
 * Equality extends the inherited check: the other definition must also be single-field, with the
 * same exclude-nulls flag and an equal field definition.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SingleDataFieldDetailEncodingDefinition : _DetailEncodingDefinition, ISingleDataFieldDetailEncodingDefinition
    {
        private IDataFieldDefinition _backingField_of__dataFieldDefinition;
        private bool _backingField_of__excludeNulls;

        public IDataFieldDefinition _dataFieldDefinition { get => _backingField_of__dataFieldDefinition; private set => _backingField_of__dataFieldDefinition = value; }
        public bool _excludeNulls { get => _backingField_of__excludeNulls; private set => _backingField_of__excludeNulls = value; }
        public _SingleDataFieldDetailEncodingDefinition(IPlotDefinition plotDefinition, IDataFieldDefinition dataFieldDefinition, Group group, bool excludeNulls, ISortDefinition sortDefinition)
            : base(plotDefinition, group, sortDefinition)
        {
            _excludeNulls = excludeNulls;
            _dataFieldDefinition = dataFieldDefinition;
        }

        /// <summary>
        /// The cluster, stack and mirror subclasses add no fields and inherit this comparison
        /// unchanged.
        /// </summary>
        public override bool equalsWith(IEncodingDefinition definition)
        {
            if (base.equalsWith(definition) == false)
            {
                return false;
            }
            if (definition is ISingleDataFieldDetailEncodingDefinition)
            {
                ISingleDataFieldDetailEncodingDefinition detailEncodingDefinition = definition as ISingleDataFieldDetailEncodingDefinition;
                // The cheap flag comparison runs before the field comparison.
                if (_excludeNulls != detailEncodingDefinition._excludeNulls)
                {
                    return false;
                }
                // Delegates to the field definition's own equalsWith, so this field must not be
                // null.
                return _dataFieldDefinition.equalsWith(detailEncodingDefinition._dataFieldDefinition);
            }
            return false;
        }
    }
}
