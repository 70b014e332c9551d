/*
 * Holds the category encoding of a Cartesian plot. The plot, the field list, the null exclusion
 * and both sort definitions go to the hierarchical base, and this class adds an optional date
 * mode. The identifier is built from the field names the first time it is asked for and is then
 * cached. The label is taken from the first field.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianCategoryEncodingDefinition : _HierarchicalCategoryEncodingDefinition, ICartesianCategoryEncodingDefinition
    {
        DateMode? __dateMode;

        public DateMode? _dateMode
        {
            get { return __dateMode; }
            private set { __dateMode = value; }
        }

        string _identifier;

        public _CartesianCategoryEncodingDefinition(
            IPlotDefinition plotDefinition,
            List<IDataFieldDefinition> dataFieldDefinitions,
            bool excludeNulls,
            ISortDefinition sortDefinition,
            ISortDefinition dataSliceSortDefinition,
            DateMode? dateMode)
            : base(plotDefinition, dataFieldDefinitions, excludeNulls, sortDefinition, dataSliceSortDefinition)
        {
            _dateMode = dateMode;

            _identifier = null;
        }

        public new string _getIdentifier()
        {
            if (_identifier == null)
            {
                // Joins the field names with no separator, so fields named "Year" and "Month" give
                // "YearMonth".
                _identifier = _dataFieldDefinitions.map(p=>p._dataField._name).join("");
            }

            return _identifier;
        }

        public new string _getLabel()
        {
            // Needs at least one field definition; the builder creates this object only when the
            // list is non-empty.
            return _dataFieldDefinitions.get(0)._label;
        }
    }
}
