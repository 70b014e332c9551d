/*
 * Presents several rich values as one merged value whose fields are the union of theirs. The
 * distinct field names are gathered once, in order of first appearance, and then cached. A lookup
 * by name goes through the wrapped values in order, and the first one that has the field answers.
 * As a primitive value it is empty: each getter returns a fixed empty result, and the index-based
 * field reads and IsSameField always report false.
 */
using GrapeCity.CalcEngine;
using System;
using System.Collections.Generic;

internal sealed class FieldNameUnion : GrapeCity.CalcEngine.IRichValue, GrapeCity.CalcEngine.IReadonlyPrimitiveValue, GrapeCity.CalcEngine.ICellValue
{
    /// <summary>
    /// Cached union of names; null until GetFieldNames first runs, after which it is never rebuilt,
    /// so later changes to the wrapped values are not seen.
    /// </summary>
    private string[] _fieldNames;
    /// <summary>
    /// Number of distinct names; FieldCount reports this rather than the array's length.
    /// </summary>
    private int _fieldNameCount;
    private GrapeCity.CalcEngine.IRichValue[] _values;
    private int _valueCount;
    private bool? _showDetailsIcon;
    /// <summary>
    /// Only the first count entries of values are ever read.
    /// </summary>
    public FieldNameUnion(GrapeCity.CalcEngine.IRichValue[] values, int count)
    {
        this._values = values;
        this._valueCount = count;
    }
    public bool? ShowDetailsIcon
    {
        get
        {
            return this._showDetailsIcon;
        }
        set
        {
            this._showDetailsIcon = value;
        }
    }
    /// <summary>
    /// Names are deduplicated with an ordinal, case-sensitive comparer. For values with fields {x,
    /// y} and {Y, y, z} the names are x, y, Y, z, and FieldCount is 4.
    /// </summary>
    string[] GetFieldNames()
    {
        string[] names = this._fieldNames;
        if (names == null)
        {
            HashSet<string> seen = new HashSet<string>((IEqualityComparer<string>)StringComparer.Ordinal);
            DynamicArray<string> collected = new DynamicArray<string>(0);
            int index = 0;
            int count;
            for (count = this._valueCount; index < count; ++index)
            {
                GrapeCity.CalcEngine.IRichValue value = this._values[index];
                int fieldCount = value.FieldCount;
                for (int fieldIndex = 0; fieldIndex < fieldCount; ++fieldIndex)
                {
                    string name = value.GetFieldName(fieldIndex);
                    if (seen.Add(name))
                        collected.Add(name);
                }
            }
            this._fieldNameCount = collected._size;
            return this._fieldNames = collected._innerArray;
        }
        return names;
    }
    public int FieldCount
    {
        get
        {
            if (this._fieldNames == null)
                this.GetFieldNames();
            return this._fieldNameCount;
        }
    }
    public PrimitiveValueType ValueType
    {
        get
        {
            return PrimitiveValueType.Empty;
        }
    }
    public DateTime GetDate(IEvaluationContext context = null, bool allowConversion = true)
    {
        return DateTime.MinValue;
    }
    public CalcError GetError(IEvaluationContext context = null)
    {
        return CalcError.Null;
    }
    public string GetFieldName(int index)
    {
        return this.GetFieldNames()[index];
    }
    public bool GetLogical(IEvaluationContext context = null, bool allowConversion = true)
    {
        return false;
    }
    public double GetNumber(IEvaluationContext context = null, bool allowConversion = true)
    {
        return double.NaN;
    }
    public object GetObject(IEvaluationContext context = null, bool allowConversion = true)
    {
        return (object)null;
    }
    public string GetText(IEvaluationContext context = null, bool allowConversion = true)
    {
        return (string)null;
    }
    public TimeSpan GetTime(IEvaluationContext context = null, bool allowConversion = true)
    {
        return TimeSpan.MinValue;
    }
    public bool IsSameField(GrapeCity.CalcEngine.IRichValue other)
    {
        return false;
    }
    public bool TryGetFieldValue(int index, IPrimitiveValue value) => false;
    public bool TryGetFieldValue(int index, ref CellValue value) => false;
    /// <summary>
    /// With values A {x, y} and B {y, z}, asking for y returns A's value. When no value has the
    /// name, value is null and the result is false.
    /// </summary>
    public bool TryGetFieldValue(string name, out object value)
    {
        IRichValue[] richValueArray = this._values;
        int i3 = 0;
        for (int i2 = this._valueCount; i3 < i2; ++i3)
        {
            GrapeCity.CalcEngine.IRichValue richValue = richValueArray[i3];
            if (richValue.TryGetFieldValue(name, out value))
                return true;
        }
        value = (object)null;
        return false;
    }
}
