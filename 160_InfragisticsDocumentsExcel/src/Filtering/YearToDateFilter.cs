/*
 * Keeps cells dated from January 1 of the current local year through the end of today.
 * ReinitializeRangeHelper computes that range from the system clock, Clone copies the stored range
 * only once it has been initialized, and HasSameData treats two filters as equal only if both are
 * of this type and the base range comparison agrees.
 */
using System;

using Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.Excel.Filtering
{
    /// <summary>
    /// Represents a filter that returns all cells that are dated during the current year - between January 1st of this year and the end of today.
    /// </summary>
    public class YearToDateFilter : DateRangeFilter
    {
        internal YearToDateFilter(IFilterable owner)
            : base(owner)
        {
        }

        internal YearToDateFilter(IFilterable owner, DateTime start, DateTime end)
            : base(owner, start, end)
        {
        }

        internal override Filter Clone(IFilterable owner)
        {
            // An uninitialized filter is cloned without a range, so the copy computes its own
            // range later.
            if (this.IsInitialized)
            {
                return new YearToDateFilter(owner, this.Start, this.End);
            }
            return new YearToDateFilter(owner);
        }

        internal override bool HasSameData(Filter filter)
        {
            // The same instance is equal without comparing ranges.
            if (this == filter)
            {
                return true;
            }

            YearToDateFilter ytdFilter = filter as YearToDateFilter;
            // Other date-range filters never compare equal, even with identical start and end.
            if (ytdFilter == null)
            {
                return false;
            }

            return base.HasSameData(ytdFilter);
        }

        internal override void ReinitializeRangeHelper(out DateTime start, out DateTime end)
        {
            // Uses local time; the time of day is dropped so the range ends on a day boundary.
            DateTime now = DateTime.Now;
            now = now.Date;
            // The end is midnight at the start of tomorrow, so it covers all of today. Example: at
            // 14:30 on March 5 the range is January 1 00:00 to March 6 00:00.
            end = now.AddDays(1);
            start = new DateTime(now.Year, 1, 1);
        }

        internal override ST_DynamicFilterType Type2007
        {
            // The filter is saved as the yearToDate dynamic filter type.
            get { return ST_DynamicFilterType.yearToDate; }
        }
    }
}
