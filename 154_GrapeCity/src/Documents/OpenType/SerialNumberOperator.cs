/*
 * Pushes the fixed integer 1 as the serial number; nothing is popped and no context state is read.
 */
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class SerialNumberOperator : OperatorObject
    {
        private SerialNumberOperator() : base(PsOperatorType.SerialNumber, "serialnumber") { }

        public override void Execute(PostScriptContext context)
        {
            context.OperandStackProperty.Push(new PsObjectValue(1));
        }

        public static readonly SerialNumberOperator Instance = new SerialNumberOperator();
    }
}
