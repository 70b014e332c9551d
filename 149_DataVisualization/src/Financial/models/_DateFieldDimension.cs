/*
 * A field dimension whose value is a date: the constructor wraps the DateTime in a MultiType, and
 * _value unwraps it again, yielding null when the stored value is missing or is not a DateTime.
 */
using System.Runtime.CompilerServices;

using DataVisualization.core;
using DataVisualization.options;
using DataVisualization.models;

namespace DataVisualization.Financial.models
{
    internal class _DateFieldDimension : _FieldDimension
    {
        public _DateFieldDimension(_DateFieldDefinition fieldDefinition, DateTime value, int index)
            : base(fieldDefinition, new MultiType(value), index)
        {
        }

        public new DateTime _value()
        {
            MultiType v = base._value();
            if (v != null && v.IsType<DateTime>()) {
                return v.GetValue<DateTime>();
            }
            return null;
        }
    }
}
