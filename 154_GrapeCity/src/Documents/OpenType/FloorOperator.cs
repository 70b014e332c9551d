/*
 * Implements floor: a real on top of the stack is replaced by its floor as a real, so -2.5 becomes
 * -3.0, while an integer is left in place unchanged.
 */
#nullable disable
using System;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class FloorOperator : OperatorObject
    {
        private FloorOperator()
            : base(PsOperatorType.Floor, "floor")
        {
        }

        public static readonly FloorOperator FloorOperatorInstance = new FloorOperator();

        public override void Execute(PostScriptContext ctx)
        {
            PsObjectValue o = ctx.OperandStackProperty.Peek();
            if (!(o.Value is RealObject num))
            {
                // Anything that is neither a real nor an integer is a type error.
                if (o.ObjectType != PsObjectType.Integer)
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);
                return;
            }

            ctx.OperandStackProperty.Replace(new PsObjectValue((float)Math.Floor(num.Value)));
        }

    }
}
