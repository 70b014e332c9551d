/*
 * Keeps a date editor's field panel in step with its value. A value change lays the panel out
 * again while it is shown. IsEmptyEra reports whether the date lies outside the range the Japanese
 * calendar supports while an era is to be shown. An era is shown either through an era or era-year
 * field or, when there are no fields, through the JapaneseCalendarEx calendar type.
 */
using GrapeCity.Win.Value.Date;
using System;
using System.Linq;

namespace GrapeCity.Win.Views
{
    class DateDisplayFieldPanel : DisplayFieldPanel
    {
        internal DateDisplayFieldPanel(DateEditor owner) : base(owner)
        {
            owner.DateTimeEntitySet.ValueChanged += DateTimeEntitySet_ValueChanged;
        }

        public DateTimeEntitySet DateTimeEntitySet
        {
            get
            {
                return ((DateEditor)this.Owner).DateTimeEntitySet;
            }
        }

        public bool IsEmptyEra
        {
            get
            {
                if (DateTimeEntitySet != null)
                {
                    if (DateTimeEntitySet.Value != null)
                    {
                        // Both bounds are checked, so a date before the first or after the last
                        // date that calendar supports counts as having no era.
                        if (DateTimeEntitySet.Value.Value < CalendarHelper.JapaneseCalendar.MinSupportedDateTime
                            || DateTimeEntitySet.Value.Value > CalendarHelper.JapaneseCalendar.MaxSupportedDateTime)
                        {
                            if (this.DisplayFields.Exists<DateEraDisplayField>()
                                || this.DisplayFields.Exists<DateEraYearDisplayField>()
                                || (this.DisplayFields.Count <= 0 && DateTimeEntitySet.CurrentCalenderType == typeof(JapaneseCalendarEx)))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        void DateTimeEntitySet_ValueChanged(object sender, EventArgs e)
        {
            if (this.IsShow)
            {
                this.PerformLayout();
            }
        }

        protected override DisplayFieldCollection CreateDisplayFieldCollection()
        {
            return new DateDisplayFieldCollection(this);
        }
    }
}
