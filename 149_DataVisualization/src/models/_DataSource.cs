/*
 * Profiles a list of data items into per-property field descriptions, then adds binned fields
 * derived from transform options. The constructor runs the item analysis first and then parses
 * each transform against those fields, so a bin can refer to fields found in the items. The first
 * non-null value seen for a property fixes that field's kind. Each kind then gathers its distinct
 * values, and numbers and dates also track a minimum and maximum. Date values that arrive as text
 * are read with a parser built lazily from the option's date formats.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Reflection;
using DataVisualization.options;
using static DataVisualization.core.Utils;
using DateTime = DataVisualization.core.DateTime;
namespace DataVisualization.models
{
	internal class _DataSource
	{
		private List<object> ___items;
		private _DataOption ___option;
		private List<_BinTransformOption> ___transformOptions;
		private Dictionary<string, _FieldInfo> ___fields = new Dictionary<string, _FieldInfo>();
        public _DataSource(List<object> items, _DataOption option, List<_BinTransformOption> transformOptions)
		{
			___items = items;
			___option = option;
			___transformOptions = transformOptions;
			___fields = _analyseItems(_items());
			if (transformOptions != null)
			{
				foreach(var transformOption in transformOptions)
				{
					// A bin field whose name is already taken by an item property is dropped, so
					// analysed data fields win over transforms; a null result is skipped too.
					var binfi = _analyseTransform(transformOption, ___fields);
					if (binfi != null && !___fields.ContainsKey(binfi._name))
					{
						___fields[binfi._name] = binfi;
					}
				}
			}
		}

		public Dictionary<string, _FieldInfo> _fields()
		{
			return ___fields;
		}
		public List<object> _items()
		{
			return ___items;
		}
		public _DataOption _option()
		{
			return ___option;
		}
		public List<_BinTransformOption> _transformOptions()
		{
			return ___transformOptions;
		}

		/// <summary>
		/// 日期解析器
		/// </summary>
		private _DateStringParser ___dateParser;
		/// <summary>
		/// The parser is built once and reused, so later changes to the option's date formats are
		/// not seen. A boolean true selects the default format list, a list of values is read as
		/// format strings, and any other setting leaves the list empty.
		/// </summary>
		protected _DateStringParser _dateParser()
		{
			if (___dateParser == null)
			{
				List<string> formats = new List<string>();
				var optionformat = ___option.dateFormats;
				if (optionformat.IsType<bool>() && optionformat.GetValue<bool>())
				{
					if (optionformat != null)
					{
						formats = DataVisualization.Utils.___Constant_Core_Default_Date_Formats;
					}
					else
					{
						formats = new List<string>();
					}
				}
				else if (optionformat.IsType<List<MultiType>>())
				{
					formats = optionformat.GetValue<List<MultiType>>().Select(i => i.GetValue<string>()).ToList();
				}
				___dateParser = new _DateStringParser(formats);
			}
			return ___dateParser;
		}
		/// <summary>
		/// 字段分析 解析 items的字段及取值
		/// </summary>
		private Dictionary<string, _FieldInfo> _analyseItems(List<object> items)
		{
			var fields = new Dictionary<string, _FieldInfo>();
			foreach (var item in items)
			{
				var ps = item.GetProperties();
				foreach (var p in ps)
				{
					var value = item.GetProperty(p);
					// A property seen only with nulls so far stays a _NullFieldInfo and is
					// replaced by a typed field when its first non-null value appears; once typed,
					// its kind does not change. A value of any other type stops the whole analysis
					// with an exception.
					if (!fields.ContainsKey(p) || fields[p] is _NullFieldInfo)
					{
						if (isNumber(value)) { fields[p] = new _NumberFieldInfo(p, null); }
						else if (value is string) { fields[p] = new _StringFieldInfo(p, null); }
						else if (value is DateTime || value is System.DateTime) { fields[p] = new _DateFieldInfo(p, new List<DateTime>(), _dateParser()); }
						else if (value is bool) { fields[p] = new _BooleanFieldInfo(p, null); }
						else if (value == null) { fields[p] = new _NullFieldInfo(p); }
						else { throw new System.Exception("unknown type"); }
					}

					var fi = fields[p];
					if(fi is _NumberFieldInfo)
                    {
						// Null becomes NaN and is skipped, and NaN in the minimum or maximum means
						// not yet set. Example: the values null, 3, 1 for one property give a null
						// field, then a number field with minimum and maximum 3, then minimum 1,
						// holding the distinct values 3 and 1.
						var temp = value == null ? double.NaN : Convert.ToDouble(value);
						if (!double.IsNaN(temp))
						{//寻找最最大值最小值
							if (double.IsNaN(fi._minimum()) || fi._minimum() > temp) { fi._minimum(temp); }
							if (double.IsNaN(fi._maximum()) || fi._maximum() < temp) { fi._maximum(temp); }
							var iv = new MultiType(temp);
							if (!fi.containsValue(iv)) { fi.addValue(iv); }
						}
					}
					else if (fi is _DateFieldInfo)
                    {//数据中日期可能有两种类型 1 自定义类型库DateTime 2 System.DateTime
						// Both date types become the library DateTime. Any other value in a date
						// field is parsed as text, and a value that parses to null is left out of
						// the range and the value set.
						DateTime temp = null;
						if (value != null)
						{
							if (value is DateTime vtdt){temp = vtdt;}
							else if (value is System.DateTime dt) { temp = new DateTime(dt); }
							else {temp = _dateParser()._parseDate(value.ToString());}

							if (temp != null)
							{
								if (double.IsNaN(fi._minimum()) || fi._minimum() > temp.valueOf()) { fi._minimum(temp.valueOf()); }
								if (double.IsNaN(fi._maximum()) || fi._maximum() < temp.valueOf()) { fi._maximum(temp.valueOf()); }
								var iv = new MultiType(temp);
								if (!fi.containsValue(iv)) { fi.addValue(iv); }
							}
						}
					}
					else if (fi is _StringFieldInfo)
					{
						// Strings and booleans only collect their distinct non-null values and
						// keep no range.
						var temp = value;
						var iv = new MultiType(temp);
						if (temp != null && !fi.containsValue(iv)) { fi.addValue(iv); }
					}
					else if (fi is _BooleanFieldInfo)
					{
						var temp = value;
						var iv = new MultiType(temp);
						if (temp != null && !fi.containsValue(iv)) { fi.addValue(iv); }
					}
				}
			}
			return fields;
		}

		private _BinNumberFieldInfo _analyseTransform(_BinTransformOption option, Dictionary<string, _FieldInfo> fields)
		{
			return _BinNumberFieldInfo._parse(option, fields);
		}
	}

}
