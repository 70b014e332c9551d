using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	#region UltraCalcFunctionYear

	/// <summary>
	/// Returns the year of a date value, with the zero date depending on the workbook's date
	/// system.
	/// </summary>
	internal class UltraCalcFunctionYear : BuiltInFunctionBase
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
            // convert to a date 1/1/1900. These types should return 1900.
            DateTime dateTime;
                        
            // An empty input is the zero date: year 1904 in a 1904-based workbook, otherwise 1900,
            // also when no workbook is available.
            if (val.IsNull)
            {
                Workbook wb = numberStack.Workbook;
                if (wb != null)
                {
                    if (wb.DateSystem == DateSystem.From1904)
                        return new ExcelCalcValue(1904);
                }

                return new ExcelCalcValue(1900);
            }
            

            double numericValue;
            // A value of exactly zero follows the same rule as an empty one.
            if (val.ToDouble(out numericValue) && numericValue == 0)
            {
                Workbook wb = numberStack.Workbook;
                if (wb != null)
                {
                    if (wb.DateSystem == DateSystem.From1904)
                        return new ExcelCalcValue(1904);
                }

                return new ExcelCalcValue(1900);
            }

            // Any other value, including text, is left to the date conversion.
            dateTime = val.ToDateTime();

            return new ExcelCalcValue(dateTime.Year);
		}

		#endregion //Evaluate

		#region Name

		/// <summary>
		/// Returns the name of the function.
		/// </summary>
		public override string Name
		{
			get { return "year"; }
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

	#endregion //UltraCalcFunctionYear
}
