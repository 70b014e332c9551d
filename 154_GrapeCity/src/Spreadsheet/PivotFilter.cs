/*
 * Holds one pivot table filter's settings and lets it act as an autofilter owner for its table.
 * The owner queries are answered from the table: its worksheet, whether the data drop-down button
 * shows (the ShowDataDropDown option is set), and the filter's own AutoFilter. Every member that
 * would create, remove or change the filter throws NotSupportedException, so through this
 * interface the filter can be read but not edited.
 */
using System;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    internal sealed class PivotFilter : IAutoFilterOwner
    {
        internal SpreadsheetPivotTable _pivotTable;
        internal string _name;
        internal string _description;
        internal string _label;
        internal string _label2;
        /// <summary>
        /// Handed out as the owner's AutoFilter; it stays null until something assigns it.
        /// </summary>
        internal AutoFilter _autoFilter;
        internal int _field;
        internal int _memberPropField;
        internal int _evalOrder;
        internal int _id;
        internal int _measureIndex;
        internal int _measureField;
        internal PivotFilterType _type;

        /// <summary>
        /// Only the table is set here; the other fields keep their defaults, so _type starts as
        /// Unknown until it is assigned.
        /// </summary>
        internal PivotFilter(SpreadsheetPivotTable pivotTable)
        {
            _pivotTable = pivotTable;
        }

        Worksheet IAutoFilterOwner.Worksheet => _pivotTable._worksheet;

        /// <summary>
        /// A bit test on the table's options: any nonzero result of the mask means the button is
        /// shown.
        /// </summary>
        bool IAutoFilterOwner.ShowDropDownButton => (_pivotTable._options & PivotTableOptions.ShowDataDropDown) != 0;

        AutoFilter IAutoFilterOwner.AutoFilter => _autoFilter;

        AutoFilter IAutoFilterOwner.CreateAutoFilter(Worksheet worksheet, int row, int column, int row2, int column2)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A fixed answer, whatever the filter's settings.
        /// </summary>
        YesNoGuess IAutoFilterOwner.DefaultSortHeader => YesNoGuess.Yes;

        void IAutoFilterOwner.NotifyFilterButtonHiddenChanged(bool hidden)
        {
            throw new NotSupportedException();
        }

        void IAutoFilterOwner.RemoveFilter()
        {
            throw new NotSupportedException();
        }

        void IAutoFilterOwner.OnAutoFilterChanged(int column, int row, int row2)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Each member's number is given explicitly, running from 0 to 65 without gaps and stored in a
    /// byte. Unknown (0) is the value of an unset field.
    /// </summary>
    internal enum PivotFilterType : byte
    {
        Unknown = 0,
        Count = 1,
        Percent = 2,
        Sum = 3,
        CaptionEqual = 4,
        CaptionNotEqual = 5,
        CaptionBeginsWith = 6,
        CaptionNotBeginsWith = 7,
        CaptionEndsWith = 8,
        CaptionNotEndsWith = 9,
        CaptionContains = 10,
        CaptionNotContains = 11,
        CaptionGreaterThan = 12,
        CaptionGreaterThanOrEqual = 13,
        CaptionLessThan = 14,
        CaptionLessThanOrEqual = 15,
        CaptionBetween = 16,
        CaptionNotBetween = 17,
        ValueEqual = 18,
        ValueNotEqual = 19,
        ValueGreaterThan = 20,
        ValueGreaterThanOrEqual = 21,
        ValueLessThan = 22,
        ValueLessThanOrEqual = 23,
        ValueBetween = 24,
        ValueNotBetween = 25,
        DateEqual = 26,
        DateNotEqual = 27,
        DateOlderThan = 28,
        DateOlderThanOrEqual = 29,
        DateNewerThan = 30,
        DateNewerThanOrEqual = 31,
        DateBetween = 32,
        DateNotBetween = 33,
        Tomorrow = 34,
        Today = 35,
        Yesterday = 36,
        NextWeek = 37,
        ThisWeek = 38,
        LastWeek = 39,
        NextMonth = 40,
        ThisMonth = 41,
        LastMonth = 42,
        NextQuarter = 43,
        ThisQuarter = 44,
        LastQuarter = 45,
        NextYear = 46,
        ThisYear = 47,
        LastYear = 48,
        YearToDate = 49,
        Q1 = 50,
        Q2 = 51,
        Q3 = 52,
        Q4 = 53,
        M1 = 54,
        M2 = 55,
        M3 = 56,
        M4 = 57,
        M5 = 58,
        M6 = 59,
        M7 = 60,
        M8 = 61,
        M9 = 62,
        M10 = 63,
        M11 = 64,
        M12 = 65,
    }
}
