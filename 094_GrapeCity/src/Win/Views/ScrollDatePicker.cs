/*
 * Presents a date as three side-by-side scroll columns: year, month and day, in that order. It
 * builds on ScrollFieldPicker, whose constructor calls InitScrollFields and InitVlues before this
 * constructor body runs, so the columns already exist when the year and month columns get their
 * ValueChanged handler. That handler keeps the day column's item count equal to the length of the
 * chosen month. DateTime reads or writes the date through the three columns' text values.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using System;
using System.Linq;

namespace GrapeCity.Win.Views
{
    internal class ScrollDatePicker : ScrollFieldPicker
    {
        /// <summary>
        /// Sets the width of the year list: it starts YEARSCOUNT / 2 years before a reference year
        /// and holds YEARSCOUNT + 1 entries unless clamped.
        /// </summary>
        public static int YEARSCOUNT = 200;
        private DateTime _dateTime = DateTime.Now;

        public DateTime DateTime
        {
            get
            {
                // Each column's Value is zero-padded text, such as "0005" or "07", which
                // Convert.ToInt32 reads as a plain number.
                int year = Convert.ToInt32(ScrollFields[0].Value);
                int month = Convert.ToInt32(ScrollFields[1].Value);
                int day = Convert.ToInt32(ScrollFields[2].Value);
                // The date is rebuilt from the columns on every read, so _dateTime only caches the
                // last value read or written, always at midnight.
                _dateTime = new DateTime(year, month, day);
                return _dateTime;
            }
            set
            {
                _dateTime = value;
                // Each Value assignment selects the matching item by numeric comparison, so a year
                // outside the listed range leaves that column where it was.
                ScrollFields[0].Value = value.Year.ToString();
                ScrollFields[1].Value = value.Month.ToString();
                ScrollFields[2].Value = value.Day.ToString();
            }
        }
        internal ScrollDatePicker()
        {
            // Only year and month change the number of days, so the day column gets no handler.
            ScrollFields[0].ValueChanged += ScrollDatePicker_ValueChanged;
            ScrollFields[1].ValueChanged += ScrollDatePicker_ValueChanged;
        }

        protected override void InitScrollFields()
        {
            ScrollFields.Add(CreateYearScrollField());
            ScrollFields.Add(CreateMonthScrollField());
            // The day column starts with 31 days and shrinks or grows once the year or month
            // column raises ValueChanged.
            ScrollFields.Add(CreateDayScrollField(31));
        }

        protected override void InitVlues()
        {
            ScrollFields[0].Value = DateTime.Now.Year.ToString();
            ScrollFields[1].Value = DateTime.Now.Month.ToString();
            ScrollFields[2].Value = DateTime.Now.Day.ToString();
        }

        private ScrollField CreateYearScrollField()
        {
            var year = new ScrollField(this);
            // For a reference year Y the list starts at Y - 100, but not below 1, and ends 200
            // years later; for Y = 50 it runs from 0001 to 0201. If the end would pass 9999, it is
            // pinned there and the start moves 200 years back.
            int std = DateTime.Now.Year - YEARSCOUNT / 2;
            if (std <= 0) std = 1;
            int end = std + YEARSCOUNT;
            if (end > 9999)
            {
                end = 9999;
                std = end - 200;
            }
            for (int i = std; i <= end; i++)
            {
                year.Items.Add(i.ToString("0000"));
            }
            return year;
        }
        internal override void UpdateScrollFields(DateTime dateTime)
        {
            var year = ScrollFields[0];
            // Rebuilds the year list around the given date instead of the clock, with the same
            // limits as CreateYearScrollField, then fits the day list to that date's month.
            int std = dateTime.Year - YEARSCOUNT / 2;
            if (std <= 0) std = 1;
            year.Items.Clear();
            int end = std + YEARSCOUNT;
            if (end > 9999)
            {
                end = 9999;
                std = end - 200;
            }
            for (int i = std; i <= end; i++)
            {
                year.Items.Add(i.ToString("0000"));
            }
            var daysCount = DateTime.DaysInMonth(dateTime.Year, dateTime.Month);
            if (daysCount == ScrollFields[2].Items.Count)
                return;
            // A positive difference means days must be appended and a negative one means trailing
            // days must be dropped; 31 items and a 28-day month give -3.
            var diffendCount = daysCount - ScrollFields[2].Items.Count;
            if (diffendCount < 0)
            {
                // Removes everything from index daysCount to the end, so going from 31 to 28 drops
                // "29", "30" and "31".
                ScrollFields[2].Items.RemoveRange(daysCount, -diffendCount);
            }
            else
            {
                // Appends the missing day numbers in order, two digits each, continuing from the
                // current count.
                for (int i = ScrollFields[2].Items.Count + 1; i <= daysCount; i++)
                {
                    ScrollFields[2].Items.Add((i < 10 ? "0" : "") + i.ToString());
                }
            }
        }

        private ScrollField CreateMonthScrollField()
        {
            var month = new ScrollField(this);
            for (int i = 1; i <= 12; i++)
            {
                month.Items.Add(i.ToString("00"));
            }
            return month;
        }

        private ScrollField CreateDayScrollField(int days)
        {
            var day = new ScrollField(this);
            for (int i = 1; i <= days; i++)
            {
                day.Items.Add(i.ToString("00"));
            }
            return day;
        }
        
        private void ScrollDatePicker_ValueChanged(object sender, EventArgs e)
        {
            // Year text such as "0400" and month text parse to plain numbers, so DaysInMonth also
            // accounts for leap years, giving 29 for February of a leap year.
            var daysCount = DateTime.DaysInMonth(Convert.ToInt32(ScrollFields[0].Value), Convert.ToInt32(ScrollFields[1].Value));
            if (daysCount == ScrollFields[2].Items.Count)
                return;
            var diffendCount = daysCount - ScrollFields[2].Items.Count;
            if (diffendCount < 0)
            {
                ScrollFields[2].Items.RemoveRange(daysCount, -diffendCount);
            }
            else
            {
                for (int i = ScrollFields[2].Items.Count + 1; i <= daysCount; i++)
                {
                    ScrollFields[2].Items.Add((i < 10 ? "0" : "") + i.ToString());
                }
            }
            // Reassigning the same index clamps it to the new list, so a selected 31 becomes 28
            // after switching to a 28-day month, and the visible strip is rebuilt from the changed
            // list.
            ScrollFields[2].SelectedIndex = ScrollFields[2].SelectedIndex;
            ScrollFields[2].RefreshOwner();
        }
    }
}
