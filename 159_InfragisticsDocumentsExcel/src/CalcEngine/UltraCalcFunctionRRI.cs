/*
 * Computes the equivalent rate per period for growth from a present value to a future value over a
 * number of periods, as (future / present) ^ (1 / periods) - 1.
 */
using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionRRI : BuiltInFunctionBase
    {
        #region Base class overrides

        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            // Only the period count is checked; for 2 periods, a present value of 100 and a future
            // value of 121 the result is 1.21^0.5 - 1, which is 0.1.
            return CalcFunctionUtilities.CalculateThreeNumbers( numberStack,
                true,
                ( nper, pv, fv ) =>
                {
                    // If the number of periods is 0 or negative return an error
                    return nper > 0
                        ? new ExcelCalcValue( Math.Pow( ( fv / pv ), ( 1 / nper ) ) - 1 )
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
            get { return "rri"; }
        }

        #endregion // Name
        #endregion // Base class overrides
    }
}
