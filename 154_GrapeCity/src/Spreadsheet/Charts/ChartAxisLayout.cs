/*
 * Holds the computed scale of one axis for painting: range, major and minor units, date time
 * units, label interval and the rectangle it occupies. Date axes measure positions as counts of
 * the base time unit from Min; other axes use the axis's scale value. The helpers convert between
 * dates, values and category indices. Label decimal digits come from the display-scaled major unit
 * and Min, and the result is cached on first read, so MajorUnit and Min should be set before
 * MajorDecimalDigits is read.
 */
using GrapeCity.Spreadsheet.API.Charts;
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class ChartAxisLayout
    {
        public double Min;
        public double Max;
        /// <summary>
        /// Assigning this field directly skips the decimal-digit update that the MajorUnit setter
        /// performs.
        /// </summary>
        public double _majorUnit;
        int _majorUnitDecimalDigits;
        /// <summary>
        /// -1 means not yet computed; the MajorDecimalDigits getter fills it on first read.
        /// </summary>
        int _majorDecimalDigits;

        public TimeUnit MajorTimeUnit;
        public double MinorUnit;
        public TimeUnit MinorTimeUnit;
        public TimeUnit BaseTimeUnit;
        public bool IsDateAxis;
        public bool ReverseOrder;
        public bool AutoLabelRotation;
        /// <summary>
        /// 0:Auto setting， 1: interval
        /// </summary>
        public int LabelInterval;
        public Rectangle Rect;
        public Axis Axis;
        /// <summary>
        /// Set by Replicate to the axis of the layout it was copied from.
        /// </summary>
        internal Axis AlternateAxis;

        internal int LabelLevelCount;
        internal double CrossPosition;

        internal ChartAxisLayout Replicate(Axis deletedAxis)
        {
            // Copies every scale setting onto the given axis; LabelLevelCount and CrossPosition
            // are left at zero, and this layout's axis becomes the alternate.
            var replica = new ChartAxisLayout(deletedAxis, DoubleMinorTickSkip)
            {
                Min = Min,
                Max = Max,
                _majorUnit = _majorUnit,
                _majorUnitDecimalDigits = _majorUnitDecimalDigits,
                _majorDecimalDigits = _majorDecimalDigits,
                MajorTimeUnit = MajorTimeUnit,
                MinorUnit = MinorUnit,
                MinorTimeUnit = MinorTimeUnit,
                BaseTimeUnit = BaseTimeUnit,
                IsDateAxis = IsDateAxis,
                ReverseOrder = ReverseOrder,
                AutoLabelRotation = AutoLabelRotation,
                LabelInterval = LabelInterval,
                Rect = Rect,
                AlternateAxis = Axis
            };
            return replica;
        }

        public double MajorUnit
        {
            get => _majorUnit;
            set
            {
                _majorUnit = value;
                // Digits are counted on the display-scaled value and capped at 15; a major unit of
                // 0.25 with no display units gives 2.
                value = Axis.GetDisplayValue(value);
                _majorUnitDecimalDigits = Math.Min(15, Grisu.GetFractionDigits(value, false, out _));
            }
        }

        public int MajorDecimalDigits
        {
            get
            {
                // Computed once as the larger of the major unit's digit count and Min's digit
                // count, where a Min of 0 counts as 0. A unit of 0.5 with Min 0.25 gives 2.
                if (_majorDecimalDigits < 0)
                {
                    int min;
                    var v = Min;
                    if (v == 0)
                    {
                        min = 0;
                    }
                    else
                    {
                        v = Axis.GetDisplayValue(v);
                        min = Math.Min(15, Grisu.GetFractionDigits(v, false, out _));
                    }
                    _majorDecimalDigits = Math.Max(_majorUnitDecimalDigits, min);
                }
                return _majorDecimalDigits;
            }
            // Capped at 15; assigning a negative value makes the getter recompute on its next
            // read.
            set => _majorDecimalDigits = Math.Min(value, 15);
        }

        internal double Delta(Workbook workbook, TimeUnit timeUnit)
        {
            // Date axes count base-unit steps from Min to Max; other axes take the difference of
            // the scaled values.
            if (IsDateAxis)
            {
                return GetDateAxisIndex(workbook, Max, false, timeUnit) -
                    GetDateAxisIndex(workbook, Min, false, timeUnit);
            }
            else
            {
                return Axis.GetScaleValue(Max) - Axis.GetScaleValue(Min);
            }
        }

        internal double Delta(Workbook workbook) => Delta(workbook, BaseTimeUnit);


        /// <summary>
        /// A LabelInterval of 0 (automatic) places labels at the major ticks.
        /// </summary>
        internal bool ShowLabelWithMajorTick => LabelInterval == 0;

        internal bool DoubleMinorTickSkip { get; private set; }

        public int AxId => Axis.Id;

        public ChartAxisLayout(Axis axis, bool doubleMinorTickSkip = false)
        {
            Axis = axis;
            DoubleMinorTickSkip = doubleMinorTickSkip;
            _majorDecimalDigits = -1;
        }

        public double GetDate(Workbook workbook, int index)
        {
            var date1904 = workbook.Date1904;
            var excelCompatible = workbook.EvaluationContext.ExcelDateTimeCompatible;
            // Steps are added in the base unit. Weeks and days both add single days, and months
            // use DateTime.AddMonths, so 31 January plus one month gives the last day of February.
            DateTime date = CalcHelper.ToDate(Min, date1904, excelCompatible); // the number i stands for the beginning of the date axis (i is usually the minimal value in the data column, but is also can occur that the value has been changed in the format dialogue)
            switch (BaseTimeUnit)
            {
                case TimeUnit.Months:
                    date = date.AddMonths(index);
                    break;
                case TimeUnit.Years:
                    date = date.AddYears(index);
                    break;
                default: // TimeUnit.Days, TimeUnit.Weeks
                    date = date.AddDays(index);
                    break;
            }
            return date.ToNumber(date1904, excelCompatible);
        }

        /// <summary>
        /// Get the index of the specific value in the date axis.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>the index</returns>
        public int GetDateAxisIndex(Workbook workbook, object value)
        {
            if (CalcHelper.TryConvertToNumber(value, out var dblValue))
            {
                return GetDateAxisIndex(workbook, dblValue);
            }
            return -1;
        }

        public int GetDateAxisIndex(Workbook workbook, double dblValue, bool truncateIndex = false) => GetDateAxisIndex(workbook, dblValue, truncateIndex, BaseTimeUnit);

        internal int GetDateAxisIndex(Workbook workbook, double dblValue, bool truncateIndex, TimeUnit baseTimeUnit)
        {
            // NaN maps to int.MaxValue as an invalid index.
            if (double.IsNaN(dblValue)) return int.MaxValue; // It's invalid.

            // The value is first truncated to the start of its base unit.
            dblValue = DateAxisCalculator.TruncateToUnit(workbook, dblValue, baseTimeUnit);
            // The base unit can be either years, months or days

            if (truncateIndex)
            {
                // With truncation, values above Max are clamped to Max and values below Min give
                // index 0.
                if (dblValue > Max)
                {
                    dblValue = Max;
                }
                else if (dblValue < Min)
                {
                    return 0;
                }
            }

            // Days use the difference of serial numbers, so Min 100 and value 103 give 3; other
            // units subtract the DateAxisCalculator.ToDate counts.
            if (baseTimeUnit == TimeUnit.Days)
            {
                return (int)(dblValue - Min);
            }
            else
            {
                int valueDate = DateAxisCalculator.ToDate(workbook, dblValue, baseTimeUnit);
                int minDate = DateAxisCalculator.ToDate(workbook, Min, baseTimeUnit);
                return valueDate - minDate;
            }
        }

        internal int GetCategoryAxisIndex(Workbook workbook, IAxisDataSource catAxisDataSource, int i, bool truncateIndex)
        {
            int index;
            if (IsDateAxis)
            {
                var numberValue = catAxisDataSource.GetNumberValue(i);
                // A negative _idx means the category has no number, which gives -1; otherwise the
                // value becomes a date index, and non-date axes just use i.
                if (numberValue._idx < 0) return -1;
                index = GetDateAxisIndex(workbook, numberValue._value, truncateIndex);
            }
            else
            {
                index = i;
            }
            return index;
        }

        internal bool IsMajorValue(Workbook workbook, double value)
        {
            if (IsDateAxis)
            {
                var date1904 = workbook.Date1904;
                var excelCompatible = workbook.EvaluationContext.ExcelDateTimeCompatible;
                DateTime currDate = CalcHelper.ToDate(value, date1904, excelCompatible);
                DateTime minDate = CalcHelper.ToDate(Min, date1904, excelCompatible);
                // For months and years, a value is major only if its whole step count from Min is
                // a multiple of MajorUnit and Min plus that many units lands exactly on it.
                switch (MajorTimeUnit)
                {
                    case TimeUnit.Months:
                        int months = CalcHelper.CalclateTimeUnitStepSize(value - Min, DateTimeGroupingInternal.Month);
                        return months % MajorUnit == 0 && minDate.AddMonths(months) == currDate;
                    case TimeUnit.Years:
                        int years = CalcHelper.CalclateTimeUnitStepSize(value - Min, DateTimeGroupingInternal.Year);
                        return years % MajorUnit == 0 && minDate.AddYears(years) == currDate;
                }
            }

            // Other cases test the remainder: with Min 0 and MajorUnit 20, a value of 40 is major
            // and 50 is not.
            return ((value - Min) % MajorUnit) == 0;
        }

        /// <summary>
        /// A layout is usable only with a nonzero major unit and Min strictly below Max.
        /// </summary>
        public bool IsValid() => MajorUnit != 0 && Min < Max;
    }
}
