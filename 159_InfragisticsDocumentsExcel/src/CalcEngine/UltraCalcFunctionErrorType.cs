/*
 * Maps an error value to a fixed number. The single argument is popped, and if it carries one of
 * the seven recognised error codes the function returns 1 to 7, in the order Null, Div, Value,
 * Reference, Name, Num, NA. Any other argument, including numbers, text and empty values, yields
 * the NA error instead of a number.
 */
namespace Infragistics.Documents.Excel.CalcEngine
{
    #region UltraCalcFunctionErrorType

    internal class UltraCalcFunctionErrorType : BuiltInFunctionBase
    {
        #region Constructor

        #endregion //Constructor

        #region Base class overrides

        #region OnActivated		

		#endregion //OnActivated

        #region Evaluate

        protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
        {
            int errorTypeNumber;
            ExcelCalcValue num1 = numberStack.Pop();
            //
            // Match the error code to a error type constant.  
            //
            if (num1.IsError)
            {
                // Each code is paired with its own number, so a Div error yields 2 and a Num error
                // yields 6. Only the pairs matter, not the order of the cases.
                switch (num1.ToErrorValue().Code)
                {
                    case ExcelCalcErrorCode.Null:
                        errorTypeNumber = 1;
                        break;
                    case ExcelCalcErrorCode.Div:
                        errorTypeNumber = 2;
                        break;
                    case ExcelCalcErrorCode.Value:
                        errorTypeNumber = 3;
                        break;
                    case ExcelCalcErrorCode.Reference:
                        errorTypeNumber = 4;
                        break;
                    case ExcelCalcErrorCode.Name:
                        errorTypeNumber = 5;
                        break;
                    case ExcelCalcErrorCode.Num:
                        errorTypeNumber = 6;
                        break;
                    case ExcelCalcErrorCode.NA:
                        errorTypeNumber = 7;
                        break;
                    // Error codes outside the seven listed have no number, so they are reported as
                    // NA rather than passing the original error through.
                    default:
                        return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.NA));
                }
                return new ExcelCalcValue(errorTypeNumber);
            }
            // A value that is not an error is still answered with NA, because there is no error
            // type to report for it.
            return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.NA));
        } 
       

        #endregion //Evaluate
        
        #region Name

        /// <summary>
        /// Returns the name of the function.
        /// </summary>
        public override string Name
        {
            get { return "errortype"; }
        }

        #endregion //Name

        #region MinArgs

        /// <summary>
        /// Returns the minimum number of required arguments.
        /// </summary>
        public override int MinArgs
        {
            get { return 1; }
        }

        #endregion //MinArgs

        #region MaxArgs

        /// <summary>
        /// Returns the maximum number of allowed arguments.
        /// </summary>
        public override int MaxArgs
        {
            get { return 1; }
        }

        #endregion //MaxArgs

        #endregion //Base class overrides
    }

    #endregion //UltraCalcFunctionErrorType
}
