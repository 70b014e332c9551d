using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	#region UltraCalcFunctionSecond

	/// <summary>
	/// Returns the second of a date or time value.
	/// </summary>
	internal class UltraCalcFunctionSecond : BuiltInFunctionBase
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
                 
            // Empty and zero inputs are given 0 directly instead of relying on the date
            // conversion.
            if (val.IsNull)
                return new ExcelCalcValue(0);

            double numericValue;
            if (val.ToDouble(out numericValue) && numericValue == 0)
                return new ExcelCalcValue(0);
            

            // For numeric serials the second comes from the fractional part of the day after the
            // conversion.
            dateTime = val.ToDateTime();

            return new ExcelCalcValue(dateTime.Second);
		}

		#endregion //Evaluate

		#region Name

		/// <summary>
		/// Returns the name of the function.
		/// </summary>
		public override string Name
		{
			get { return "second"; }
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

	#endregion //UltraCalcFunctionSecond
}
