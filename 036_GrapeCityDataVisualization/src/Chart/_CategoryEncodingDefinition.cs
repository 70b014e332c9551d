/*
 * Abstract base for category encodings. It holds a null-exclusion flag and two sort definitions,
 * one general and one for data slices, all fixed at construction. Its equalsWith builds on the
 * base encoding comparison. Subclasses such as the hierarchical category encoding call it first
 * and then compare their own state.
 */
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _CategoryEncodingDefinition : _EncodingDefinition, ICategoryEncodingDefinition
    {
        /// <summary>
        /// When true, the encoding is set to leave out null categories. It is compared like the
        /// sorts in equalsWith.
        /// </summary>
        private bool excludeNulls;
        private ISortDefinition sortDefinition;
        /// <summary>
        /// Kept apart from sortDefinition, and each of the two is compared on its own.
        /// </summary>
        private ISortDefinition dataSliceSortDefinition;

        public bool _excludeNulls
        {
            get { return this.excludeNulls; }
            private set { this.excludeNulls = value; }
        }

        public ISortDefinition _sortDefinition
        {
            get { return this.sortDefinition; }
            private set { this.sortDefinition = value; }
        }

        public ISortDefinition _dataSliceSortDefinition
        {
            get { return this.dataSliceSortDefinition; }
            private set { this.dataSliceSortDefinition = value; }
        }

        public _CategoryEncodingDefinition(IPlotDefinition plotDefinition, bool excludeNulls, ISortDefinition sortDefinition, ISortDefinition dataSliceSortDefinition)
            : base(plotDefinition)
        {
            _excludeNulls = excludeNulls;
            _sortDefinition = sortDefinition;
            _dataSliceSortDefinition = dataSliceSortDefinition;
        }

        /// <summary>
        /// This returns true only when the base state, null exclusion and both sort definitions all
        /// match. Subclasses rely on that before they check their extra fields.
        /// </summary>
        public override bool equalsWith(IEncodingDefinition definition)
        {
            if (!base.equalsWith(definition))
            {
                return false;
            }

            if (definition is ICategoryEncodingDefinition == false)
            {
                return false;
            }

            var d = (ICategoryEncodingDefinition)definition;

            // Both sort definitions go through the one shared comparer instance, so the rule for
            // comparing sorts lives in a single place.
            if (!_SortDefinitionEqualityComparer._sortDefinitionEqualityComparer._equalsWith(this._sortDefinition, d._sortDefinition))
            {
                return false;
            }

            if (_excludeNulls != d._excludeNulls)
            {
                return false;
            }

            // This runs last, so it is compared only after the general sort and the null flag
            // already match.
            if (!_SortDefinitionEqualityComparer._sortDefinitionEqualityComparer._equalsWith(this._dataSliceSortDefinition, d._dataSliceSortDefinition))
            {
                return false;
            }

            return true;
        }
    }
}
