using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	#region UltraCalcFunctionDays360

	/// <summary>
	/// Counts the days between two dates on a 360-day calendar of twelve 30-day months, using the
	/// US rule by default and the European rule when the optional third argument is true.
	/// </summary>
	internal class UltraCalcFunctionDays360 : BuiltInFunctionBase
    {
        #region Constructor

        #endregion //Constructor

        #region Base class overrides

        #region OnActivated		

		#endregion //OnActivated

		#region Evaluate

		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
            bool method = false;
            if (argumentCount > 2)
            {
                // An error in the method argument is returned before either date is read.
                if (numberStack.Peek().IsError)
                    return new ExcelCalcValue(numberStack.Pop().ToErrorValue());

                method = numberStack.Pop().ToBoolean();
            }
            DateTime endDate = numberStack.Pop().ToDateTime();
            DateTime startDate = numberStack.Pop().ToDateTime();

            return EvaluateHelper(startDate, endDate, method);
		}

        internal static ExcelCalcValue EvaluateHelper(DateTime startDate, DateTime endDate, bool method)
        {
            // From X to 30th or 31st does not count as a full month            
            if (startDate.Day == 31)
                startDate = new DateTime(startDate.Year, startDate.Month, 30);
            

            if (endDate.Day == 31)
            {
                // Change US to European
                if (method == false)
                {
                    // US month illustrates building to end of month using 30 as day change
                    if (startDate.Day < 30)
                        endDate = new DateTime(endDate.Month < 12 ? endDate.Year : endDate.Year + 1, endDate.Month < 12 ? endDate.Month + 1 : 1, 1);
                    else
                        endDate = new DateTime(endDate.Year, endDate.Month, 30);
                }
                else
                {
                    // European month building to end of each month using day 30 as day change
                    endDate = new DateTime(endDate.Year, endDate.Month, 30);
                }
            }
            // Each date becomes year * 360 + month * 30 + day. Example: Jan 30 to Mar 31 under the
            // US rule gives Mar 30, so 90 - 60 = 60 days.
            return new ExcelCalcValue(((endDate.Year * 360) + (endDate.Month * 30) + (endDate.Day) - ((startDate.Year * 360) + (startDate.Month * 30) + (startDate.Day))));
        }

		#endregion //Evaluate

		#region Name

		/// <summary>
		/// Returns the name of the function.
		/// </summary>
		public override string Name
		{
			get { return "days360"; }
		}

		#endregion //Name

		#region MinArgs

		/// <summary>
		/// Returns the minimum number of required arguments.
		/// </summary>
		public override int MinArgs
		{
			get { return 2; }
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
        #endregion //Base class overrides
	}

	#endregion //UltraCalcFunctionDays360
}
