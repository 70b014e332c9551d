/*
 * Implements the PostScript index operator, which replaces the integer on top of the operand stack
 * with the entry that many places beneath it.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class IndexOperator : OperatorObject
    {
        private IndexOperator()
            : base(PsOperatorType.Index, "index")
        {
        }

        public static readonly IndexOperator IndexOperatorInstance = new IndexOperator();

        public override void Execute(PostScriptContext ctx)
        {
            var o = ctx.OperandStackProperty.Peek();
            var i = o.Value as IntegerObject;
            if (i != null)
            {
                if (i.Value < 0)
                    ErrorThrower.ThrowPsError(PsError.RangeCheck);

                // One is added because the count operand is still on the stack while this read
                // happens.
                o = ctx.OperandStackProperty.PeekAt(i.Value + 1);
                ctx.OperandStackProperty.Replace(o);
            }
            else
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
        }
    }
}
