/*
 * Computes the nominal annual rate from an effective rate and periods per year as ((1 + rate) ^ (1
 * / periods) - 1) * periods, the reverse of the Effect calculation.
 */
using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionNominal : BuiltInFunctionBase
    {
        #region Base class overrides

        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            return CalcFunctionUtilities.CalculateTwoNumbers( numberStack,
                 false,
                 ( effect_rate, nperyOrig ) =>
                 {
                     // Periods are truncated toward zero; a non-positive rate or fewer than one
                     // period gives a Num error.
                     int npery = ( int )nperyOrig;

                     if ( effect_rate <= 0 || npery < 1 )
                         return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );

                     // For 0.126825 and 12 periods this gives (1.01 - 1) * 12, about 0.12; the
                     // cast to double keeps 1 / npery from being integer division.
                     return new ExcelCalcValue( ( Math.Pow( effect_rate + 1, 1 / ( double )npery ) - 1 ) * npery );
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
            get { return "nominal"; }
        }

        #endregion // Name
        #endregion // Base class overrides
    }
}
