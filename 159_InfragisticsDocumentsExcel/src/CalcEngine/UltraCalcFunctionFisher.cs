/*
 * Computes the Fisher transformation of one number, half the natural log of (1 + x) / (1 - x).
 */
using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionFisher : BuiltInFunctionBase
    {
        #region Base class overrides

        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            return CalcFunctionUtilities.CalculateOneNumber( numberStack, 
				true, 
				d =>
				{
					// The bounds are open: at -1 the log argument would be zero and at 1 it would
					// be infinite, so both give a Num error; for x = 0.5 the result is ln 3 / 2,
					// about 0.5493.
					if ( d <= -1 || d >= 1 )
						return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );

					// Return the hyperbolic inverse
					return new ExcelCalcValue( ( Math.Log( ( 1 + d ) / ( 1 - d ) ) / 2 ) );
				} );
        }

        #endregion Evaluate

        public override string Name
        {
            get { return "fisher"; }
        }

        public override int MinArgs
        {
            get { return 1; }
        }

        public override int MaxArgs
        {
            get { return 1; }
        }

        #endregion // Base class overrides

	}
}
