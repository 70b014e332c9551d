/*
 * Counts ordered selections of k items from n as n * (n - 1) * ... with k factors. Both arguments
 * are truncated to integers and errors are passed on. A negative count, or a chosen count above
 * the total, gives a Num error.
 */
using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionPermut : BuiltInFunctionBase
    {
        #region Base class overrides
        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            // The chosen count was pushed last, so it comes off the stack before the total.
            ExcelCalcValue value = numberStack.Pop();

            if ( value.IsError )
            {
                return new ExcelCalcValue( value.ToErrorValue() );
            }

            int sub = ( int )value.ToDecimal();

            value = numberStack.Pop();

            if ( value.IsError )
            {
                return new ExcelCalcValue( value.ToErrorValue() );
            }

            int num = ( int )value.ToDecimal();

            if ( num < 0 || sub < 0 || sub > num )
            {
                return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
            }

            return new ExcelCalcValue( Permutations( num, sub ) );
        }

        /// <summary>
        /// Multiplies k descending factors starting at n; for n = 5 and k = 2 the result is 5 * 4 =
        /// 20, and k = 0 gives 1. The k &gt; n case returns NaN, though Evaluate rejects it first.
        /// </summary>
        internal static double Permutations( int n, int k )
        {
            if ( k > n )
            {
                return Double.NaN;
            }

            double result = 1;

            while ( true )
            {
                if ( k == 0 || k < 0 )
                {
                    break;
                }

                result *= n;
                n--;
                k--;
            }
            return result;
        }
		#endregion // Evaluate

		#region Name

		public override string Name
        {
            get { return "permut"; }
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
