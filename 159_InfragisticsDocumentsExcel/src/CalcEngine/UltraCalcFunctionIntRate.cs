/*
 * Computes an interest rate for an amount that is fully invested. Arguments come off the top of
 * the stack, so the optional basis is popped first, then redemption, investment, maturity and
 * settlement. Each value is checked in turn, and any bad one ends in a Num error. The gain
 * relative to the investment is then scaled from the settlement-to-maturity day count up to a year
 * whose length depends on the basis.
 */
using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    #region UltraCalcFunctionIntRate

    internal class UltraCalcFunctionIntRate : BuiltInFunctionBase
    {
        #region Constructor

        #endregion //Constructor

        #region Base class overrides

        #region OnActivated

        

        #endregion //OnActivated

        #region Evaluate

		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
        {
            double basis = 0;

            // Basis is only on the stack when a fifth argument was given; otherwise it stays 0.
            if (argumentCount > 4 && !numberStack.Pop().ToDouble(out basis))
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

            if (basis < 0 || basis > 4)
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

            double redemption;
            double investment;

            // Redemption is popped before investment because it was the later argument, so
            // swapping these pops would swap the two amounts.
            if (!numberStack.Pop().ToDouble(out redemption) || !numberStack.Pop().ToDouble(out investment))
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

            if (investment <= 0 || redemption <= 0)
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

            System.DateTime maturity = numberStack.Pop().ToDateTime();
            System.DateTime settlement = numberStack.Pop().ToDateTime();

            if (settlement >= maturity)
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

            double yearDif;
            double monthDif;
            // Bases 0 and 4 count days on a 360-day calendar. Basis 4 passes true, which selects
            // the European end-of-month rule.
            if (basis == 0 || basis == 4)
            {
                if (!UltraCalcFunctionDays360.EvaluateHelper(settlement, maturity, (basis == 4 ? true : false)).ToDouble(out monthDif))
                    return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

                yearDif = 360;
            }
            else
            {                
                if (basis == 1)
                    yearDif = 365.2422;
                else if (basis == 2)
                    yearDif = 360;
                else
                    yearDif = 365;

                monthDif = (maturity - settlement).Days;
            }
            // For example, investing 1000 to redeem 1050 from 1 Jan to 1 Jul of the same year
            // under basis 0 gives 180 days, so the result is 0.05 * 360 / 180 = 0.1.
            return new ExcelCalcValue(((redemption - investment) / investment) * (yearDif / monthDif));
        }

        #endregion //Evaluate

        #region Name

        /// <summary>
        /// Returns the name of the function.
        /// </summary>
        public override string Name
        {
            get { return "intrate"; }
        }

        #endregion //Name

        #region MinArgs

        /// <summary>
        /// Returns the minimum number of required arguments.
        /// </summary>
        public override int MinArgs
        {
            get { return 4; }
        }

        #endregion //MinArgs

        #region MaxArgs

        /// <summary>
        /// Returns the maximum number of allowed arguments.
        /// </summary>
        public override int MaxArgs
        {
            get { return 5; }
        }

        #endregion //MaxArgs

        #endregion //Base class overrides
    }

    #endregion //UltraCalcFunctionIntRate   
}
