/*
 * Returns the probability that a value from a range falls between a lower limit and an optional
 * upper limit, given a matching range of probabilities. The limits and both ranges are popped in
 * reverse order and walked in step. Every positive probability is added to a total and, when its
 * value lies within the limits, to the selected sum. The total must come to exactly 1, or the
 * result is a Num error.
 */
namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionProbFunction : BuiltInFunctionBase
    {
        #region Base class overrides

        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
			decimal upperLimit = 0;
            
			if ( argumentCount == 4 )
				upperLimit = numberStack.Pop().ToDecimal();

			decimal lowerLimit = numberStack.Pop().ToDecimal();

			// With only a lower limit the range collapses to that single value, so only exact
			// matches are counted.
			if ( argumentCount < 4 )
				upperLimit = lowerLimit;

			// proxy2 holds the probabilities and proxy1 the values, since the probability range
			// was pushed after the value range.
			ArrayProxy proxy2 = numberStack.Pop().ToArrayProxy();
            ArrayProxy proxy1 = numberStack.Pop().ToArrayProxy();

            int itemCount1 = proxy2.GetLength( 0 ) * proxy2.GetLength( 1 );
            int itemCount2 = proxy1.GetLength( 0 ) * proxy1.GetLength( 1 );

            // Values 1 and Values 2 don't have the same number of items
            if ( itemCount1 != itemCount2 )
            {
                return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.NA ) );
            }

            // Decimals are used so that totals such as 0.2 + 0.5 + 0.3 compare exactly equal to 1.
            decimal totalProbability = 0;
            decimal selectionProbability = 0;
            
            System.Collections.Generic.IEnumerator<ExcelCalcValue> enumer1 = ( ( System.Collections.Generic.IEnumerable<ExcelCalcValue> )proxy2 ).GetEnumerator();
            System.Collections.Generic.IEnumerator<ExcelCalcValue> enumer2 = ( ( System.Collections.Generic.IEnumerable<ExcelCalcValue> )proxy1 ).GetEnumerator();

            while ( enumer1.MoveNext() )
            {
                // Equal item counts were already checked, so the second enumerator stays in step
                // with the first.
                enumer2.MoveNext();

                ExcelCalcValue value1Val = enumer1.Current;

                if ( value1Val.IsError )
                {
                    return new ExcelCalcValue( value1Val.ToErrorValue() );
                }

                ExcelCalcValue value2Val = enumer2.Current;

                if ( value2Val.IsError )
                {
                    return new ExcelCalcValue( value2Val.ToErrorValue() );
                }

                decimal probability = value1Val.ToDecimal();

                if ( probability < 0 || probability > 1 )
                {
                    return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
                }

                // Entries with probability 0 are skipped entirely, so a string or boolean beside
                // them causes no error.
                if ( probability > 0 )
                {
                    if ( value2Val.IsString )
                    {
                        return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
                    }
                    if ( value2Val.IsBoolean || value1Val.IsBoolean )
                    {
                        return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Div ) );
                    }

                    totalProbability += probability;

                    decimal value2 = value2Val.ToDecimal();

                    // For values 1, 2, 3 with probabilities 0.2, 0.5, 0.3 and limits 2 to 3, the
                    // selected sum is 0.8.
                    if ( lowerLimit <= value2 && value2 <= upperLimit )
                    {
                        selectionProbability += probability;
                    }
                }
            }

            // Probability values don't total to 1.0
            if ( totalProbability != 1.0m )
            {
                return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
            }

            return new ExcelCalcValue( selectionProbability );
        }

        #endregion // Evaluate

        #region MaxArgs

        public override int MaxArgs
        {
			get { return 4; }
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
            get { return "prob"; }
        }

        #endregion // Name
        #endregion // Base class overrides
    }
}
