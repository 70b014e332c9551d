using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	#region UltraCalcFunctionType

	/// <summary>
	/// Returns a type code for the argument: 1 number, 2 text, 4 logical, 16 error, 64 array.
	/// </summary>
	internal class UltraCalcFunctionType : BuiltInFunctionBase
    {
        #region Constructor

        #endregion //Constructor

        #region Base class overrides

        #region OnActivated		

		#endregion //OnActivated

        #region Evaluate

        protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
        {
            int result;
            //
            // Get value
            //
            ExcelCalcValue arg = numberStack.Pop();
            //
            // Numeric = 1 ,Text = 2, Logical = 4, Error = 16, Array = 64
            //
            if (arg.IsError)
                result = 16; 
            else if (arg.IsBoolean)
                result = 4; 
            else if (arg.IsString)
                result = 2; 
            else if (arg.IsArray)
                result = 64; 
            else
            {
                // Try numeric parse of all strings
                Double num;
                // A value of no other kind that still cannot convert to a number gives #VALUE!.
                if (!arg.ToDouble(out num))
                    return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));

                result = 1;
            }
            return new ExcelCalcValue(result);
        }        

        #endregion //Evaluate

        #region Name

        /// <summary>
        /// Returns the name of the function.
        /// </summary>
        public override string Name
        {
            get { return "type"; }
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

    #endregion //UltraCalcFunctionType
}
