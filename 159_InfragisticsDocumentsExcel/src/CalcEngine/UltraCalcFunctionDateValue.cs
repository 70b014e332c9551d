using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	#region UltraCalcFunctionDateValue

	/// <summary>
	/// Converts a value, typically text, to a date using the value's own culture; a value that
	/// cannot be converted yields #VALUE!.
	/// </summary>
	internal class UltraCalcFunctionDateValue : BuiltInFunctionBase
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

			DateTime date;

			// The two flags are passed through to the conversion helper unchanged; failure here is
			// the only error path of the function.
			if (val.ToDateTimeHelper(val.Culture, out date, true, false) == false)			
				   return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));			

			return new ExcelCalcValue(date);
		}

		#endregion //Evaluate

		#region Name

		/// <summary>
		/// Returns the name of the function.
		/// </summary>
		public override string Name
		{
			get { return "datevalue"; }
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

	#endregion //UltraCalcFunctionDateValue
}
