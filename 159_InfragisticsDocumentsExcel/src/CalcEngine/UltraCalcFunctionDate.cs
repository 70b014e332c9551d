using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	#region UltraCalcFunctionDate

	/// <summary>
	/// Builds a date from year, month and day, rolling excess months into years and excess days
	/// into following months.
	/// </summary>
	internal class UltraCalcFunctionDate : BuiltInFunctionBase
    {
        #region Constructor

        #endregion //Constructor

		#region Base class overrides

		#region OnActivated		

		#endregion //OnActivated

		#region Evaluate

		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{            
           // Arguments come off the stack in reverse order: day, then month, then year.
           ExcelCalcValue valDay = numberStack.Pop();
           ExcelCalcValue valMonth = numberStack.Pop();
           ExcelCalcValue valYear = numberStack.Pop();


           // Check for errors.
           if (valYear.IsError)
               return valYear;

           double result;
           if (!valYear.ToDouble(out result))
               return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));

           if (valMonth.IsError)
               return valMonth;

           double monthResult;
           if (!valMonth.ToDouble(out monthResult))
            return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));

           if (valDay.IsError)
               return valDay;

           double dayResult;
           if (!valDay.ToDouble(out dayResult))
               return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));

           // Fractional parts are discarded by flooring, so 2.9 becomes 2.
           int year = (int)Math.Floor(result);
           int month = (int)Math.Floor(monthResult);
           int day = (int)Math.Floor(dayResult);

           // Years below 1900 are treated as offsets from 1900, so 108 becomes 2008.
           if (year < 1900)
           {
               year += 1900;
           }
            
           int tempMonth;
           int extraYears;
           int tempDays;

           // Normalises month and day together. Example: year 2008, month 14, day 40 becomes
           // February 2009, then day 40 minus 28 gives March 12, 2009.
           while (true)
           {
               tempMonth = month - 1;
               // Integer division makes 12 months one extra year: month 13 gives tempMonth 12 and
               // one extra year, leaving month 1.
               extraYears = tempMonth / 12; 
            
               if (tempMonth < 0)
                   extraYears = (tempMonth - 11) / 12;
               if (extraYears != 0)
               {
                   year = year + extraYears;                    
                   month = tempMonth - extraYears * 12 + 1;
               }
                
                // Checked inside the loop because DaysInMonth throws for years past 9999, which
                // day overflow can reach.
                if (year < 1 || year >= 10000)
                    return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

                if (day < 1)
                {
                    month = month - 1;
                    day = day + (month < 1 ? 31 : DateTime.DaysInMonth(year, month));
                    continue;
                }

                tempDays = DateTime.DaysInMonth(year, month); // Months is 1 - 12 when passed in
                if (day <= tempDays)
                    break;

                day = day - tempDays;                
                month = month + 1;
           }

           // A year still below 1900 here means the adjusted year went before 1900, e.g. month 0
           // or day 0 of January 1900; such dates are rejected.
           if (year < 1900)
               return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num)); // Make sure we are not back dating before the oldest documented (Excel doesn't support date significance before 1900)

           Workbook wb = ExcelCalcFunction.GetWorkbook(numberStack);
           if (wb != null)
           {
               // A workbook using the 1904 date system cannot represent years before 1904.
               if (wb.DateSystem == DateSystem.From1904 && year < 1904)
                   return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num)); // Make sure we are not back dating before the oldest date of the 1904 date system
           }

           if (year >= 10000)
               return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));                

           return new ExcelCalcValue(new DateTime(year, month, day));
		}

		#endregion //Evaluate

		#region Name

		/// <summary>
		/// Returns the name of the function.
		/// </summary>
		public override string Name
		{
			get { return "date"; }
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

	#endregion //UltraCalcFunctionDate
}
