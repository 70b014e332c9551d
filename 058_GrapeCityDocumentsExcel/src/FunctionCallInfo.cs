/*
 * Describes one spreadsheet function and runs it. The metadata covers parameter names, fixed
 * arguments, argument counts and limits, the result type, format and category, and switches such
 * as lazy, special, async and volatile. Each Evaluate method takes an EvalContext and an
 * ArgumentReader and returns the result in a different form: a reference, enumerated cells, a
 * value, a number, text or a logical. EvaluateAsync returns a Task of object, and
 * EvaluateWithContext also takes a CalcCallback.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GrapeCity.Documents.Excel
{
    internal interface FunctionCallInfo
    {
        string[] ParameterNames { get; }
        bool IsVolatile2 { get; }
        ArgumentValueFlags ResultType { get; }
        bool IsRangeResult { get; }
        ArrayFormulaFlags ResultFormat { get; }
        AxisKind ResultCategory { get; }
        bool IsArrayArgument { get; }
        bool IsInlineResult { get; }
        string FormatResult(InvariantFormats formats);

        OperandList FixedArguments { get; }
        int ArgumentCount { get; }
        int MaxArgumentCount { get; }
        bool IsLazy { get; }
        bool IsSpecial { get; }
        bool IsAsync { get; }
        Operand GetArgument(int index);
        CalcReferenceBase EvaluateWithContext(EvalContext context, ArgumentReader args, CalcCallback callback);
        CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args);
        IEnumerable<CellReference> EnumerateResults(EvalContext context, ArgumentReader args);
        CalcValue EvaluateSafeValue(EvalContext context, ArgumentReader args);
        double EvaluateSafeNumber(EvalContext context, ArgumentReader args);
        string EvaluateText(EvalContext context, ArgumentReader args);
        bool EvaluateLogical(EvalContext context, ArgumentReader args);
        CalcReferenceBase EvaluateReference(EvalContext context, ArgumentReader args);
        ArgumentValueFlags ResolveResultType(ArgumentValueFlags[] argumentTypes);
        Task<object> EvaluateAsync(EvalContext context, ArgumentReader args);
    }
}
