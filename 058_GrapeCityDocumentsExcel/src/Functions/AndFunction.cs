using System;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// AND, and the fold that OR and XOR share: logical values and numbers (non-zero is TRUE) are
    /// combined; in ranges and arrays, text and empty cells are skipped; the first error is the
    /// result; with no logical value at all the result is #VALUE!.
    /// </summary>
    internal class AndFunction : LogicalFunction
    {
        public AndFunction() : base(new string[] { "AND" })
        {
            this.VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        public override bool EvaluateLogical(EvalContext context, ArgumentReader args)
        {
            return Aggregate(context, args, true, (a, b) => a && b);
        }

        public static bool Aggregate(EvalContext context, ArgumentReader args, bool seed, Func<bool, bool, bool> combine)
        {
            bool result = seed;
            bool found = false;
            for (int i = 0; i < args.Count; i++)
            {
                CalcReferenceBase argument = args.EvaluateAt(context, i);
                if (argument == null)
                    continue;
                if (argument.RefKind == ReferenceKind2.Reference || argument.ValueCategory == ValueKind2.Array)
                {
                    for (int area = 0; area < Math.Max(1, argument.AreaCount); area++)
                    {
                        foreach (CalcValue value in argument.GetRange(area, AllocationKind.None))
                        {
                            switch (value.Type)
                            {
                                case ValueKind2.Error:
                                    context.Error = value.ErrorValue;
                                    return false;
                                case ValueKind2.Logical:
                                    result = combine(result, value.LogicalValue);
                                    found = true;
                                    break;
                                case ValueKind2.Number:
                                    result = combine(result, value.NumberValue != 0);
                                    found = true;
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    bool value = args.GetLogicalAt(context, i);
                    if (context.Error != CalcError.None)
                        return false;
                    result = combine(result, value);
                    found = true;
                }
            }
            if (!found)
            {
                context.Error = CalcError.Value;
                return false;
            }
            return result;
        }
    }

    /// <summary>
    /// ISOMITTED(argument) inside a LAMBDA. FunctionCall evaluates it itself (EvaluateIsOmitted),
    /// since only the call knows its LAMBDA's parameters; outside a LAMBDA it is FALSE.
    /// </summary>
    internal class IsOmittedFunction : LogicalFunction
    {
        public IsOmittedFunction() : base(new string[] { "ISOMITTED" })
        {
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        public override bool EvaluateLogical(EvalContext context, ArgumentReader args)
        {
            return false;
        }
    }

    /// <summary>Argument checks of the reference functions (ROW, COLUMN, ROWS, COLUMNS ...).</summary>
    internal static class ReferenceChecks
    {
        /// <summary>
        /// Whether the argument is a cell reference. Otherwise error gets the argument's own error,
        /// or #VALUE! for a value that is no reference; a missing argument leaves it unset.
        /// </summary>
        public static bool CheckReference(ref CalcError error, CalcReferenceBase argument)
        {
            if (argument == null)
                return false;
            if (argument.RefKind == ReferenceKind2.Reference)
                return true;
            CalcError own = argument.GetError();
            error = own != CalcError.None ? own : CalcError.Value;
            return false;
        }

        /// <summary>
        /// Whether the argument can be measured (a reference, an array or a single value);
        /// an error argument gives its error.
        /// </summary>
        public static bool CheckRange(ref CalcError error, CalcReferenceBase argument)
        {
            if (argument == null)
                return false;
            if (argument.RefKind != ReferenceKind2.Reference && argument.ValueCategory == ValueKind2.Error)
            {
                error = argument.GetError();
                return false;
            }
            return true;
        }
    }
}
