/*
 * Parses a digit string in a radix from 2 to 36 into a number. Text longer than 255 characters
 * gives a Value error and a radix out of range gives a Num error. Otherwise the string is read
 * from its last character to its first, adding each digit times the current place value. When the
 * radix raised to the length fits in a long, the sum is built in integers; otherwise it is built
 * in doubles.
 */
using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionDecimal : BuiltInFunctionBase
    {
        private const long MaxNumber = 9007199254740990; // 2^53 - 2

        #region Base class overrides

        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            ExcelCalcValue radix = numberStack.Pop();
            ExcelCalcValue original = numberStack.Pop();

            if ( original.IsError )
            {
                return new ExcelCalcValue( original.ToErrorValue() );
            }
            if ( radix.IsError )
            {
                return new ExcelCalcValue( radix.ToErrorValue() );
            }

            string origNumValue = original.ToString();
            long radixValue = radix.ToInt64();

            if ( origNumValue.Length > 255 )
            {
                return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Value ) );
            }
            if ( radixValue < 2 || radixValue > 36 )
            {
                return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
            }

            // An empty string has length 0, so the power is 1, the loop does not run and the
            // result is 0.
            if ( Math.Pow(radixValue, origNumValue.Length) <= Int64.MaxValue )
            {
                // we can return only long result
                long retVal = 1, decVal = 0;
                for ( int i = origNumValue.Length - 1; i >= 0; i-- )
                {
                    char digitValue = origNumValue[ i ];

                    int arrayItemValue;

                    // Letters of either case count as 10 to 35; any other character gets
                    // Int32.MaxValue, which always exceeds the radix and yields a Num error.
                    if ( '0' <= digitValue && digitValue <= '9' ) 
                        arrayItemValue = digitValue - '0';
                    else if ( 'a' <= digitValue && digitValue <= 'z' ) 
                        arrayItemValue = digitValue - 'a' + 10;
                    else if ( 'A' <= digitValue && digitValue <= 'Z' ) 
                        arrayItemValue = digitValue - 'A' + 10;
                    else 
                        arrayItemValue = Int32.MaxValue;

                    // A digit not valid in this radix, such as 8 in radix 8, also gives a Num
                    // error.
                    if ( arrayItemValue >= radixValue )
                    {
                        return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
                    }

                    // retVal is the place value of position i; for "FF" in radix 16 the last F
                    // adds 15 at place 1 and the first adds 15 times 16, giving 255.
                    decVal += retVal * arrayItemValue;
                    retVal *= radixValue;
                }
                return new ExcelCalcValue( decVal );
            }
            else
            {
                // we have to use double for return value.
                double retVal = 1, decVal = 0;
                // Same digit rules as above, but the sum is a double, which keeps integers exact
                // only up to 2^53, so very long inputs can lose low digits.
                for ( int i = origNumValue.Length - 1; i >= 0; i-- )
                {
                    char digitValue = origNumValue[ i ];

                    int arrayItemValue;

                    if ( '0' <= digitValue && digitValue <= '9' ) 
                        arrayItemValue = digitValue - '0';
                    else if ( 'a' <= digitValue && digitValue <= 'z' ) 
                        arrayItemValue = digitValue - 'a' + 10;
                    else if ( 'A' <= digitValue && digitValue <= 'Z' ) 
                        arrayItemValue = digitValue - 'A' + 10;
                    else 
                        arrayItemValue = Int32.MaxValue;

                    if ( arrayItemValue >= radixValue )
                    {
                        return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
                    }

                    decVal += retVal * arrayItemValue;
                    retVal *= radixValue;
                }
                return new ExcelCalcValue( decVal );
            }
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
            get { return "decimal"; }
        }

        #endregion // Name
        #endregion // Base class overrides
    }
}
