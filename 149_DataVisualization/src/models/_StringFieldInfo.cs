/*
 * Treats a string field as a category axis, like the boolean field. The range runs from 0 to the
 * last index of _values, items map to value positions, and ordering follows the text of the
 * property.
 */
using DataVisualization.core;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _StringFieldInfo: _FieldInfo
	{
        private List<MultiType> __values;

		public _StringFieldInfo(string name, List<string> values= null)
			: base(name,  DataType.String) 
		{
			if (values == null) 
			{
				values = new List<string>();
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

        public override double _minimum(params double[] value)
		{
			if (value.Length == 0) 
			{
				return 0;
			}
 
            return value.FirstOrDefault();
		}

        public override double _maximum(params double[] value)
		{
			if (value.Length == 0) 
			{
				// With no argument, the maximum is the last index, so three values give 2; the
				// setting forms store nothing.
				return _values != null && _values.Any()?  _values.Count()- 1: 0;
			}
 
            return value.FirstOrDefault();
		}

        public override MultiType _toItem(List<object> items)
		{
            if (items == null)
            {
                return null;
            }

            // The first item with a non-null property wins; the result is null when none has one.
            foreach (var item in items)
            {
                var value=  ReflectionExtends.GetProperty(item, _name);

                if (value != null)
                {
                    return new MultiType(value);
                }
            }

			return null;
		}

        public override double _compare(object a, object b)
		{
			string da = null;

			// Values are compared through ToString, so properties that are not strings are ordered
			// by their text.
			if( a != null)
			{
				var value = ReflectionExtends.GetProperty(a, _name);

				if (value != null)
				{
					da = value.ToString();
				}
			}

			string db = null;

			if( b != null)
			{
				var value = ReflectionExtends.GetProperty(b, _name);

				if (value != null)
				{
					db = value.ToString();
				}
			}

			if (da == db)
			{
				return 0;
			}

			// A missing value sorts before any text. Otherwise string.CompareTo gives a
			// culture-sensitive order, whose result can be any integer and is reduced to its sign
			// by InfoComparer.
			if (da == null)
			{
				return -1;
			}

			if (db == null)
			{
				return 1;
			}

			return da.CompareTo( db );
		}

        public override double? _toValue(List<object> items)
		{
			MultiType item= _toItem(items);

			if (item == null)
			{
				return null;
			}

			// Position of the first stored value equal to the item, or -1 when none matches.
			return _values.IndexOf( item );
		}
	}
}
