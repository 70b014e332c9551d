/*
 * The read side of a scalar: its kind, and getters that read it as a number, text, logical, error,
 * date, time or object. Every getter's context defaults to null. Every getter except GetError also
 * takes catchError, which defaults to true.
 */
using System;

namespace GrapeCity.CalcEngine
{
    public interface IReadonlyPrimitiveValue
    {
        PrimitiveValueType ValueType { get; }

        double GetNumber(IEvaluationContext context = null, bool catchError = true);
        string GetText(IEvaluationContext context = null, bool catchError = true);
        bool GetLogical(IEvaluationContext context = null, bool catchError = true);
        CalcError GetError(IEvaluationContext context = null);
        System.DateTime GetDate(IEvaluationContext context = null, bool catchError = true);
        TimeSpan GetTime(IEvaluationContext context = null, bool catchError = true);
        object GetObject(IEvaluationContext context = null, bool catchError = true);
    }
}
