/*
 * Pops a boolean and copies it into the context's IsMarkedProperty, pushing nothing back. Any
 * other operand raises a type error, and that popped value is not restored to the stack.
 */
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class SetPackingOperator : OperatorObject
    {
        private SetPackingOperator() : base(PsOperatorType.SetPacking, "setpacking") { }

        public override void Execute(PostScriptContext context)
        {
            var operand = context.OperandStackProperty.Pop();
            var boolean = operand.Value as BooleanObject;
            if (boolean != null)
            {
                context.IsMarkedProperty = boolean.Value;
            }
            else
            {
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
            }
        }

        public static readonly SetPackingOperator Instance = new SetPackingOperator();
    }
}
