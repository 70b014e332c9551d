/*
 * Reverses the Fisher transformation by returning the hyperbolic tangent of one number, so the
 * result stays within -1 to 1; for example tanh(0.5493) is about 0.5. Unlike Fisher it needs no
 * range check, since tanh accepts every number.
 */
using System;


namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionFisherInv : BuiltInFunctionBase
    {
        #region Base class overrides

        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            return CalcFunctionUtilities.CalculateOneNumber( numberStack, 
				true, 
				d =>
				{
					// Return the hyperbolic tangent of the number
					return new ExcelCalcValue( Math.Tanh( d ) );
				} );
		}
        #endregion // Evaluate

        public override string Name
        {
            get { return "fisherinv"; }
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
