/*
 * A writable scalar: one setter for each primitive kind, Reset, and comparison with another value
 * under a context. The number and text setters take an evaluation context; the others do not.
 */
using System;

namespace GrapeCity.CalcEngine
{
    public interface IPrimitiveValue : IReadonlyPrimitiveValue
    {
        void SetValue(IEvaluationContext context, double value);
        /// <summary>
        /// directValue defaults to false; this object overload is the only setter with an optional
        /// flag.
        /// </summary>
        void SetValue(object value, bool directValue = false);
        void SetValue(CalcError value);
        void SetValue(IEvaluationContext context, string value);
        void SetValue(bool value);
        void SetValue(DateTime value);
        void SetValue(TimeSpan value);
        void Reset();
        int CompareTo(IEvaluationContext context, IPrimitiveValue value);
    }
}
