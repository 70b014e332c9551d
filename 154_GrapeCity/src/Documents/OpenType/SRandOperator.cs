/*
 * Pops an integer seed and stores it as the context's random state, which the rrand operator
 * pushes back. Any other operand type raises a type error after it has already been popped.
 */
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class SRandOperator : OperatorObject
    {
        private SRandOperator() : base(PsOperatorType.SRand, "srand")
        {
        }

        public override void Execute(PostScriptContext context)
        {
            var operand = context.OperandStackProperty.Pop();
            var integer = operand.Value as IntegerObject;
            if (integer != null)
            {
                context.SetRandomState(integer.Value);
            }
            else
            {
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
            }
        }

        public static readonly SRandOperator Instance = new SRandOperator();
    }
}
