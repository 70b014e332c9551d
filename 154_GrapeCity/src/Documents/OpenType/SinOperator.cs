/*
 * Replaces the number on top of the stack with its sine, taking the operand in degrees and always
 * producing a real.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class SinOperator : OperatorObject
    {
        private SinOperator() : base(PsOperatorType.Sin, "sin") { }

        public override void Execute(PostScriptContext context)
        {
            PsObjectValue operand = context.OperandStackProperty.Peek();
            double angle = 0;
            if (operand.ObjectType == PsObjectType.Integer)
            {
                angle = operand.GetInt();
            }
            else
            {
                var real = operand.Value as RealObject;
                if (real != null)
                {
                    angle = real.Value;
                }
                else
                {
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);
                }
            }
            // Degrees are turned into radians before Math.Sin, so 30 becomes about 0.5236 radians
            // and gives 0.5; the result is stored as a float real.
            context.OperandStackProperty.Replace(new PsObjectValue((float)Math.Sin(angle * (Math.PI / 180.0))));
        }

        public static readonly SinOperator Instance = new SinOperator();
    }
}
