using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	#region UltraCalcFunctionTime

	/// <summary>
	/// Builds a time of day from hour, minute and second, carrying overflow upward and wrapping at
	/// 24 hours.
	/// </summary>
	internal class UltraCalcFunctionTime : BuiltInFunctionBase
    {
        #region Constructor

        #endregion //Constructor

        #region Base class overrides

        #region OnActivated		

		#endregion //OnActivated

		#region Evaluate

		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
            // Arguments come off the stack in reverse order: second, then minute, then hour.
            ExcelCalcValue valSec = numberStack.Pop();
            ExcelCalcValue valMin = numberStack.Pop();
            ExcelCalcValue valHour = numberStack.Pop();

            // Check for errors.                      
            if (valHour.IsError)
                return valHour;

            if (valMin.IsError)
                return valMin;

            if (valSec.IsError)
                return valSec;

            int sec = valSec.ToInt32();
            int min = valMin.ToInt32();
            int hour = valHour.ToInt32();

            int timeUpperBound = 32767;
            // Each part must be within 0 to 32767, otherwise the result is #NUM!.
            if (sec < 0 || min < 0 || hour < 0 ||
                timeUpperBound < sec || timeUpperBound < min || timeUpperBound < hour)
            {
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
            }

            // Carries excess seconds into minutes and minutes into hours. Example: 0:90:75 becomes
            // 1:31:15.
            min = min + (sec / 60);
            sec = sec % 60;
            hour = hour + (min / 60);
            min = min % 60;
            // Whole days are dropped, so 25:00:00 gives 1:00, which is 0.041666...
            hour = hour % 24;

            TimeSpan ts = new TimeSpan(hour, min, sec);
            return new ExcelCalcValue(ExcelCalcValue.TimeOfDayToExcelDate(ts, false));
		}

		#endregion //Evaluate

		#region Name

		/// <summary>
		/// Returns the name of the function.
		/// </summary>
		public override string Name
		{
			get { return "time"; }
		}

		#endregion //Name

		#region MinArgs

		/// <summary>
		/// Returns the minimum number of required arguments.
		/// </summary>
		public override int MinArgs
		{
			get { return 3; }
		}

		#endregion //MinArgs

		#region MaxArgs

		/// <summary>
		/// Returns the maximum number of allowed arguments.
		/// </summary>
		public override int MaxArgs
		{
			get { return 3; }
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

	#endregion //UltraCalcFunctionTime
}
