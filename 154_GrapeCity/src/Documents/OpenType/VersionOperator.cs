/*
 * Pushes the fixed version string "1.0" onto the operand stack; it consumes no operands and reads
 * no context state.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class VersionOperator : OperatorObject
    {
        private VersionOperator() : base(PsOperatorType.Version, "version") { }

        public override void Execute(PostScriptContext context)
        {
            context.OperandStackProperty.Push(new PsObjectValue("1.0"));
        }

        public static readonly VersionOperator Instance = new VersionOperator();
    }
}
