/*
 * Computes the effective annual rate from a nominal rate and a number of compounding periods per
 * year as (1 + rate / periods) ^ periods - 1.
 */
using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionEffect : BuiltInFunctionBase
    {
        #region Base class overrides

        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            return CalcFunctionUtilities.CalculateTwoNumbers( numberStack,
                 false,
                 ( nominal_rate, nperyOrig ) =>
                 {
                     // The period count is truncated toward zero, so 12.9 is used as 12; a
                     // non-positive rate or fewer than one period gives a Num error.
                     int npery = ( int )nperyOrig;

                     if ( nominal_rate <= 0 || npery < 1 )
                         return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );

                     // For a rate of 0.12 and 12 periods this is 1.01^12 - 1, about 0.126825.
                     return new ExcelCalcValue( Math.Pow( 1 + ( nominal_rate / npery ), npery ) - 1 );
                 } );
        }

        #endregion // Evaluate

        #region MaxArgs

        public override int MaxArgs
        {
            get { return 2; }
        }

        #endregion // MaxArgs

        #region MinArgs

        public override int MinArgs
        {
            get { return 2; }
        }

        #endregion // MinArgs

        #region Name

        public override string Name
        {
            get { return "effect"; }
        }

        #endregion // Name
        #endregion // Base class overrides
    }
}
