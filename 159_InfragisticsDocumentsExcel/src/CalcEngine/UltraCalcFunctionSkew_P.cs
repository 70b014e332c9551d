/*
 * Computes population skewness by calling UltraCalcFunctionSkew.Skew with isSamplePopulation
 * false, so the cube sum is scaled by 1 / n. It still requires at least three values and a nonzero
 * deviation, and it accepts any number of arguments.
 */
namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionSkew_P : BuiltInFunctionBase
    {
        #region Base class overrides
        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            return UltraCalcFunctionSkew.Skew( numberStack, argumentCount, false );
        }
        #endregion // Evaluate

        #region Name

        public override string Name
        {
            get { return "skew.p"; }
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
