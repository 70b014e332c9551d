/*
 * Decides whether a cell's date falls in a period measured from the machine's current date, such
 * as today, last seven days, this week or next month. The chosen period is stored in DateOperator,
 * and its setter goes through a static ChangeInfo table so each change is recorded as a
 * conditional-format change. MeetsCriteria asks the worksheet to read the cell as a date through
 * its row, removes the time of day, and compares the result with DateTime.Today for the chosen
 * period. A cell that is null or cannot be read as a date never matches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.AbstractSyntaxTree;
using Infragistics.Documents.Excel.FormulaUtilities.Serialization;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// A kind of conditional formatting that defines formatting to be applied to values in a defined range
    /// of a <see cref="Worksheet"/> that are formatted with dates that fall within a time period.
    /// </summary>
    public sealed class DateTimeConditionalFormat : ConditionalFormatBase
    {
        #region Fields

        /// <summary>
        /// Index of the DateOperator entry in _ChangeInfos; NextID, one past the highest ID, sets
        /// the array's length.
        /// </summary>
        const int DateOperatorID = 0;
        internal const string DateOperatorPropertyName = "DateOperator";
        /// <summary>
        /// Built once for the type; the DateOperator setter passes each new value through this
        /// entry so UpdateField stores it as an undoable ConditionalFormat change that requires
        /// FormatCells permission.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        const int NextID = 1;

        private FormatConditionTimePeriod _dateOperator;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Constructor that only creates the instance - instance is NOT added to the 
        /// Collection
        /// </summary>
        private DateTimeConditionalFormat()
        { }

        /// <summary>
        /// With no period given, the condition matches cells dated today.
        /// </summary>
        internal DateTimeConditionalFormat(IList<WorksheetRegion> regions,
            FormatConditionTimePeriod dateOperator = FormatConditionTimePeriod.Today)
            : base(regions, FormatConditionType.TimePeriod)
        {
            _dateOperator = dateOperator;
        }

        #endregion Constructors

        #region Properties

        #region Public

        #region DateOperator

        /// <summary>
        /// Gets/sets the <see cref="FormatConditionTimePeriod"/> that will be used to determine
        /// if a cell's value should have the format applied to it.
        /// </summary>
        public FormatConditionTimePeriod DateOperator
        {
            get { return _dateOperator; }
            set
            {
                // An equal value returns early, so no change is recorded for it.
                if (value != _dateOperator)
                    _ChangeInfos[DateOperatorID].UpdateField(this, ref _dateOperator, value);
            }
        }
        #endregion DateOperator

        #endregion Public

        #region Internal
        /// <summary>
        /// True because MeetsCriteria reads the date through Worksheet.Rows[rowIndex].
        /// </summary>
        internal override bool RequiresWorksheetRow { get { return true; } }
        #endregion Internal

        #endregion Properties

        #region Methods

        #region Private

        /// <summary>
        /// Supplies the shared arguments (ConditionalFormat action, undoable, FormatCells
        /// permission) so each property entry only gives its name, getter and setter.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>(string name,
            Func<DateTimeConditionalFormat, TValue> getter,
            Action<DateTimeConditionalFormat, TValue> setter,
            Action<DateTimeConditionalFormat, TValue> setterCore = null,
            bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<DateTimeConditionalFormat, TValue>(
                name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired);
        }

        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] infos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(infos, DateOperatorID,
                CreateChangeInfo<FormatConditionTimePeriod>(
                DateOperatorPropertyName,
                d => d.DateOperator, (d, v) => d.DateOperator = v));

            return infos;
        }

        #endregion Private

        #region Internal

        internal override ConditionBase CreateInstance()
        {
            return new DateTimeConditionalFormat();
        }

        /// <summary>
        /// Calculates and returns the first day of the 7 day week that the passed in
        /// date falls within
        /// </summary>
        /// <param name="date">The date for which to get the first day of its week</param>
        /// <returns>The date of the first day of the 7 day week that the passed in 
        /// date falls within</returns>
        private static DateTime GetFirstDayOfWeek(DateTime date)
        {
            // Sunday is 0 in DayOfWeek, so weeks start on Sunday; for a Wednesday (3) the result
            // is three days earlier, and a Sunday returns unchanged.
            int day = (int)date.DayOfWeek;
            if (day == 0)
                return date;

            return date.AddDays(-day);
        }

        internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
            base.InitializeFrom(source, keepSourceFormatting);

            // The source must be a DateTimeConditionalFormat, since its field is read without a
            // null check.
            DateTimeConditionalFormat df = source as DateTimeConditionalFormat;

            _dateOperator = df._dateOperator;
        }

        internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, RefBase cellRef)
        {
            // A null value ends the test early, before the worksheet is asked for a date.
            if (cellValue == null)
                return ConditionMatchResult.NoMatch;

            DateTime cellDate;
            // The column index is narrowed to short for this call; a cell that yields no date
            // falls through to NoMatch below.
            if (this.Worksheet.TryGetDateTimeFromCell(this.Worksheet.Rows[rowIndex],
                (short)columnIndex, out cellDate))
            {
                // Only the day is compared, so a cell holding 3 PM today still counts as today.
                DateTime dateOnly = cellDate.Date;
                DateTime currentDate = DateTime.Today.Date;
                bool matchesCondition = false;

                switch (this.DateOperator)
                {
                    case FormatConditionTimePeriod.Today:
                        matchesCondition = dateOnly == currentDate;
                        break;
                    case FormatConditionTimePeriod.Yesterday:
                        matchesCondition = dateOnly == currentDate.AddDays(-1);
                        break;
                    case FormatConditionTimePeriod.Tomorrow:
                        matchesCondition = dateOnly == currentDate.AddDays(1);
                        break;
                    case FormatConditionTimePeriod.LastSevenDays:
                        // Today and the six days before it; if today is the 10th, the 4th through
                        // the 10th match and the 3rd does not.
                        matchesCondition = dateOnly <= currentDate && dateOnly > currentDate.AddDays(-7);
                        break;
                    case FormatConditionTimePeriod.ThisMonth:
                        // The year is compared too, so the same month in another year does not
                        // match.
                        matchesCondition = dateOnly.Month == currentDate.Month && dateOnly.Year == currentDate.Year;
                        break;
                    case FormatConditionTimePeriod.NextMonth:
                        // AddMonths carries over the year, so in December the next month is
                        // January of the following year.
                        DateTime nextMonth = currentDate.AddMonths(1);
                        matchesCondition = dateOnly.Month == nextMonth.Month && dateOnly.Year == nextMonth.Year;
                        break;
                    case FormatConditionTimePeriod.LastMonth:
                        DateTime lastMonth = currentDate.AddMonths(-1);
                        matchesCondition = dateOnly.Month == lastMonth.Month && dateOnly.Year == lastMonth.Year;
                        break;
                    case FormatConditionTimePeriod.ThisWeek:
                    case FormatConditionTimePeriod.NextWeek:
                    case FormatConditionTimePeriod.LastWeek:
                        // A week is the half-open span [baseDate, baseDate + 7); with today
                        // Wednesday the 10th, this week is Sunday the 7th up to but not including
                        // Sunday the 14th, next week starts on the 14th, and last week starts on
                        // the 31st of the month before.
                        DateTime baseDate = GetFirstDayOfWeek(currentDate);
                        switch (this.DateOperator)
                        {
                            case FormatConditionTimePeriod.NextWeek:
                                baseDate = baseDate.AddDays(7);
                                break;
                            case FormatConditionTimePeriod.LastWeek:
                                baseDate = baseDate.AddDays(-7);
                                break;
                        }
                        if (dateOnly >= baseDate)
                        {
                            DateTime afterEndOfWeek = baseDate.AddDays(7);
                            matchesCondition = dateOnly < afterEndOfWeek;
                        }
                        break;
                }

                if (!matchesCondition)
                    return ConditionMatchResult.NoMatch;
                return ConditionMatchResult.Match;
            }

            return ConditionMatchResult.NoMatch;
        }
        #endregion Internal

        #endregion Methods
    }
}
