/*
 * Returns the fraction of a year between a start date and an end date under one of five day-count
 * bases. The count comes from CalcDateUtilities.YearFrac, and the result is rounded with
 * MathUtilities.RoundToExcelDisplayValue.
 */
using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionYearFrac : BuiltInFunctionBase
    {
        #region Base class overrides
        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            // The optional basis was pushed last, so it is popped first when three arguments are
            // given.
            ExcelCalcValue basis = argumentCount == 3 ? numberStack.Pop() : null;

            ExcelCalcValue endDate = numberStack.Pop();
            ExcelCalcValue startDate = numberStack.Pop();

            DateTime start, end;

            // Dates that cannot be converted with the stack's culture give a Num error here, not a
            // Value error.
            if ( !startDate.ToDateTimeHelper( numberStack.Culture, out start, false, true ) )
                return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );

            if ( !endDate.ToDateTimeHelper( numberStack.Culture, out end, false, true ) )
                return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );

            // A missing basis means 0; values outside 0 to 4 give a Num error before the cast to
            // DayCountBasis.
            int intBasis = basis == null ? 0 : basis.ToInt32();

            if ( intBasis < 0 || intBasis > 4 )
                return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Num ) );

            return new ExcelCalcValue( MathUtilities.RoundToExcelDisplayValue( CalcDateUtilities.YearFrac( start, end, ( DayCountBasis )intBasis ) ) );
        }
        #endregion // Evaluate

        #region MaxArgs

        public override int MaxArgs
        {
            get { return 3; }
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
            get { return "yearfrac"; }
        }

        #endregion // Name

        #endregion // Base class overrides
    }
}
