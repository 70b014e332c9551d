/*
 * Holds a numeric field with a stored minimum and maximum that callers set, and reads values from
 * data items by property name. _compare orders items by number and puts missing or non-numeric
 * values first. _toValue returns the number that _toItem found.
 */
using DataVisualization.core;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _NumberFieldInfo: _FieldInfo
	{
        private double ___minimum = double.NaN;

        private double ___maximum = double.NaN;

        private List<MultiType> __values;

        public _NumberFieldInfo(string name, List<double> values = null) : base(name, DataType.Number)
        {
            if (values == null)
            {
                values = new List<double>();
            }

            __values = values.Select( p => new MultiType(p)).ToList();
        }

        public override List<MultiType> _values
        {
            get
            {
                if (__values == null)
                {
                    __values = new List<MultiType>();
                }

                return __values;
            }
        }

        /// <summary>
        /// With no argument, this returns the stored bound, which is NaN until first set; an
        /// argument stores its first element and returns it. For example, _minimum(3) stores 3, and
        /// a later _minimum() returns 3.
        /// </summary>
        public override double _minimum(params double[] value)
        {
            if (value.Length == 0)
            {
                return ___minimum;
            }

            ___minimum = value.FirstOrDefault();
            return value.FirstOrDefault();
        }

        public override double _maximum(params double[] value)
        {
            if (value.Length == 0)
            {
                return ___maximum;
            }

            ___maximum = value.FirstOrDefault();

            return value.FirstOrDefault();
        }

        public override MultiType _toItem(List<object> items)
        {
            // Unlike the string and boolean fields, a missing result is a MultiType wrapping null
            // rather than null itself.
            if (items == null)
            {
                return new MultiType(null);
            }

            foreach (var item in items)
            {
                var value=  ReflectionExtends.GetProperty(item, _name);

                if (value != null)
                {
                    return new MultiType(value);
                }
            }

            return new MultiType(null);
        }

        public override double _compare(object a, object b)
        {
            double? da = null;
            if (a != null)
            {
                var value = ReflectionExtends.GetProperty(a, _name);

                // A value that Utils.isNumber rejects is treated like a missing one.
                if (value != null && core.Utils.isNumber(value))
                {
                    da = System.Convert.ToDouble(value);
                }
            }

            double? db = null;
            if (b != null)
            {
                var value = ReflectionExtends.GetProperty(b, _name);

                if (value != null && core.Utils.isNumber(value))
                {
                    db = System.Convert.ToDouble(value);
                }

            }

            // Two missing values compare equal, and a missing value sorts before any number; for
            // example, 3 against 5 gives -1.
            if (da == db)
            {
                return 0;
            }

            if (da == null)
            {
                return -1;
            }

            if (db == null)
            {
                return 1;
            }

            if (da - db == 0)
            {
                return 0;
            }

            return (da - db) > 0 ? 1 : -1;

        }

        public override double? _toValue(List<object> items)
        {
			MultiType item= _toItem(items);

			// Returns the number only when Utils.isNumber accepts the item; otherwise it returns
			// null.
			if (core.Utils.isNumber(item))
			{
				return item.GetValue<double>();
			}
			
			return null;
		}
	}

}
