/*
 * Bitwise XOR of two validated integers, plugged into the shared two-argument checks of
 * UltraCalcFunctionBitOperation.
 */
namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionBitXor : UltraCalcFunctionBitOperation
    {
        protected override long Evaluate( long value1, long value2 )
        {
            return value1 ^ value2;
        }

        public override string Name
        {
            get { return "bitxor"; }
        }
    }
}
