/*
 * Holds a date field: its values, a minimum and maximum set from outside, and an optional string
 * parser. _parse turns strings, dates and JSON date tokens into the library's DateTime. _toItem,
 * _compare and _toValue all read the named property from data items through _parse.
 */
using DataVisualization.core;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _DateFieldInfo: _FieldInfo
	{
        /// <summary>
        /// Both bounds stay NaN until a caller passes a value to _minimum or _maximum.
        /// </summary>
        private double ___minimum = double.NaN;

		private double ___maximum = double.NaN;

		private _DateStringParser ___dateParser;

        private List<MultiType> __values;

		public _DateFieldInfo(string name, List<DateTime> values= null,_DateStringParser dateParser= null)
			: base(name, DataType.DateTime) 
		{
			if (values == null) 
			{
				values = new List<DateTime>();
			}

			___dateParser = dateParser;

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
        /// Acts as getter and setter in one: no argument returns the stored bound, and an argument
        /// stores its first element and returns it.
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

		public _DateStringParser _dateParser()
		{
			return ___dateParser;
		}

        public DateTime _parse(object item)
		{
			// Strings go through the date parser given to the constructor, so parsing a string
			// requires that a parser was supplied.
			if (item is string)
			{
				return _dateParser()._parseDate( item.ToString() );
			}
			else if (item is DateTime)
			{
				return (DateTime)item;
			}
			else if (item is System.DateTime)
			{
				return new DateTime(( System.DateTime)item);
			}
			else if (item is JValue)
			{
				var jvalue=  item as JValue;

                if (jvalue != null && jvalue.Type == JTokenType.Date && jvalue.Value != null)
                {
                    return new DateTime(( System.DateTime)jvalue.Value );
                }
			}				

			return null;
		}

        public override MultiType _toItem(List<object> items)
		{
            if (items == null)
            {
                return null;
            }

            // The first item whose property parses to a date wins; the result is null when none
            // does.
            foreach (var item in items)
            {
				var value=  _parse( ReflectionExtends.GetProperty(item, _name));

                if (value != null)
                {
                    return new MultiType(value);
                }
            }

			return null;
		}

        public override double _compare(object a, object b)
		{
			DateTime da = null;

			if( a != null)
			{
				var value = ReflectionExtends.GetProperty(a, _name);

				if (value != null)
				{
					da = _parse(value);
				}
			}
			
			
			DateTime db = null;

			if( b != null)
			{
				var value = ReflectionExtends.GetProperty(b, _name);

				if (value != null)
				{
					db = _parse(value);
				}
				
			}

			// Items without a parsable date sort before those with one; otherwise the sign of the
			// difference decides the order.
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

			if (da == db)
			{
				return 0;
			}

			return (da - db) > 0? 1 : -1;
			
		}

        public override double? _toValue(List<object> items)
		{
			MultiType item= _toItem(items);

			if (item == null)
			{
				return null;
			}

			if (item.IsType<DateTime>())
			{
				// A found date becomes a number through valueOf; anything else gives null.
				return item.GetValue<DateTime>().valueOf();
			}
			
			return null;
		}
	}
}
