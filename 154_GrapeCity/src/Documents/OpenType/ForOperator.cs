/*
 * Implements for: it pops a procedure and then limit, increment and initial, and runs the
 * procedure once per control value, pushing that value before each run. When all three numbers are
 * integers, the iteration count is exact integer math; otherwise the loop works in double and
 * pushes reals. The count is computed up front, and the loop is bracketed by PushExecDepth and
 * PopExecDepth. A true result from ExecuteRange ends the loop early.
 */
#nullable disable
using System;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class ForOperator : OperatorObject
    {
        private ForOperator()
            : base(PsOperatorType.For, "for")
        {
        }

        public static readonly ForOperator ForOperatorInstance = new ForOperator();

        public override void Execute(PostScriptContext ctx)
        {
            var os = ctx.OperandStackProperty;
            var o4 = os.Pop();
            var proc = o4.Value as ProcedureObject;
            if (proc == null)
                ErrorThrower.ThrowPsError(PsError.TypeCheck);

            os.Pop3(out var limit, out var increment, out var initial);
            if (limit.ObjectType == PsObjectType.Integer &&
                increment.ObjectType == PsObjectType.Integer &&
                initial.ObjectType == PsObjectType.Integer)
            {
                int inc = increment.GetInt();
                // A zero increment is refused as a limit error.
                if (inc == 0)
                    ErrorThrower.ThrowPsError(PsError.LimitCheck);
                int init = initial.GetInt();
                int limit_ = limit.GetInt();
                // The difference is taken in long so that limit minus initial cannot overflow; for
                // 1 2 6 the count is 5 / 2 + 1 = 3, giving 1, 3, 5.
                long n = ((long)limit_ - init) / inc + 1;
                // Division truncates toward zero, so when the remainder is nonzero and the
                // difference and the increment have opposite signs, the count is one too high; for
                // initial 0, increment 3, limit -1 it drops from 1 to 0.
                if (((long)limit_ - init) % inc != 0 && (((long)limit_ - init) < 0) != (inc < 0))
                    n--;

                // A count of zero or below means the procedure never runs.
                if (n > 0)
                {
                    var values = proc.Elements;
                    int pos = proc.Offset;
                    int end = pos + proc.Type;

                    ctx.PushExecDepth();
                    do
                    {
                        os.Push(new PsObjectValue(init));
                        if (ctx.ExecuteRange(values, pos, end))
                            break;
                        init += inc;
                    } while (--n != 0);
                    ctx.PopExecDepth();
                }
            }
            else
            {
                double inc = 0;
                if (increment.ObjectType == PsObjectType.Real)
                    inc = increment.GetReal();
                else if (increment.Value is IntegerObject num)
                    inc = num.Value;
                else
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);
                if (inc == 0)
                    ErrorThrower.ThrowPsError(PsError.LimitCheck);

                double init = 0;
                if (initial.ObjectType == PsObjectType.Real)
                    init = initial.GetReal();
                else if (initial.Value is IntegerObject num2)
                    init = num2.Value;
                else
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);

                double limit_ = 0;
                if (limit.ObjectType == PsObjectType.Real)
                    limit_ = limit.GetReal();
                else if (limit.Value is IntegerObject num3)
                    limit_ = num3.Value;
                else
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);

                // The small amount added beyond 1 absorbs rounding in the division: for 0 0.1 1
                // the quotient may come out just under 10, and the count still floors to 11.
                long n = (long)Math.Floor((limit_ - init) / inc + 1.00001);

                if (n > 0)
                {
                    var values = proc.Elements;
                    int pos = proc.Offset;
                    int end = pos + proc.Type;

                    ctx.PushExecDepth();
                    do
                    {
                        // The control value is kept in double between steps and pushed as a float.
                        os.Push(new PsObjectValue((float)init));
                        if (ctx.ExecuteRange(values, pos, end))
                            break;
                        init += inc;
                    } while (--n != 0);
                    ctx.PopExecDepth();
                }
            }
        }
    }
}
