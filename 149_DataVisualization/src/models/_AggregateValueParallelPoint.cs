/*
 * Point of an aggregated parallel series. Its value is the series aggregate applied to the point's
 * items over the field that matches the point's dimension.
 */
using DataVisualization.core;
using System.Collections.Generic;

namespace DataVisualization.models
{
    internal class _AggregateValueParallelPoint : _ParallelPoint
    {
        public _AggregateValueParallelPoint(_AggregateValueParallelSeries series, List<object> items, _ParallelDimension dimension) : base(series, items, dimension)
        {
        }
        public override _ParallelSeries _series()
        {
           return base._series();
        }
        public _AggregateValueParallelSeries Series()
        {
            return _series() as _AggregateValueParallelSeries;
        }

        /// <summary>
        /// Searches the value definition's fields for one equal to this dimension's field, then
        /// aggregates this point's items with the definition's aggregate, such as Sum over a
        /// group's prices. If no field matches, the dimension lies outside the value definition and
        /// NaN is returned.
        /// </summary>
        public override double _value()
        {
            var definition = this.Series().ValueDefinition();
            var dimension = this._dimension();
            var dimensionFieldDefinition = dimension._fieldDefinition();
            var current = core.Utils.find(definition._fieldDefinitions(), score =>
            {
               if (score._equals(dimensionFieldDefinition))
                {
                    return true;
                }
               return false;
            });           
            if (current != null)
            {
                return current._field()._aggregate(this._items(), definition._aggregate());               
            }     
            return double.NaN;
        }
    }
}
