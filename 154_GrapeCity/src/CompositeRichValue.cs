/*
 * Combines several rich values into one whose fields are the union of their field names, each name
 * kept once in first-seen order, computed on first use and cached. A named field is read from the
 * first value that has it. Index-based reads, the primitive getters and IsSameField return fixed
 * empty or failure results.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

internal sealed class CompositeRichValue : IRichValue
{
	private string[] _sameFields;
	private int _fieldCount;
	private IRichValue[] _values;
	private int _count;

	/// <summary>
	/// Only the first count entries of values are used, and the array is kept as passed rather than
	/// copied.
	/// </summary>
	public CompositeRichValue(IRichValue[] values, int count)
	{
		_values = values;
		_count = count;
	}

	private string[] GetFieldNames()
	{
		var names = _sameFields;
		if (names == null)
		{
			// The ordinal set drops repeated names. Example: values with fields {Name, Age} and
			// {Age, City} give Name, Age, City and a count of 3.
			var tester = new HashSet<string>(StringComparer.Ordinal);

			var colNames = new DynamicArray<string>(0);
			var values = this._values;
			var valueCount = this._count;

			for (int i = 0; i < valueCount; i++)
			{
				var value = values[i];

				var fieldCount = value.FieldCount;
				for (int j = 0; j < fieldCount; j++)
				{
					var name = value.GetFieldName(j);
					if (tester.Add(name))
					{
						colNames.Add(name);
					}
				}
			}

			_fieldCount = colNames._size;
			// The cached array is the growable buffer, which can be longer than the name count, so
			// valid indexes are bounded by FieldCount, not by the array length.
			return _sameFields = colNames._innerArray;
		}

		return names;
	}

	public int FieldCount
	{
		get
		{
			// Only GetFieldNames sets _fieldCount, so it must run before the count is read.
			if (_sameFields == null)
			{
				GetFieldNames();
			}
			return _fieldCount;
		}
	}

	public bool? ShowDetailsIcon { get; set; }

	public PrimitiveValueType ValueType => PrimitiveValueType.Empty;

	public DateTime GetDate(IEvaluationContext context = null, bool catchError = true)
	{
		return DateTime.MinValue;
	}

	public CalcError GetError(IEvaluationContext context = null)
	{
		return CalcError.None;
	}

	public string GetFieldName(int index)
	{
		return GetFieldNames()[index];
	}

	public bool GetLogical(IEvaluationContext context = null, bool catchError = true)
	{
		return false;
	}

	public double GetNumber(IEvaluationContext context = null, bool catchError = true)
	{
		return double.NaN;
	}

	public object GetObject(IEvaluationContext context = null, bool catchError = true)
	{
		return null;
	}

	public string GetText(IEvaluationContext context = null, bool catchError = true)
	{
		return null;
	}

	public TimeSpan GetTime(IEvaluationContext context = null, bool catchError = true)
	{
		return TimeSpan.MinValue;
	}

	public bool IsSameField(IRichValue value)
	{
		return false;
	}

	public bool TryGetFieldValue(int index, IPrimitiveValue result)
	{
		return false;
	}

	public bool TryGetFieldValue(int index, ref CellValue result)
	{
		return false;
	}

	public bool TryGetFieldValue(string name, out object value)
	{
		var values = _values;
		var count = _count;

		// Values are tried in order, so when several values share a name the earliest one wins.
		for (var i = 0; i < count; i++)
		{
			var item = values[i];
			if (item.TryGetFieldValue(name, out value))
			{
				return true;
			}
		}

		value = null;
		return false;
	}
}
