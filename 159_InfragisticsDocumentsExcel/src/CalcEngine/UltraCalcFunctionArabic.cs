/*
 * Converts a Roman numeral string to an integer by scanning the trimmed text from its last
 * character to its first. Each symbol is added or subtracted depending on the largest symbol seen
 * so far. Error arguments are returned unchanged and a blank string gives 0. A lone minus sign
 * gives a Num error, and any character outside the seven Roman letters gives a Value error. A
 * leading minus sign negates the total.
 */
using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionArabic : BuiltInFunctionBase
    {
        #region Base class overrides

        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            // Only one argument is ever on the stack, since MinArgs and MaxArgs are both 1.
            ExcelCalcValue arg = numberStack.Pop();

            if ( arg.IsError )
            {
                return arg;
            }

            string str = arg.ToString();
            int value = 0;

            if ( !string.IsNullOrWhiteSpace( str ) )
            {
                str = str.Trim();

                // Let's handle negative numbers
                bool isNegative = str[ 0 ] == '-';

                if ( isNegative && str.Length == 1 )
                {
                    return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
                }

                int startIndex = isNegative ? 1 : 0;

                int lastCalculatedValue = 0;

                // The loop stops at startIndex, so a leading minus sign is never read as a symbol.
                for ( int i = str.Length - 1; i >= startIndex; i-- )
                {
                    char charValue = str[ i ];

                    int valuePart = -1;

                    switch ( charValue )
                    {
                        case 'M':   valuePart = 1000; break;
                        case 'm':   valuePart = 1000; break;
                        case 'D':   valuePart = 500; break;
                        case 'd':   valuePart = 500; break;
                        case 'C':   valuePart = 100; break;
                        case 'c':   valuePart = 100; break;
                        case 'L':   valuePart =  50; break;
                        case 'l':   valuePart =  50; break;
                        case 'X':   valuePart =  10; break;
                        case 'x':   valuePart =  10; break;
                        case 'V':   valuePart =  5;  break;
                        case 'v':   valuePart =  5;  break;
                        case 'I':   valuePart =  1;  break;
                        case 'i':   valuePart =  1;  break;
                    }

                    // Any character not matched above, including inner spaces or digits, leaves
                    // the sentinel -1 and fails the whole conversion.
                    if ( valuePart == -1 )
                    {
                        return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Value ) );
                    }

                    // A symbol smaller than the largest one to its right is subtracted, otherwise
                    // it is added; for "XIV" the scan gives V +5, then I -1 (since 1 < 5) for 4,
                    // then X +10 for 14.
                    value += lastCalculatedValue <= valuePart ? valuePart : -valuePart;

                    if ( valuePart > lastCalculatedValue )
                    {
                        lastCalculatedValue = valuePart;
                    }
                }

                if ( isNegative )
                {
                    value = -value;
                }
            }

			return new ExcelCalcValue( value );
        }

        #endregion // Evaluate

		#region MaxArgs

		public override int MaxArgs
		{
			get { return 1; }
		}

		#endregion // MaxArgs

		#region MinArgs

		public override int MinArgs
		{
			get { return 1; }
		}

		#endregion // MinArgs

		#region Name

		public override string Name
        {
            get { return "arabic"; }
        }

		#endregion // Name
		#endregion // Base class overrides
	}
}
