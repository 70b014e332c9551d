/*
 * Implements the PostScript idiv operator on the operand stack. It takes two integers and leaves
 * their integer quotient, raising typecheck for a non-integer operand and undefinedresult for a
 * zero divisor.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class IDivOperator : OperatorObject
    {
        private IDivOperator()
            : base(PsOperatorType.IDiv, "idiv")
        {
        }

        public static readonly IDivOperator IDivOperatorInstance = new IDivOperator();

        public override void Execute(PostScriptContext ctx)
        {
            // The divisor is popped but the dividend is only peeked, so Replace overwrites the
            // dividend and the stack shrinks by one. C# division truncates toward zero, so 7 idiv
            // -2 leaves -3.
            var o2 = ctx.OperandStackProperty.Pop();
            var o1 = ctx.OperandStackProperty.Peek();

            var i2 = o2.Value as IntegerObject;
            var i1 = o1.Value as IntegerObject;
            if (i1 == null || i2 == null)
                ErrorThrower.ThrowPsError(PsError.TypeCheck);

            if (i2.Value == 0)
                ErrorThrower.ThrowPsError(PsError.UndefinedResult);

            ctx.OperandStackProperty.Replace(new PsObjectValue(i1.Value / i2.Value));
        }
    }
}
