/*
 * Describes a detail encoding by a group value and a sort definition, both fixed at construction,
 * and compares two such encodings by value.
 */
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DetailEncodingDefinition : _EncodingDefinition, IDetailEncodingDefinition
    {
        private Group group;
        private ISortDefinition sortDefinition;

        public Group _group
        {
            get { return this.group; }
            private set { this.group = value; }
        }

        public ISortDefinition _sortDefinition
        {
            get { return this.sortDefinition; }
            private set { this.sortDefinition = value; }
        }

        public _DetailEncodingDefinition(IPlotDefinition plotDefinition, Group group, ISortDefinition sortDefinition)
            : base(plotDefinition)
        {
            _group = group;
            _sortDefinition = sortDefinition;
        }

        /// <summary>
        /// The base encoding check runs first, then the interface type, then the group, then the
        /// sort definition. Any mismatch returns false at once.
        /// </summary>
        public override bool equalsWith(IEncodingDefinition definition)
        {
            if (!base.equalsWith(definition))
            {
                return false;
            }

            if (definition is IDetailEncodingDefinition == false)
            {
                return false;
            }

            // d may be any IDetailEncodingDefinition implementation, so only its interface members
            // are read.
            var d = (IDetailEncodingDefinition)definition;

            if (_group != d._group)
            {
                return false;
            }

            // The sort definition goes through the same shared comparer that category encodings
            // use, so sorts are compared the same way in both.
            if (!_SortDefinitionEqualityComparer._sortDefinitionEqualityComparer._equalsWith(this._sortDefinition, d._sortDefinition))
            {
                return false;
            }

            return true;
        }
    }
}
