/*
 * Computes the skewness of the numbers collected from its arguments. The static Skew method is
 * shared with the population variant, which passes false for isSamplePopulation.
 */
using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionSkew : BuiltInFunctionBase
    {
        #region Base class overrides
        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            return Skew( numberStack, argumentCount, true );
        }

        internal static ExcelCalcValue Skew( ExcelCalcNumberStack numberStack, int argumentCount, bool isSamplePopulation )
        {
            return CalcFunctionUtilities.Calculate( numberStack, 
				argumentCount, 
				CalcArgumentFlags.Normal, 
				values =>
				{
					// Fewer than three values give a Div error for both variants, since the sample
					// factor divides by (n - 1) * (n - 2).
					if ( values.Count < 3 )
						return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Div ) );

					double sum = CalcFunctionUtilities.Sum( values );
					double mean = CalcFunctionUtilities.Mean( values.Count, sum );
					double stDev = CalcFunctionUtilities.StDev( CalcFunctionUtilities.DevSq( values, mean ),
						values.Count,
						isSamplePopulation );

					// When all values are equal the deviation is zero, which would divide every
					// standardized term by zero, so a Div error is returned.
					if ( stDev == 0 )
						return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Div ) );

					double value = 0;
					
					for ( int i = 0; i < values.Count; i++ )
					{
						double newValue = ( values[ i ] - mean ) / stDev;
						value += newValue * newValue * newValue;
					}
					
					// The summed cubed standardized deviations are scaled by n / ((n - 1) * (n -
					// 2)) for a sample, or by 1 / n for a population; 1d forces double arithmetic.
					return new ExcelCalcValue( ( isSamplePopulation ? values.Count / ( ( values.Count - 1d ) * ( values.Count - 2 ) ) : ( 1 / ( double )values.Count ) ) * value );
				}
			);
		}
        #endregion // Evaluate

        #region Name

        public override string Name
        {
            get { return "skew"; }
        }

        #endregion // Name

        #region MinArgs

        public override int MinArgs
        {
            get { return 1; }
        }

        #endregion // MinArgs

        #region MaxArgs

        public override int MaxArgs
        {
            get { return int.MaxValue; }
        }

        #endregion // MaxArgs
        #endregion // Base class overrides
    }
}
