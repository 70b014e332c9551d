/*
 * Wraps a typed array so the calc engine can hold it as a cell value whose type is Array. Only
 * GetObject hands out the data. Every other getter returns a default and, when reportError is true
 * and a context is given, sets CalcError.Value on that context.
 */
using System;
using GrapeCity.CalcEngine;

internal class ArrayValue<T> : IReadonlyPrimitiveValue, ICellValue
{
    /// <summary>
    /// Keeps the caller's array reference without copying it, so later changes to that array show
    /// through Values.
    /// </summary>
    public ArrayValue(T[] values) { Values = values;}

    private T[] _values;
    public T[] Values { get {return _values; } set { _values = value; } }

    PrimitiveValueType IReadonlyPrimitiveValue.ValueType
    {
        get { return PrimitiveValueType.Array; }
    }

    DateTime IReadonlyPrimitiveValue.GetDate(IEvaluationContext context, bool reportError)
    {
        if (reportError && context != null) context.Error = CalcError.Value;
        return DateTime.MinValue;
    }
    CalcError IReadonlyPrimitiveValue.GetError(IEvaluationContext context)
    {
        // Returns CalcError.Value whatever the context, even when no error was set on it.
        return CalcError.Value;
    }

    bool IReadonlyPrimitiveValue.GetLogical(IEvaluationContext context, bool reportError)
    {
        if (reportError && context != null) context.Error = CalcError.Value;
        return false;
    }

    double IReadonlyPrimitiveValue.GetNumber(IEvaluationContext context, bool reportError)
    {
        if (reportError && context != null) context.Error = CalcError.Value;
        return 0.0;
    }

    object IReadonlyPrimitiveValue.GetObject(IEvaluationContext context, bool reportError)
    {
        // Returns the stored array itself and ignores reportError, so callers share and can change
        // the same instance.
        return Values;
    }

    string IReadonlyPrimitiveValue.GetText(IEvaluationContext context, bool reportError)
    {
        if (reportError && context != null) context.Error = CalcError.Value;
        return null;
    }

    TimeSpan IReadonlyPrimitiveValue.GetTime(IEvaluationContext context, bool reportError)
    {
        if (reportError && context != null) context.Error = CalcError.Value;
        return TimeSpan.MinValue;
    }

    public override string ToString()
    {
        // Renders as an empty string whatever the array holds.
        return "";
    }
}
