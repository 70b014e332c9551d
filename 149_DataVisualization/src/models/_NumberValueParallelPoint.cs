/*
 * Point of a non-aggregated parallel series. It reads one numeric value per dimension and, while
 * being constructed, widens that dimension's minimum and maximum to include its item. Every point
 * created for a dimension therefore updates the range stored on that dimension object.
 */
using DataVisualization.core;
using System.Collections.Generic;

namespace DataVisualization.models
{
    internal class _NumberValueParallelPoint : _ParallelPoint
    {
       
        public _NumberValueParallelPoint(_NumberValueParallelSeries series, List<object> items, _ParallelDimension dimension):
            base(series, items, dimension)
        {
            // NaN range ends are replaced by the first item; after that, only smaller or larger
            // items move them. For example, items 5, 3, 8 leave minimum 3 and maximum 8.
            // Comparisons with a NaN item are false, so a NaN item does not move an established
            // range.
            double item = this.Item();
            if (double.IsNaN(dimension._minimum()) || dimension._minimum() > item)
            {
                ((_ParallelDimension)dimension)._minimum(item);
            }
            if (double.IsNaN(dimension._maximum()) || dimension._maximum() < item)
            {
                ((_ParallelDimension)dimension)._maximum(item);
            }
        }
        public override object _item()
        {
            
            return base._item();
        }
        /// <summary>
        /// A null item gives NaN, and so does a MultiType holding no value; otherwise a MultiType
        /// yields its double. Any other item is unboxed as a double.
        /// </summary>
        public double Item()
        {
            if (_item() != null)
            {
                if (_item() is MultiType && _item() as MultiType  != null)
                {
                    if((_item() as MultiType)._Value != null)
                    {
                        return (_item() as MultiType).GetValue<double>();
                    }
                    return double.NaN;
                }
            }
            if(_item() != null)
            {
                return (double)this._item();
            }
            return double.NaN;             
        }
        public override _ParallelSeries _series()
        {
            return base._series();
        }
        public _NumberValueParallelSeries Series()
        {
            return _series() as _NumberValueParallelSeries;
        }

        /// <summary>
        /// Finds the value definition's field equal to this dimension's field and converts the
        /// items through it. Returns NaN when no field matches, the match is not a number field, or
        /// the conversion yields null.
        /// </summary>
        public override double _value()
        {
            var valudDefinition = this.Series()._valueDefinition();
            var dimension = this._dimension();
            var dimensionFieldDefinition = dimension._fieldDefinition();
            var current = core.Utils.find(valudDefinition._fieldDefinitions(), score =>
            {
                if (score._equals(dimensionFieldDefinition))
                {                  
                    return true;
                }
                return false;
            });
            if (current != null)
            {
                if(current is _NumberFieldDefinition && current as _NumberFieldDefinition != null)
                {
                    return (current as _NumberFieldDefinition)._field()._toValue(this._items()) ?? double.NaN;
                }              
            }    
            return double.NaN;
        }
    }
}
