/*
 * A full evaluation value built on IPrimitiveValue. Besides a scalar, it can hold one or more
 * range references with their sources, a values array, or a delegate. Reads of references and
 * sizes take the evaluation context, and GetPrimitiveValue reduces the value to one scalar.
 */
using System;

namespace GrapeCity.CalcEngine
{
    public interface IValue : IPrimitiveValue
    {
        int ReferenceCount { get; }
        int ReferenceSourceCount { get; }

        IReferenceSource GetReferenceSource(IEvaluationContext context);
        IReferenceSource GetReferenceSource2(IEvaluationContext context);
        /// <summary>
        /// Picks one source by sourceIndex, which ranges below ReferenceSourceCount.
        /// </summary>
        IReferenceSource GetReferenceSource(IEvaluationContext context, int sourceIndex);
        /// <summary>
        /// index defaults to 0, so callers holding a single reference can omit it.
        /// </summary>
        RangeReference GetReference(IEvaluationContext context, int index = 0);
        RangeReference GetAccessibleReference(IEvaluationContext context, int index = 0);
        int GetRowCount(IEvaluationContext context);
        int GetColumnCount(IEvaluationContext context);
        /// <summary>
        /// Copies this value's references into array starting at position index; the array needs
        /// room for ReferenceCount items from there.
        /// </summary>
        void CopyReferenceTo(IEvaluationContext context, RangeReference[] array, int index);

        void SetReference(IEvaluationContext context, CellReference cellRef, IReferenceSource refSource);
        void SetReference(IEvaluationContext context, RangeReference rangeRef, IReferenceSource refSource);
        void SetReference(IEvaluationContext context, RangeReference[] rangeRefs, IReferenceSource refSource);
        /// <summary>
        /// The only overload that takes separate start and end sources for a single range.
        /// </summary>
        void SetReference(IEvaluationContext context, RangeReference rangeRef, IReferenceSource startRefSource, IReferenceSource endRefSource);
        void SetValue(IValuesArray valuesArray);

        IValuesArray GetValuesArray();
        IValuesArray CreateValuesArray(int rowCount, int columnCount);
        IDelegate GetDelegate();

        /// <summary>
        /// This ValueType is the engine's own enum, not System.ValueType, because a member of the
        /// enclosing namespace wins over the using directive. It hides the inherited ValueType
        /// property, which is typed PrimitiveValueType.
        /// </summary>
        ValueType ValueType { get; }
        IPrimitiveValue GetPrimitiveValue(IEvaluationContext context);

    }
}
