/*
 * Shifts a number left by a given amount, passing all validation and the arithmetic to
 * UltraCalcFunctionBitOperation.Shift. It does not derive from that class, so it declares its own
 * argument counts of exactly two.
 */
namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionBitLShift : BuiltInFunctionBase
    {
        #region Base class overrides

        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            return CalcFunctionUtilities.CalculateTwoNumbers( numberStack, 
				true, 
				(v, s) =>
				{
                    // A negative shift amount is passed through unchanged, which makes Shift move
                    // the bits right instead.
                    return UltraCalcFunctionBitOperation.Shift( v, s );
				} );
        }

        #endregion // Evaluate

        #region MinArgs

        public sealed override int MinArgs
        {
            get { return 2; }
        }

        #endregion // MinArgs

        #region MaxArgs

        public sealed override int MaxArgs
        {
            get { return 2; }
        }

        #endregion // MaxArgs

        #endregion // Base class overrides

        #region Name

        public override string Name
        {
            get { return "bitlshift"; }
        }

        #endregion Name
    }
}
