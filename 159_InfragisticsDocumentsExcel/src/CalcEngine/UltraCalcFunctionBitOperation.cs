/*
 * Provides the common evaluation for two-argument bitwise functions and a static shift helper.
 * Evaluate pops two numbers and rejects any that are negative, fractional or at least 2^48 with a
 * Num error. It then hands the truncated longs to the subclass's Evaluate. Shift is called by the
 * left and right shift functions, which decide the sign of the amount.
 */
using System;
using Infragistics.Documents.Excel.CalcEngine.Internal;


namespace Infragistics.Documents.Excel.CalcEngine
{
    internal abstract class UltraCalcFunctionBitOperation : BuiltInFunctionBase
    {
        private const double Max = 281474976710656.0; // 2^48

        #region Abstract Methods

        /// <summary>
        /// Subclasses receive only whole numbers from 0 to 2^48 - 1, so the result of AND, OR or
        /// XOR stays in that range too.
        /// </summary>
        protected abstract long Evaluate( long value1, long value2 );

        #endregion Abstract Methods

        #region Base class overrides

        #region Evaluate

        protected sealed override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            return CalcFunctionUtilities.CalculateTwoNumbers( numberStack, 
				true, 
				(v, s) =>
                    {
                        if ( v < 0 || s < 0 || ( v % 1 ) != 0 || ( s % 1 ) != 0 || v >= Max || s >= Max )
                            return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );

                        return new ExcelCalcValue( this.Evaluate( ( long )v, ( long )s ) );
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

        /// <summary>
        /// A positive amount shifts left and a negative one shifts right; the magnitude is
        /// truncated, so -3.7 shifts right by 3.
        /// </summary>
        internal static ExcelCalcValue Shift( double value, double shiftAmount )
        {
            if ( value < 0 || ( value % 1 ) != 0 || value >= Max )
            {
                return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
            }

            int amount = ( int )Math.Abs( shiftAmount );

            // If the shift is too large return a number error
            if ( amount > 53 )
            {
                return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
            }

            // A left shift could carry the result past 2^48, so the output is also bounded by Max.
            long lvalue = ( long )value;

            if ( shiftAmount < 0 )
            {
                lvalue >>= amount;
            }
            else
            {
                // The bound is tested in double before shifting; for example 2^40 shifted left by
                // 8 reaches 2^48 and returns a Num error.
                if ( value * Math.Pow( 2, amount ) >= Max )
                {
                    return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
                }

                lvalue <<= amount;
            }

            return new ExcelCalcValue( lvalue );
        }
    }
}
