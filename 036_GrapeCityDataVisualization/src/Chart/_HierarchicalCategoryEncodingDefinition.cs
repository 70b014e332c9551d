/*
 * Category encoding over an ordered list of data field definitions. Equality first runs the
 * category checks for null exclusion and both sorts. It then compares the field lists element by
 * element with the shared list comparer.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HierarchicalCategoryEncodingDefinition : _CategoryEncodingDefinition, IHierarchicalCategoryEncodingDefinition
    {
        /// <summary>
        /// List order matters for equality. When the list comes from
        /// _HierarchicalDataFieldDefinitionListBuilder, it is in the reverse of the option's field
        /// order.
        /// </summary>
        private List<IDataFieldDefinition> dataFieldDefinitions;

        public _HierarchicalCategoryEncodingDefinition(IPlotDefinition plotDefinition, List<IDataFieldDefinition> dataFieldDefinitions, bool excludeNulls, ISortDefinition sortDefinition, ISortDefinition dataSliceSortDefinition)
            : base(plotDefinition, excludeNulls, sortDefinition, dataSliceSortDefinition)
        {
            // The list reference is stored as given and not copied, so later changes the caller
            // makes to it show here too.
            _dataFieldDefinitions = dataFieldDefinitions;
        }

        public List<IDataFieldDefinition> _dataFieldDefinitions
        {
            get { return this.dataFieldDefinitions; }
            private set { this.dataFieldDefinitions = value; }
        }

        public override bool equalsWith(IEncodingDefinition definition)
        {
            if (!base.equalsWith(definition))
            {
                return false;
            }

            if (definition is IHierarchicalCategoryEncodingDefinition == false)
            {
                return false;
            }

            var d = (IHierarchicalCategoryEncodingDefinition)definition;

            // The list comparer delegates each element to the single-value data field comparer.
            if (!_DataFieldDefinitionEqualityComparer._dataFieldDefinitionArrayEqualityComparer._equalsWith(this._dataFieldDefinitions, d._dataFieldDefinitions))
            {
                return false;
            }

            return true;
        }
    }
}
