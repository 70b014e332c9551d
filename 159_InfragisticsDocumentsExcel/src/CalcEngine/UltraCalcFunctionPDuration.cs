/*
 * Computes how many periods an investment needs to grow from a present value to a future value at
 * a given rate per period, as (ln future - ln present) / ln(1 + rate).
 */
using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionPDuration : BuiltInFunctionBase
    {
        #region Base class overrides

        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            // For a rate of 0.1, a present value of 100 and a future value of 121 this is ln 1.21
            // / ln 1.1, which is 2.
            return CalcFunctionUtilities.CalculateThreeNumbers( numberStack,
                true,
				( r, p, f ) =>
				{
					// If any argument is 0 or negative return an error
					return r > 0 && p > 0 && f > 0
						? new ExcelCalcValue( ( Math.Log( f ) - Math.Log( p ) ) / Math.Log( 1 + r ) )
						: new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );

				} );
        }
        #endregion // Evaluate
        #region MaxArgs

        public override int MaxArgs
        {
            get { return 3; }
        }

        #endregion // MaxArgs

        #region MinArgs

        public override int MinArgs
        {
            get { return 3; }
        }

        #endregion // MinArgs

        #region Name

        public override string Name
        {
            get { return "pduration"; }
        }

        #endregion // Name
        #endregion // Base class overrides
    }
}
