/*
 * Returns the whole number of days from the second date argument to the first by flooring both
 * serial dates and subtracting. Strings are parsed with the argument's culture and turned into
 * serials, while other values are read as numbers. Either date failing the range check gives a Num
 * error.
 */
using System;
using Infragistics.Documents.Excel.CalcEngine.Internal;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionDays : BuiltInFunctionBase
    {
        #region Base class overrides

		#region Evaluate

		protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            // The second argument sits on top of the stack, so it is popped first.
            ExcelCalcValue date2 = numberStack.Pop();
			ExcelCalcValue date1 = numberStack.Pop();

            double fdate1;
			if ( date1.IsString )
			{
				DateTime dt;
				if ( !date1.ToDateTimeHelper( date1.Culture, out dt, true, false ) )
					return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Value ) );

                // A date that cannot become a workbook serial becomes -1, which the range check
                // then rejects with a Num error.
                fdate1 = ExcelCalcValue.DateTimeToExcelDate( date1.Workbook, dt ) ?? -1;
			}
			else
			{
				fdate1 = date1.ToDouble();
			}


			double fdate2;
			if ( date2.IsString )
			{
				DateTime dt;
				if ( !date2.ToDateTimeHelper( date2.Culture, out dt, true, false ) )
					return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Value ) );

                fdate2 = ExcelCalcValue.DateTimeToExcelDate( date2.Workbook, dt ) ?? -1;
			}
			else
			{
				fdate2 = date2.ToDouble();
			}


			// Valid range is from January 1, 1900 to December 31, 9999 
			if ( fdate2 < 0 || fdate2 >= 2958466 ||
				fdate1 < 0 || fdate1 >= 2958466 )
				return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );
			


			// Flooring drops time-of-day fractions before subtracting, so 45000.75 and 44990.2
			// give 10.
			return new ExcelCalcValue( ( Math.Floor( fdate1 ) - Math.Floor( fdate2 ) ) );
        }

        #endregion // Evaluate

        #region MaxArgs

        public override int MaxArgs
        {
            get { return 2; }
        }

        #endregion // MaxArgs

        #region MinArgs

        public override int MinArgs
        {
            get { return 2; }
        }

        #endregion // MinArgs

        #region Name

        public override string Name
        {
            get { return "days"; }
        }

        #endregion // Name
        #endregion // Base class overrides
    }
}
