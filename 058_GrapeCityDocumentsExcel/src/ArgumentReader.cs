/*
 * Reads the arguments of a function call by index within an EvalContext. Each argument can be
 * evaluated to a CalcReferenceBase, enumerated as cell references, or read as a scalar, number,
 * text or logical value, and checked for pending or volatile state. The reader also exposes the
 * formats, settings and contexts of the call, and SliceFrom gives a reader over the arguments from
 * a start index on.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal interface ArgumentReader
    {
        bool IsDirty { get; }
        FormulaContext3 CurrentNumberFormat { get; }
        int Count { get; }
        InvariantFormats Formatting { get; }
        CalcSettings Settings { get; }
        CalcContext Context { get; }
        CalcContext2 Host { get; }
        ArgumentReader SliceFrom(int start);
        CalcReferenceBase[] EvaluateFrom(EvalContext context, int start);
        CalcReferenceBase EvaluateAt(EvalContext context, int index);
        IEnumerable<CellReference> GetReferencesAt(EvalContext context, int index);
        CalcValue GetScalarAt(EvalContext context, int index);
        double GetNumberAt(EvalContext context, int index);
        string GetTextAt(EvalContext context, int index);
        bool GetLogicalAt(EvalContext context, int index);
        bool IsPending(int index);
        bool IsVolatile(int index);
    }
}
