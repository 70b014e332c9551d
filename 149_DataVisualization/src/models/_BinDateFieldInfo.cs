/*
 * Exposes a date field under the alias from a bin transform option, and passes range, item
 * extraction, comparison and numeric conversion to the wrapped _DateFieldInfo. _parse builds one
 * from the option and the field dictionary. The range setters write through to the source field,
 * so the bin and its source share one minimum and maximum.
 */
using DataVisualization.core;
using DataVisualization.options;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _BinDateFieldInfo: _FieldInfo
	{
        private _DateFieldInfo ___field;

		private IBinTransformOption ___option;

        public _BinDateFieldInfo(IBinTransformOption option, _DateFieldInfo field) 
			: base( option.asas, field._type) 
		{
			___option = option;

			___field = field;
		}

        public override List<MultiType> _values
		{
			
			get{

				// Each read builds a new list that wraps every value of the source field.
				return ___field._values.Select( p => new MultiType(p)).ToList();
			}

		}

		public static _BinDateFieldInfo _parse(IBinTransformOption option, Dictionary<string,_FieldInfo> fields)
		{
			if (option.field == null)
			{
				return null;
			}

			// Unlike the number version, a date bin also needs a non-null bin setting, as well as
			// a non-empty alias and a non-empty field name.
			if (option.bin != null && option.asas != null && option.asas.Length > 0 &&
				option.field != null && option.field.Length > 0)
			{
				// The name must be a key of fields, because the dictionary indexer throws for a
				// missing key; a source that is not a date field yields null.
				_FieldInfo field = fields[option.field];
				if (field != null && field is _DateFieldInfo )
				{
					return new _BinDateFieldInfo(option, field as _DateFieldInfo);
				}
			}

			return null;
		}

        public override double _minimum(params double[] value)
		{
			return ___field._minimum(value);
		}

        public override double _maximum(params double[] value)
		{
			return ___field._maximum(value);
		}

		public IBinTransformOption _option()
		{
			return ___option;
		}

		public _DateFieldInfo _originalField()
		{
			return ___field;
		}

        public override MultiType _toItem(List<object> items)
		{
			return new MultiType( ___field._toItem( items ) );
		}

        public override double _compare(object a, object b)
		{
			return ___field._compare(a, b);
		}

        public override double? _toValue(List<object> items)
		{
			return ___field._toValue(items);
		}

		public override bool _equals(_FieldInfo obj)
		{
			// Equal only to another date bin whose source field is equal and whose alias name is
			// the same.
			if (obj is _BinDateFieldInfo info)
			{
				if (___field._equals(info.___field) && _name == info._name)
				{
					return true;
				}
			}
			
			return false;
		}
	}
}
