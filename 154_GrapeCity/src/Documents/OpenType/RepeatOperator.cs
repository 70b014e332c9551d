/*
 * Implements repeat: pops a procedure and an integer count, then runs the procedure's element
 * range that many times through ExecuteRange with the execution depth raised. It stops early when
 * that call reports true.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class RepeatOperator : OperatorObject
    {
        RepeatOperator() : base(DP.PsOperatorType.Repeat, "repeat") { }
        public static readonly RepeatOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            // Pop2 names the top operand procedureValue and the one beneath it countValue.
            context.OperandStackProperty.Pop2(out PsObjectValue procedureValue, out PsObjectValue countValue);

            if (countValue.Value is IntegerObject countObject
                && procedureValue.Value is ProcedureObject procedure)
            {
                int count = countObject.Value;
                if (count < 0)
                {
                    ErrorThrower.ThrowPsError(DP.PsError.RangeCheck);
                }
                // A count of 0 returns before PushExecDepth, which is needed because the do-while
                // below runs its body at least once.
                if (count == 0)
                {
                    return;
                }
                PsObjectValue[] elements = procedure.Elements;
                int start = procedure.Offset;
                int end = start + procedure.Type;
                context.PushExecDepth();
                do
                {
                    if (context.ExecuteRange(elements, start, end) == true)
                    {
                        break;
                    }
                } while (--count > 0);
                context.PopExecDepth();
            }
            else
            {
                ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
            }
        }
    }
}
