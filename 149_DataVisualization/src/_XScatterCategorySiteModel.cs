/*
 * A category site model for scatter plots whose range is fixed to extend half a unit beyond the
 * first and last value.
 */
using DataVisualization.models;
using System.Collections.Generic;

namespace DataVisualization
{
    internal class _XScatterCategorySiteModel : _XCategorySiteModel
    {
        public _XScatterCategorySiteModel(_CategoriedDimensionDefinition categoriedDimensionDefinition, _CartesianValueDefinition[] valueDefinitions, List<object> items, double padding = 0) :
            base(categoriedDimensionDefinition, valueDefinitions, items, padding)
        { }

        public override double min
        {
            get
            {
                // With 3 entries in _values the range runs from -0.5 to 2.5, so positions 0, 1 and
                // 2 each sit half a unit from the nearest edge. With no values, max is also -0.5
                // and the range collapses to a single point.
                return -0.5;
            }
        }

        public override double max
        {
            get
            {
                return _values.Count-0.5;
            }
        }
    }
}
