/*
 * Models a field without a data type. It passes a null type to the base and reports NaN for its
 * range and aggregates. It yields no item or value, and every pair of items compares equal.
 */
using DataVisualization.core;
using System.Collections.Generic;

namespace DataVisualization.models
{
    internal class _NullFieldInfo: _FieldInfo
	{
		private List<MultiType> __values;

		public _NullFieldInfo(string name) 
			: base(name, null) 
		{
			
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
			return double.NaN ;
		}

		
		public override double _maximum(params double[] value)
		{
			return double.NaN ;
		}

        public override double _aggregate(List<object> items, Aggregate aggregate)
		{
			return double.NaN ;
		}

        public override MultiType _toItem(List<object> items)
		{
			return null;
		}

		public override double _compare(object a, object b)
		{
			return 0;
		}

        public override double? _toValue(List<object> items)
		{
			return null;
		}
	}
}
