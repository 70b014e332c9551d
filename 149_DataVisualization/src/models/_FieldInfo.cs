/*
 * Base for the field kinds. It holds a name, a data type and a value list that each subclass
 * supplies, and declares abstract range, extraction, comparison and numeric conversion. It adds
 * value tracking, a guard for Sum and Average, and a cached comparer that wraps _compare.
 */
using DataVisualization.core;
using DataVisualization.core.collections;
using DataVisualization.options;
using System.Collections.Generic;

namespace DataVisualization.models
{
    internal abstract class _FieldInfo
	{
        public readonly string _name;

        public readonly DataType _type;

		public _FieldInfo(string name, DataType ? type)
		{
			_name = name;
			
			// A null type leaves _type at the default value of DataType.
			if( type != null)
			{
				_type = type.Value;
			}
		}

		public abstract List<MultiType> _values { get; }

        private HashSet<MultiType> __hashSet = new HashSet<MultiType>();

		/// <summary>
		/// Values go both to the hash set and to _values. containsValue consults only the set, so
		/// it does not see values given to a subclass constructor.
		/// </summary>
		public virtual void addValue(MultiType value)
		{
			__hashSet.Add( value );

			_values.Add( value );
		}

        public virtual bool containsValue(MultiType value)
		{
			return __hashSet.Contains(value);
		}

		public abstract double _minimum(params double[] value) ;

		public abstract double _maximum(params double[] value) ;
	
		public virtual double _aggregate(List<object> items, Aggregate aggregate)
		{
			CollectionView view = new CollectionView(items);

			// Sum and Average return NaN when no item has a non-null value for this field, which
			// includes an empty list; other aggregates go straight to the view.
			if (aggregate == Aggregate.Sum || aggregate == Aggregate.Average) 
			{
				bool allNull = true;

				foreach (var item in items) 
				{
					if (ReflectionExtends.GetProperty(item, _name) != null) 
					{
						allNull = false;

						break;
					}
				}

				if (allNull) 
				{
					return double.NaN ;
				}
			}
 
            return view.getAggregate(aggregate, _name);
		}

		public abstract MultiType _toItem(List<object> items) ;

		public abstract double _compare(object a, object b) ;

        public virtual bool _equals(_FieldInfo obj)
		{
			bool ret = obj._type == _type && _name == obj._name;

			return ret;
		}

		public abstract double? _toValue(List<object> items) ;

		public InfoComparer InfoComparer
		{
			get
			{
				// Built once and reused; it reduces the double from _compare to -1, 0 or 1.
				if( _infoComparer == null)
				{
					_infoComparer = new InfoComparer( _compare );
				}
				return _infoComparer;
			}
		}

		private InfoComparer _infoComparer;
	}
}
