using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	#region UltraCalcFunctionDay

	/// <summary>
	/// Returns the day of the month of a date value.
	/// </summary>
	internal class UltraCalcFunctionDay : BuiltInFunctionBase
    {
        #region Constructor

        #endregion //Constructor

        #region Base class overrides

        #region OnActivated		

		#endregion //OnActivated

		#region Evaluate

		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
            ExcelCalcValue val = numberStack.Pop();

            // Cascade errors.
            if (val.IsError)
                return new ExcelCalcValue(val.ToErrorValue());
            
            // Handle empty strings, null values and anything that will 
            // convert to a date 1/1/1900. These types should return 0.
            DateTime dateTime;            

            // Empty and zero inputs mean the zero date, whose day is treated as 0 rather than
            // whatever the date conversion would give.
            if (val.IsNull)
                return new ExcelCalcValue(0);

            double numericValue;
            if (val.ToDouble(out numericValue) && numericValue == 0)
                return new ExcelCalcValue(0);

            // An empty string is tested after the numeric check, so it gives #VALUE! only when it
            // did not already convert to zero.
            if (val.IsString && String.IsNullOrEmpty(val.ToString()))
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));            

            dateTime = val.ToDateTime();

            return new ExcelCalcValue(dateTime.Day);
		}

		#endregion //Evaluate

		#region Name

		/// <summary>
		/// Returns the name of the function.
		/// </summary>
		public override string Name
		{
			get { return "day"; }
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

		#region DoesParameterAllowIntermediateResultArray

		/// <summary>
		/// Returns true if the specified parameter is can return a multiple values.
		/// </summary>
		/// <param name="parameterIndex">The index of the parameter to check.</param>
		/// <param name="isCreatedFromRegionReference">Indicates of the value was created from a region reference.</param>
		/// <returns>True if the paramater can return multiple values.</returns>
		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
			return true;			
		}

		#endregion //DoesParameterAllowIntermediateResultArray

		#endregion //Base class overrides
	}

	#endregion //UltraCalcFunctionDay
}
