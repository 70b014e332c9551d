/*
 * Shifts a number right by a given amount by negating the amount and calling
 * UltraCalcFunctionBitOperation.Shift, which does all validation. Like the left shift, it declares
 * its own argument counts of exactly two.
 */
namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionBitRShift : BuiltInFunctionBase
    {
        #region Base class overrides

        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            return CalcFunctionUtilities.CalculateTwoNumbers( numberStack, 
				true, 
				(v, s) =>
				{
                    // Because of the negation, a negative amount turns into a left shift, still
                    // bounded by the 2^48 result check in Shift.
                    return UltraCalcFunctionBitOperation.Shift( v, -s );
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
            get { return "bitrshift"; }
        }
        #endregion Name
    }
}
