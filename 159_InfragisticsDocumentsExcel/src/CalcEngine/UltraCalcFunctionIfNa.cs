/*
 * Returns the second argument when the first resolves to an NA error, and otherwise returns the
 * resolved first value.
 */
namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionIfNa : BuiltInFunctionBase
    {
        #region Base class overrides

        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            ExcelCalcValue valueIfNA = numberStack.Pop();
            // The first argument is resolved before testing. Errors other than NA, such as Div or
            // Value, are returned wrapped in a new value. The fallback is returned exactly as
            // popped, even if it is itself an error.
            object originalValue = numberStack.Pop().GetResolvedValue();

            if ( originalValue is ExcelCalcErrorValue && ( ( ExcelCalcErrorValue )originalValue ).Code == ExcelCalcErrorCode.NA )
            {
                return valueIfNA;
            }

            return new ExcelCalcValue( originalValue );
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
            get { return "ifna"; }
        }

        #endregion // Name
        #endregion // Base class overrides
	}
}
