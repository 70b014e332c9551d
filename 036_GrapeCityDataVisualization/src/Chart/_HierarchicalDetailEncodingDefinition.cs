/*
 * Detail encoding over several data fields at one level. It also carries a sort meant for the data
 * slice rather than the grouped result. Equality extends the inherited comparison with a check of
 * the field list and of the slice sort, each through a shared comparer.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HierarchicalDetailEncodingDefinition : _DetailEncodingDefinition, IHierarchicalDetailEncodingDefinition
    {
        private List<IDataFieldDefinition> _backingField_of__dataFieldDefinitions;
        private ISortDefinition _backingField_of__dataSliceSortDefinition;

        public List<IDataFieldDefinition> _dataFieldDefinitions
        {
            get => _backingField_of__dataFieldDefinitions;
            private set => _backingField_of__dataFieldDefinitions = value;
        }
        public ISortDefinition _dataSliceSortDefinition
        {
            get => _backingField_of__dataSliceSortDefinition;
            private set => _backingField_of__dataSliceSortDefinition = value;
        }
        /// <summary>
        /// The base receives the group and the main sort. The builder sets at most one of
        /// sortDefinition and dataSliceSortDefinition, never both.
        /// </summary>
        public _HierarchicalDetailEncodingDefinition(IPlotDefinition plotDefinition, List<IDataFieldDefinition> dataFieldDefinitions, Group group, ISortDefinition sortDefinition, ISortDefinition dataSliceSortDefinition)
            : base(plotDefinition, group, sortDefinition)
        {
            _dataFieldDefinitions = dataFieldDefinitions;
            _dataSliceSortDefinition = dataSliceSortDefinition;
        }

        public override bool equalsWith(IEncodingDefinition definition)
        {
            // The inherited check runs first, and any mismatch there ends the comparison before
            // the fields are examined.
            if (base.equalsWith(definition) == false)
            {
                return false;
            }
            if (definition is IHierarchicalDetailEncodingDefinition)
            {
                IHierarchicalDetailEncodingDefinition detailEncodingDefinition = definition as IHierarchicalDetailEncodingDefinition;
                if (_DataFieldDefinitionEqualityComparer._dataFieldDefinitionArrayEqualityComparer._equalsWith(_dataFieldDefinitions, detailEncodingDefinition._dataFieldDefinitions) == false)
                {
                    return false;
                }
                if (_SortDefinitionEqualityComparer._sortDefinitionEqualityComparer._equalsWith(_dataSliceSortDefinition, detailEncodingDefinition._dataSliceSortDefinition) == false)
                {
                    return false;
                }
                return true;
            }
            // A definition that is not hierarchical never equals this one, even when the inherited
            // check passed.
            return false;
        }
    }
}
