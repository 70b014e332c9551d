using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{

    /// <summary>
    /// Describes grouping by several data fields at once, with an optional sort and an optional
    /// filter that default to null. All three values are set only in the constructor and cannot be
    /// changed later through these properties. The list of grouping fields is stored as the same
    /// list object the caller passed in.
    /// </summary>
    public class _MultiDataFieldQueryGroupingDefinition:IMultiDataFieldQueryGroupingDefinition, IQueryGroupingDefinition
    {

        public ISortDefinition _sortDefinition { get; private set; }
        public List<IDataFieldDefinition> _groupingFieldDefinitions { get; private set; }
        public IFilterDefinition _filterDefinition { get; private set; }

        public _MultiDataFieldQueryGroupingDefinition(List<IDataFieldDefinition> groupingFieldDefinitions, ISortDefinition sortDefinition = null, IFilterDefinition filterDefinition = null)
        {
            this._groupingFieldDefinitions = groupingFieldDefinitions;
            this._filterDefinition = filterDefinition;
            this._sortDefinition = sortDefinition;
        }
    }
}
