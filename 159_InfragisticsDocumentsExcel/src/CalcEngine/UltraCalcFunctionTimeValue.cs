using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	#region UltraCalcFunctionTimeValue

	/// <summary>
	/// Converts a value to a time, returning only the time-of-day part as a fraction of a day.
	/// </summary>
	internal class UltraCalcFunctionTimeValue : BuiltInFunctionBase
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

            // An error argument is passed through unchanged instead of being converted.
            if (val.IsError)
                return val;

            // Any date part is discarded, so both 2008-01-01 06:00 and plain 06:00 give 0.25.
            TimeSpan time = val.ToDateTime().TimeOfDay;

            return new ExcelCalcValue(ExcelCalcValue.TimeOfDayToExcelDate(time, false));
		}

		#endregion //Evaluate

		#region Name

		/// <summary>
		/// Returns the name of the function.
		/// </summary>
		public override string Name
		{
			get { return "timevalue"; }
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

	#endregion //UltraCalcFunctionTimeValue
}
