/*
 * Counts selections of k items from n with repetition allowed, as n raised to the power k; for
 * example, 3 and 2 give 9.
 */
using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionPermutationA : BuiltInFunctionBase
    {
        #region Base class overrides

        #region Evaluate
        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            ExcelCalcValue value = numberStack.Pop();

            if ( value.IsError )
            {
                return new ExcelCalcValue( value.ToErrorValue() );
            }

            // Unlike Permut, neither value is truncated here, so fractional inputs go straight
            // into Math.Pow.
            double ressub1 = value.ToDouble();

            value = numberStack.Pop();

            if ( value.IsError )
            {
                return new ExcelCalcValue( value.ToErrorValue() );
            }

            double resnum = value.ToDouble();

            // Only negative values are rejected; 0 and 0 give Math.Pow's result of 1.
            if ( resnum < 0 || ressub1 < 0 )
            {
                return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
            }

            return new ExcelCalcValue( Math.Pow( resnum, ressub1 ) );
        }
        #endregion // Evaluate

        #region Name

        public override string Name
        {
            get { return "permutationa"; }
        }

        #endregion // Name

        #region MinArgs

        public override int MinArgs
        {
            get { return 2; }
        }

        #endregion // MinArgs

        #region MaxArgs

        public override int MaxArgs
        {
            get { return 2; }
        }

        #endregion // MaxArgs
        #endregion // Base class overrides
	}
}
