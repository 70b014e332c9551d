/*
 * Wraps a single field definition as a chart dimension, taking its name and label from it and
 * expanding it into one dimension per known field value.
 */
using DataVisualization.core;
using DataVisualization.core.collections;
using DataVisualization.options;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _FieldDimensionDefinition : _DimensionDefinition
    {
        public readonly _FieldDefinition _fieldDefinition;
        public _FieldDimensionDefinition(_FieldDefinition definition)
        {
            _fieldDefinition = definition;
        }

        public override string _name()
        {
            return _fieldDefinition._name();
        }
        public override string _label()
        {
            return _fieldDefinition._label();
        }
        /// <summary>
        /// Produces one _FieldDimension per entry of the field's _values list, carrying the value
        /// and its index, so values [a, b] give dimensions (a, 0) and (b, 1). When the definition
        /// or the values list is null, a single _ZeroDimension is returned instead.
        /// </summary>
        public List<_Dimension> _analyse(List<object> items)
        {
            var dimensions = new List<_Dimension>();
            if(_fieldDefinition != null && _fieldDefinition._field()._values != null)
            {
                _fieldDefinition._field()._values.Select((p, i) => new { Value = p, Index = i }).ToList().ForEach(p =>
                {
                    dimensions.Add(new _FieldDimension(_fieldDefinition, p.Value, p.Index));
                });
            }
            else
            {
                dimensions.Add(new _ZeroDimension());
            }
            return dimensions;
        }

        /// <summary>
        /// Other dimension kinds never compare equal.
        /// </summary>
        public override bool _equals(_DimensionDefinition obj)
        {
            if (obj is _FieldDimensionDefinition o)
            {
                return _equals(o);
            }
            return false;
        }
        /// <summary>
        /// Reference identity short-circuits; otherwise equality follows the wrapped field
        /// definitions.
        /// </summary>
        public bool _equals(_FieldDimensionDefinition obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj is _FieldDimensionDefinition FieldDimensionDefinition)
            {
                return _fieldDefinition._equals(FieldDimensionDefinition._fieldDefinition);
            }
            return false;
        }
    }
}
