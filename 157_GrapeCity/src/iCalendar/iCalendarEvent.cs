#nullable enable
#pragma warning disable CS0067
#pragma warning disable CS8618 // null 非許容のフィールドには、コンストラクター終了時に null 以外の値が入っていなければなりません。Null 許容として宣言することをご検討ください。
#pragma warning disable CS8600 // null リテラルまたは Null の可能性がある値を null 非許容型に変換しています。
#pragma warning disable CS8603 // Null 参照戻り値である可能性があります。
#pragma warning disable CS8625 // null リテラルを null 非許容参照型に変換することはできません。
#pragma warning disable CS8629 // Nullable 値型に Null 値があります。
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.iCalendar
{
    /// <summary> Event component. </summary>
    internal class iCalendarEvent : iCalendarItem
    {
        private static PropertyDescriptorCollection Properties = TypeDescriptor.GetProperties(typeof(iCalendarEvent));

        #region Constructor / Destructor

        public iCalendarEvent()
        {
            // Start is assigned before Duration because the Duration setter computes End from the
            // current Start.
            this.Start = DateTime.MinValue;
            this.Duration = TimeSpan.Zero;
            // This overwrites the End just derived from Duration. A new event therefore spans from
            // DateTime.MinValue to DateTime.MaxValue.
            this.End = DateTime.MaxValue;
            // The rules are never null after construction, and an empty rule puts no limit on
            // dates other than Until.
            this.RecurrenceRule = new iCalendarRecurrenceRule();
            this.ExceptionRule = new iCalendarRecurrenceRule();
            this.ExceptionDateTimes = new List<System.DateTime>();
            this.RecurrenceDateTimes = new List<System.DateTime>();
        }
        #endregion

        #region Property

        /// <summary> Get or set the start date and time of the event. </summary>
        public System.DateTime Start
        {
            get;
            set;
        }

        /// <summary> Get or set event end date and time. </summary>
        public System.DateTime End
        {
            get;
            set;
        }

        /// <summary> Get or set event Duration. </summary>
        public System.TimeSpan Duration
        {
            // Derived from Start and End, not stored. For example, Start 09:00 and End 10:30 read
            // back as 01:30:00.
            get
            {
                return this.End.Subtract(this.Start);
            }

            // Moves End only. DTSTART must be applied before DURATION, otherwise End is based on
            // the old Start. Setting a large Duration on a late Start throws
            // ArgumentOutOfRangeException.
            set
            {
                this.End = this.Start + value;
            }
        }

        /// <summary> Get or set time transparency. </summary>
        public string TimeTransparency
        {
            get;
            set;
        }

        /// <summary> Get or set exclusion date and time. </summary>
        public System.Collections.Generic.List<System.DateTime> ExceptionDateTimes
        {
            get;
            set;
        }

        /// <summary> Get or set exclusion rule. </summary>
        public iCalendarRecurrenceRule ExceptionRule
        {
            get;
            set;
        }

        /// <summary> Get or set list of repetition dates and times. </summary>
        public System.Collections.Generic.List<System.DateTime> RecurrenceDateTimes
        {
            get;
            set;
        }

        /// <summary> Get or set repetition rule. </summary>
        public iCalendarRecurrenceRule RecurrenceRule
        {
            get;
            set;
        }

        /// <summary> Get or set event ID. </summary>
        public string RecurrenceID
        {
            get;
            set;
        }
        #endregion

        /// <summary> Get the PropertyDescriptor by the property name. </summary>
        protected override PropertyDescriptor GetPropertyDescriptor(string propertyName)
        {
            if (string.Compare(propertyName, "DTSTART", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Start"];

            if (string.Compare(propertyName, "DTEND", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["End"];

            if (string.Compare(propertyName, "DURATION", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Duration"];

            if (string.Compare(propertyName, "TRANSP", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["TimeTransparency"];

            if (string.Compare(propertyName, "RRULE", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["RecurrenceRule"];

            if (string.Compare(propertyName, "RDATE", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["RecurrenceDateTimes"];

            if (string.Compare(propertyName, "EXDATE", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["ExceptionDateTimes"];

            if (string.Compare(propertyName, "EXRULE", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["ExceptionRule"];

            if (string.Compare(propertyName, "RECURRENCE-ID", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["RecurrenceID"];

            // Falling back to the base keeps the shared properties such as SUMMARY and UID working
            // for events.
            return base.GetPropertyDescriptor(propertyName);
        }
    }
}
