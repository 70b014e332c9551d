#nullable enable
#pragma warning disable CS0067
#pragma warning disable CS8618 // null 非許容のフィールドには、コンストラクター終了時に null 以外の値が入っていなければなりません。Null 許容として宣言することをご検討ください。
#pragma warning disable CS8600 // null リテラルまたは Null の可能性がある値を null 非許容型に変換しています。
#pragma warning disable CS8603 // Null 参照戻り値である可能性があります。
#pragma warning disable CS8625 // null リテラルを null 非許容参照型に変換することはできません。
#pragma warning disable CS8629 // Nullable 値型に Null 値があります。
using System;
using System.ComponentModel;

namespace GrapeCity.iCalendar
{
    /// <summary> Base class for iCalendar item. </summary>
    internal abstract class iCalendarItem : IPropertyAccessor
    {
        /// <summary>
        /// Descriptors of iCalendarItem's own properties. Subclasses keep their own collections for
        /// the fields they add.
        /// </summary>
        private static PropertyDescriptorCollection Properties = TypeDescriptor.GetProperties(typeof(iCalendarItem));
        #region constructor

        protected iCalendarItem()
        {
        }

        #endregion

        #region Property

        /// <summary> Gets or sets the attachment identifier. </summary>
        public string Attachment
        {
            get;
            set;
        }

        /// <summary> Gets or sets the item category. </summary>
        public string Classification
        {
            get;
            set;
        }

        /// <summary> Gets or sets the comment. </summary>
        public string Comment
        {
            get;
            set;
        }

        /// <summary> Gets or sets the contact information for the iCalendar object. </summary>
        public string Contact
        {
            get;
            set;
        }

        /// <summary> Gets or sets detailed information about the item. </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary> Gets or sets geographical location information about the item. </summary>
        public string GeographicPosition
        {
            get;
            set;
        }

        /// <summary> Gets or sets location information about the item. </summary>
        public string Location
        {
            get;
            set;
        }

        /// <summary> Gets or sets the organizer of the item. </summary>
        public string Organizer
        {
            get;
            set;
        }

        /// <summary> Gets or sets the priority of the item. </summary>
        public string Priority
        {
            get;
            set;
        }

        /// <summary> Gets or sets association with other item. </summary>
        public string RelatedTo
        {
            get;
            set;
        }

        /// <summary> Gets or sets the resources used to schedule this item. </summary> 
        public string Resources
        {
            get;
            set;
        }

        /// <summary> Gets or sets the sequence number. </summary>
        public string SequenceNumber
        {
            get;
            set;
        }

        /// <summary> Gets or sets summary. </summary>
        public string Summary
        {
            get;
            set;
        }

        /// <summary> Gets or sets URL information associated with the item. </summary>
        public string Url
        {
            get;
            set;
        }

        /// <summary> Gets or sets the unique ID of the item. </summary>
        public string UId
        {
            get;
            set;
        }

        /// <summary> Gets or sets the category of the item. </summary>
        public string[]? Categories
        {
            get;
            set;
        }

        /// <summary> Gets or sets the item's attendee. </summary>
        public string[]? Attendees
        {
            get;
            set;
        }

        /// <summary> Gets or sets the status of the item. </summary>
        public string Status
        {
            get;
            set;
        }

        /// <summary> Gets or sets the creation date and time of the item. </summary>
        public System.DateTime CreatedTime
        {
            get;
            set;
        }

        /// <summary> Gets or sets the time of the last change of the item. </summary>
        public System.DateTime LastModifiedTime
        {
            get;
            set;
        }

        /// <summary> Gets or sets the data stamp of the item. </summary>
        public System.DateTime DateTimeStamp
        {
            get;
            set;
        }
        /// <summary> Get or set by the indexer property name of the RFC2445 format entity. </summary>
        object IPropertyAccessor.this[string propertyName]
        {
            get
            {
                return this[propertyName];
            }

            set
            {
                this[propertyName] = value;
            }
        }

        /// <summary> Get or set the indexer property name of the RFC2445 format entity. </summary>
        protected object this[string propertyName]
        {
            // An unknown name reads as null.
            get
            {
                var descriptor = this.GetPropertyDescriptor(propertyName);
                if (descriptor != null) return descriptor.GetValue(this);
                return null;
            }

            // An unknown name is ignored.
            set
            {
                var descriptor = this.GetPropertyDescriptor(propertyName);
                if (descriptor != null)
                {
                    // DisplayName equals the property name here because no display name attribute
                    // is applied. For example, "a,b" becomes ["a", "b"]. The incoming value must
                    // be a string for these two properties.
                    if (descriptor.DisplayName == "Categories" || descriptor.DisplayName == "Attendees")
                        descriptor.SetValue(this, (value as string).Split(','));
                    else
                        descriptor.SetValue(this, value);
                }
            }
        }
        #endregion

        /// <summary> Get the PropertyDescriptor by the property name. </summary>
        protected virtual PropertyDescriptor GetPropertyDescriptor(string propertyName)
        {
            if (string.Compare(propertyName, "ATTACH", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Attachment"];

            if (string.Compare(propertyName, "CLASS", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Classification"];

            if (string.Compare(propertyName, "COMMENT", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Comment"];

            if (string.Compare(propertyName, "CONTACT", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Contact"];

            if (string.Compare(propertyName, "GEO", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["GeographicPosition"];

            if (string.Compare(propertyName, "LOCATION", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Location"];

            if (string.Compare(propertyName, "ORGANIZER", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Organizer"];

            if (string.Compare(propertyName, "PRIORITY", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Priority"];

            if (string.Compare(propertyName, "RELATED-TO", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["RelatedTo"];

            if (string.Compare(propertyName, "RESOURCES", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Resources"];

            if (string.Compare(propertyName, "SEQUENCE", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["SequenceNumber"];

            if (string.Compare(propertyName, "SUMMARY", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Summary"];

            if (string.Compare(propertyName, "URL", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Url"];

            if (string.Compare(propertyName, "UID", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["UId"];

            if (string.Compare(propertyName, "CATEGORIES", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Categories"];

            if (string.Compare(propertyName, "ATTENDEE", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Attendees"];

            if (string.Compare(propertyName, "STATUS", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Status"];

            if (string.Compare(propertyName, "CREATED", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["CreatedTime"];

            if (string.Compare(propertyName, "LAST-MODIFIED", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["LastModifiedTime"];

            if (string.Compare(propertyName, "DTSTAMP", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["DateTimeStamp"];

            // Returning null lets the indexer silently skip properties this model does not store.
            return null;
        }
    }
    /// <summary> Free/Busy component. </summary>
    internal class iCalendarFreebusy : iCalendarItem
    {
        #region Property

        /// <summary> Gets or sets the start date and time of the item. </summary>
        public System.DateTime Start
        {
            get;
            set;
        }

        /// <summary> Gets or sets the end date and time of the item. </summary>
        public System.DateTime End
        {
            get;
            set;
        }

        /// <summary> Gets or sets the item's Duration. </summary>
        public System.TimeSpan Duration
        {
            get;
            set;
        }
        /// <summary> Gets or sets the busy time of the item. </summary>
        public string Freebusy
        {
            get;
            set;
        }
        #endregion
    }

    #region Alarm
    /// <summary> Alarm component. </summary>
    internal class iCalendarAlarm : iCalendarItem
    {
        #region property

        /// <summary> Gets or sets an action for the alarm. </summary>
        public string Action
        {
            get;
            set;
        }

        /// <summary> Gets or sets the number of notifications. </summary>
        public string RepeatCount
        {
            get;
            set;
        }

        /// <summary> Gets or sets the notification timing for an alarm. </summary>
        public string Trigger
        {
            get;
            set;
        }
        #endregion
    }
    #endregion

    #region Journal
    /// <summary> Journal component. </summary>
    internal class iCalendarJournal : iCalendarItem
    {
    }
    #endregion

    #region NonStandard
    /// <summary> NonStandard component. </summary>
    internal class iCalendarNonStandardItem : iCalendarItem
    {
    }
    #endregion

    #region Time Zone
    /// <summary> Time Zone component. </summary>
    internal class iCalendarTimeZone : iCalendarItem
    {
        private static PropertyDescriptorCollection Properties = TypeDescriptor.GetProperties(typeof(iCalendarTimeZone));
        #region Constructor / Destructor

        public iCalendarTimeZone()
        {
            // RecurrenceRule is left null here, so IsValidDateTime starts out comparing against
            // Start.
            this.Start = DateTime.MinValue;
            this.OffsetFrom = TimeSpan.Zero;
            this.OffsetTo = TimeSpan.Zero;
        }
        #endregion

        #region Property

        /// <summary> Gets or sets the start date and time of the standard time that refers to the time zone item. </summary>
        public System.DateTime Start
        {
            get;
            set;
        }

        /// <summary> Gets or sets the time zone ID. </summary>
        public string Id
        {
            get;
            set;
        }

        /// <summary> Gets or sets the name of the time zone. </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary> Gets or sets the URL of the time zone information. </summary>
        public string TimeZoneUrl
        {
            get;
            set;
        }

        /// <summary> Gets or sets the time zone offset before a change in the daylight saving time. </summary>
        public System.TimeSpan OffsetFrom
        {
            get;
            set;
        }

        /// <summary> Gets or sets the time zone offset after a change in the daylight saving time. </summary>
        public System.TimeSpan OffsetTo
        {
            get;
            set;
        }

        /// <summary> Gets or sets the list of repeated dates and times. </summary>
        public System.Collections.Generic.List<System.DateTime> RecurrenceDateTimes
        {
            get;
            set;
        }

        /// <summary> Gets or sets the repetition rule. </summary>
        public iCalendarRecurrenceRule RecurrenceRule
        {
            get;
            set;
        }

        /// <summary> Gets the list of Standard entries. </summary>
        public System.Collections.Generic.List<iCalendarTimeZoneStandard> Standards
        {
            get
            {
                if (_standards == null)
                {
                    _standards = new System.Collections.Generic.List<iCalendarTimeZoneStandard>();
                }
                return _standards;
            }
        }
        /// <summary>
        /// Created on first read of Standards.
        /// </summary>
        private System.Collections.Generic.List<iCalendarTimeZoneStandard> _standards = null;

        /// <summary> Gets a list of Daylight entries. </summary>
        public System.Collections.Generic.List<iCalendarTimeZoneDaylight> Daylights
        {
            get
            {
                if (_daylights == null)
                {
                    _daylights = new System.Collections.Generic.List<iCalendarTimeZoneDaylight>();
                }
                return _daylights;
            }
        }

        private System.Collections.Generic.List<iCalendarTimeZoneDaylight> _daylights = null;
        #endregion

        #region method

        /// <summary> Add standard time or time saving settings. </summary>
        public void AddItem(iCalendarTimeZoneItem item)
        {
            // Sub-items of any other type are ignored.
            if (item is iCalendarTimeZoneStandard)
                this.Standards.Add(item as iCalendarTimeZoneStandard);
            else if (item is iCalendarTimeZoneDaylight)
                this.Daylights.Add(item as iCalendarTimeZoneDaylight);
        }

        /// <summary> Converts the specified date and time to UTC time. </summary>
        public System.DateTime GetUTCDateTime(System.DateTime dateTime)
        {
            for (int i = this.Daylights.Count - 1; i >= 0; i--)
            {
                if (this.Daylights[i].IsValidDateTime(dateTime))
                    return this.Daylights[i].GetUTCDateTime(dateTime);
            }

            for (int i = this.Standards.Count - 1; i >= 0; i--)
            {
                if (this.Standards[i].IsValidDateTime(dateTime))
                    return this.Standards[i].GetUTCDateTime(dateTime);
            }

            // This fallback applies when no sub-item matches the given time.
            if (this.OffsetTo != TimeSpan.Zero)
            {
                // UTC = local - OffsetTo. For example, 10:30 with +09:00 gives 01:30 UTC, and
                // 10:30 with -05:00 gives 15:30 UTC.
                System.DateTime utcDateTime = dateTime.Subtract(this.OffsetTo);
                // Rebuilding from the fields drops milliseconds and marks the result as Utc.
                return new DateTime(utcDateTime.Year, utcDateTime.Month,utcDateTime.Day,utcDateTime.Hour,utcDateTime.Minute,utcDateTime.Second,DateTimeKind.Utc);
            }
            else
            {
                // With a zero offset the input is returned unchanged, including its Kind and
                // milliseconds.
                return dateTime;
            }
        }

        /// <summary> Determines whether the specified date is valid for time zone. </summary>
        public bool IsValidDateTime(System.DateTime dateTime)
        {
            for (int i = 0; i < this.Standards.Count; i++)
            {
                if (this.Standards[i].IsValidDateTime(dateTime))
                    return true;
            }

            for (int i = 0; i < this.Daylights.Count; i++)
            {
                if (this.Daylights[i].IsValidDateTime(dateTime))
                    return true;
            }

            if (this.Standards.Count == 0 && this.Daylights.Count == 0)
            {
                // With no rule the Start bound is exclusive, so a time exactly equal to Start is
                // not valid.
                if (this.RecurrenceRule == null)
                    return dateTime > this.Start;
                else
                    return this.RecurrenceRule.IsValidDate(dateTime);
            }

            return false;
        }
        #endregion

        /// <summary> Get the PropertyDescriptor by the property name. </summary>
        protected override PropertyDescriptor GetPropertyDescriptor(string propertyName)
        {
            if (string.Compare(propertyName, "DTSTART", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Start"];

            if (string.Compare(propertyName, "TZID", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Id"];

            if (string.Compare(propertyName, "TZNAME", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Name"];

            if (string.Compare(propertyName, "TZOFFSETFROM", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["OffsetFrom"];

            if (string.Compare(propertyName, "TZOFFSETTO", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["OffsetTo"];

            if (string.Compare(propertyName, "RDATE", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["RecurrenceDateTimes"];

            if (string.Compare(propertyName, "RRULE", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["RecurrenceRule"];

            return base.GetPropertyDescriptor(propertyName);
        }
    }
    /// <summary> Base class for the time space item. </summary>
    internal abstract class iCalendarTimeZoneItem : iCalendarItem
    {
        private static PropertyDescriptorCollection Properties = TypeDescriptor.GetProperties(typeof(iCalendarTimeZoneItem));
        #region constructor

        protected iCalendarTimeZoneItem()
        {
        }

        #endregion
        #region Property

        /// <summary> Gets or sets the start date and time of the standard time. (For the first occurrence) </summary>
        public System.DateTime Start
        {
            get;
            set;
        }

        /// <summary> Gets or sets the name of the item. </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary> Gets or sets the time zone offset before the component time is adjusted. </summary>
        public System.TimeSpan OffsetFrom
        {
            get;
            set;
        }

        /// <summary> Gets or sets the time zone offset after the component time is adjusted. </summary>
        public System.TimeSpan OffsetTo
        {
            get;
            set;
        }

        /// <summary> Gets or sets the list of repeated dates and times. </summary>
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
        #endregion

        #region method

        /// <summary> Converts the specified date and time to UTC time. </summary>
        public System.DateTime GetUTCDateTime(System.DateTime dateTime)
        {
            System.DateTime utcDateTime = dateTime.Subtract(this.OffsetTo);
            return new System.DateTime(utcDateTime.Year, utcDateTime.Month, utcDateTime.Day, utcDateTime.Hour, utcDateTime.Minute, utcDateTime.Second,DateTimeKind.Utc);
        }

        /// <summary> Determines whether the specified date is valid for the item. </summary>
        public bool IsValidDateTime(System.DateTime dateTime)
        {
            if (this.RecurrenceRule == null)
                return dateTime > this.Start;
            else
                return this.RecurrenceRule.IsValidDate(dateTime);
        }
        #endregion

        /// <summary> Get the PropertyDescriptor by the property name. </summary>
        protected override PropertyDescriptor GetPropertyDescriptor(string propertyName)
        {
            if (string.Compare(propertyName, "DTSTART", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Start"];

            if (string.Compare(propertyName, "TZNAME", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Name"];

            if (string.Compare(propertyName, "TZOFFSETFROM", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["OffsetFrom"];

            if (string.Compare(propertyName, "TZOFFSETTO", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["OffsetTo"];

            if (string.Compare(propertyName, "RDATE", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["RecurrenceDateTimes"];

            if (string.Compare(propertyName, "RRULE", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["RecurrenceRule"];

            return base.GetPropertyDescriptor(propertyName);
        }
    }
    /// <summary> Represents the standard time of the time zone. </summary>
    internal class iCalendarTimeZoneStandard : iCalendarTimeZoneItem
    {
    }
    /// <summary> Represents the daylight saving time of the time zone. </summary>
    internal class iCalendarTimeZoneDaylight : iCalendarTimeZoneItem
    {
    }
    #endregion

    #region Todo
    /// <summary> Todo component. </summary>
    internal class iCalendarTodo : iCalendarItem
    {
        #region property

        /// <summary> Gets or sets the completion rate of Todo. </summary>
        public string PercentComplete
        {
            get;
            set;
        }

        /// <summary> Gets or sets the start date and time of Todo. </summary>
        public System.DateTime Start
        {
            get;
            set;
        }

        /// <summary> Gets or sets the end date and time of Todo. </summary>
        public System.DateTime Completed
        {
            get;
            set;
        }

        /// <summary> Gets or sets the due date of Todo. </summary>
        public System.DateTime Due
        {
            get;
            set;
        }

        /// <summary> Gets or sets Todo's Duration. </summary>
        public System.TimeSpan Duration
        {
            get;
            set;
        }

        /// <summary> Gets or sets the exclusion date and time of Todo. </summary>
        public string ExceptionDateTimes
        {
            get;
            set;
        }

        /// <summary> Gets or sets exclusion rules. </summary>
        public string ExceptionRule
        {
            get;
            set;
        }

        /// <summary> Gets or sets the iteration date and time of Todo. </summary>
        public string RecurrenceDateTimes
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

        /// <summary> Gets or sets Todo ID. </summary>
        public string RecurrenceID
        {
            get;
            set;
        }
        #endregion
    }
    #endregion
}
