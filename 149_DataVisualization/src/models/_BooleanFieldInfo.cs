/*
 * Treats a boolean field as a category axis. Values are held as MultiType, the range runs from
 * index 0 to the last index of _values, and an item maps to the position of its value in that
 * list. Comparison reads the property by name and orders false before true.
 */
using DataVisualization.core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _BooleanFieldInfo: _FieldInfo
	{
        private List<MultiType> __values;

		public _BooleanFieldInfo(string name, List<bool> values= null)
			: base(name, DataType.Boolean) 
		{
			if (values == null) 
			{
				values = new List<bool>();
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
				// With no argument, the maximum is the last index, so two stored values give 1 and
				// an empty list gives 0. The setting forms store nothing and just return the first
				// argument.
				return _values != null && _values.Any()? _values.Count- 1: 0;
			}
 
            return value.FirstOrDefault();
		}

        public override MultiType _toItem(List<object> items)
		{
            if (items == null)
            {
                return null;
            }

            // The first item whose property is non-null supplies the value; the result is null
            // when no item has one.
            foreach (var item in items)
            {
                var value = ReflectionExtends.GetProperty(item, _name);
	
                if (value != null ) 
                {
                    return new MultiType(value);
                }
            }
            return null;
		}

        public override double _compare(object a, object b)
		{
			// A null item, a missing property or a null value each count as false, so false sorts
			// before true.
			bool ba = false;

            if (a != null) 
            {
                var value = ReflectionExtends.GetProperty(a, _name);
                if (value != null) 
                {
                    ba = Convert.ToBoolean(value);
                }
                
            }
			
			bool bb = false;

            if (b != null) 
            {
                var value = ReflectionExtends.GetProperty(b, _name);
                if (value != null) 
                {
                    bb = Convert.ToBoolean(value);
                }
            }

			if (ba == bb)
			{
				return 0;
			}

			if (ba)
			{
				return 1;
			}
			else
			{
				return -1;
			}
		}

        public override double? _toValue(List<object> items)
		{
            var item = _toItem(items);

			if (item == null)
			{
				return null ;
			}
			
			// Position of the first stored value equal to the item, or -1 when none matches.
			return _values.IndexOf(item);
		}
	}
}
