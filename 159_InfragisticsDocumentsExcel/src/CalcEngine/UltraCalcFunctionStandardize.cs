/*
 * Returns the standardized score of a value from three numbers, as (x - mean) / deviation.
 */
namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionStandardize : BuiltInFunctionBase
    {
        #region Base class overrides

        #region Evaluate
        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            // For x 42, mean 40 and deviation 1.5 the result is 2 / 1.5, about 1.333; a negative x
            // or mean is allowed, and only the deviation is checked.
            return CalcFunctionUtilities.CalculateThreeNumbers( numberStack, 
				true, 
				( x, u, o ) =>
				{
					// If the standard deviation is 0 or negative, return an error
					return o > 0
						? new ExcelCalcValue( ( x - u ) / o )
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
            get { return "standardize"; }
        }

        #endregion // Name
        #endregion // Base class overrides
    }
}
