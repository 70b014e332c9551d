/*
 * Converts a non-negative integer to its digit string in a radix from 2 to 36, optionally
 * left-padded with zeros to a minimum length. Arguments are popped in reverse order. Errors are
 * passed on with the value checked first, then the radix, then the padding. Out-of-range inputs
 * give a Num error.
 */
using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionBase : BuiltInFunctionBase
    {
        private const long MaxNumber = 9007199254740990; // 2^53 - 2

        #region Base class overrides

		#region Evaluate

		protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
			// The optional padding argument was pushed last, so it must be popped before the radix
			// and the value.
			ExcelCalcValue paddedLength = null;
			
			if (argumentCount == 3)
				paddedLength = numberStack.Pop();

			ExcelCalcValue radix = numberStack.Pop();
            ExcelCalcValue value = numberStack.Pop();

            if ( value.IsError )
            {
                return new ExcelCalcValue( value.ToErrorValue() );
            }
            if ( radix.IsError )
            {
                return new ExcelCalcValue( radix.ToErrorValue() );
            }
            if ( paddedLength != null && paddedLength.IsError )
            {
                return new ExcelCalcValue( paddedLength.ToErrorValue() );
            }

            long posValue = value.ToInt64();
            long baseValue = radix.ToInt64();
            // With no padding argument the minimum length is 1, so a value of 0 produces "0"
            // rather than an empty string.
            int padding = paddedLength == null ? 1 : paddedLength.ToInt();

            if ( posValue < 0 || posValue >= MaxNumber )
            {
                return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
            }
            if ( baseValue < 2 || baseValue > 36 )
            {
                return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
            }
            if ( padding < 0 || padding > 255 )
            {
                return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
            }

            System.Text.StringBuilder resultValue = new System.Text.StringBuilder();
            long radixValue = baseValue;

			while(posValue > 0)
			{
				long digit = posValue % radixValue;
				posValue = posValue - digit;

				char digitChar;
				// Digits 10 to 35 map to 'A' through 'Z', because '7' plus 10 is 'A' in character
				// codes.
				if (digit < 10)
					digitChar = (char)('0' + digit);
				else
					digitChar = (char)('7' + digit);
				resultValue.Insert(0, digitChar);

                // Subtracting the digit first makes this division exact; for 255 in radix 16 the
                // loop emits F, leaves 240, divides to 15, emits F again and ends with "FF".
                posValue = ( long )Math.Floor( ( double )posValue / ( double )radixValue );
			}

			if (resultValue.Length < padding)
				resultValue.Insert(0, new string('0', padding - resultValue.Length));

			return new ExcelCalcValue(resultValue.ToString());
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
            get { return 2; }
        }

        #endregion // MinArgs

		#region Name

		public override string Name
		{
			get { return "base"; }
		}

		#endregion // Name
        #endregion // Base class overrides
    }
}
