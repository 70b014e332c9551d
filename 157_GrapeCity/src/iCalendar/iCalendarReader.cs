#region Imports

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GrapeCity.Win;

#endregion

namespace GrapeCity.iCalendar
{
    /// <summary>
    /// A text value paired with the language it was given in. Neither is checked, so both may be
    /// null.
    /// </summary>
    internal class LanguagedValue
    {
        public LanguagedValue(string language, string str)
        {
            Language = language;
            Value = str;
        }

        public string Language { get; set; }
        public string Value { get; set; }
    }

    #region iCalendarReader

    // Represents the iCalendarReader that reads iCalendar data. 

    internal class iCalendarReader
    {
        // Gets a new iCalendar object and initializes it using a specified file.
        public static iCalendarComponent Read(string path)
        {
            // A missing file or a name not ending in ".ics" yields null instead of an exception. A
            // null path also gives null, since File.Exists returns false for it. The extension
            // test is case-sensitive, so "cal.ICS" returns null.
            if (File.Exists(path) == false || path.EndsWith(".ics") == false)
                return null;

            try
            {
                iCalendarComponent calendar = new iCalendarComponent();
                // A property line belongs to the innermost open component, which is the top of
                // this stack, or to the calendar when the stack is empty.
                Stack<iCalendarItem> processStack = new Stack<iCalendarItem>();

                // ReadAllLines splits on CR, LF or CRLF and drops the terminators. The copy into a
                // List lets UnfoldingLines join and remove lines in place.
                List<string> lines = new List<string>(File.ReadAllLines(path));
                UnfoldingLines(lines);

                for (int i = 0; i < lines.Count; i++)
                {
                    // The BEGIN: and END: prefixes are matched case-sensitively, so a lower-case
                    // "begin:" line is treated as a property line. The component name after the
                    // prefix is compared to VCALENDAR ignoring case.
                    if (lines[i].StartsWith(iCalendarComponentTag.BeginTag))
                    {
                        // The component name is everything after the prefix, so "BEGIN:VTODO"
                        // gives "VTODO" and any trailing spaces stay part of the name.
                        string component = lines[i].Substring(iCalendarComponentTag.BeginTag.Length);
                        // Throws through BadiCalendarFile when nesting is wrong. The bool it
                        // returns is always true and is not used.
                        ValidationBeginTag(processStack, component); //validation...

                        // VCALENDAR is never pushed, so the stack holds only components nested
                        // inside it, and an empty stack means calendar-level properties. A
                        // repeated or nested BEGIN:VCALENDAR opens no new component.
                        if (
                            String.Compare(
                            component, iCalendarComponentTag.CalendarTag, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            iCalendarItem newItem = ParseBeginTag(component);
                            // Every component other than the calendar, known or not, is pushed so
                            // that its END line has something to pop.
                            processStack.Push(newItem);
                        }
                    }
                    else if (lines[i].StartsWith(iCalendarComponentTag.EndTag)) // is an end tag
                    {
                        string component = lines[i].Substring(iCalendarComponentTag.EndTag.Length);

                        // End of the calendar tag...
                        if (
                            String.Compare(
                            component, iCalendarComponentTag.CalendarTag, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // END:VCALENDAR pops nothing and checks nothing. Lines after it are
                            // still read, and components still open are never passed to AddItem.
                            continue;
                        }

                        // Added item...
                        if (processStack.Count == 0)
                            BadiCalendarFile();
                        iCalendarItem item = processStack.Pop();

                        // The name after END: is never compared with the popped item. Any END line
                        // other than END:VCALENDAR closes the innermost open component, so
                        // END:VTODO inside a VEVENT closes the VEVENT.
                        ValidationEndTag(item); //validation...

                        // An iCalendarTimeZoneItem is attached to the component below it instead
                        // of the calendar. If the stack is empty here, Peek throws
                        // InvalidOperationException, which the catch turns into the invalid-file
                        // ArgumentException. If the component below is not an iCalendarTimeZone,
                        // the item is added nowhere.
                        if (item is iCalendarTimeZoneItem) // iCalendarTimeZoneItem
                        {
                            iCalendarTimeZone timeZone = processStack.Peek() as iCalendarTimeZone;
                            if (timeZone != null)
                                timeZone.AddItem(item as iCalendarTimeZoneItem);
                        }
                        else if (item is iCalendarAlarm) // iCalendarAlarm
                        {
                        }
                        else
                        {
                            // Any other popped component is added when its END line is read, so
                            // the calendar receives components in closing order, not opening
                            // order.
                            calendar.AddItem(item);
                        }
                    }
                    else // parser...
                    {
                        iCalendarItem parentItem = null;
                        if (processStack.Count > 0)
                            parentItem = processStack.Peek();
                        // Lines inside an unknown component are skipped without parsing, so its
                        // properties cannot fail the read. BEGIN and END are tested first, so
                        // components nested inside it are still pushed and popped.
                        if (parentItem is iCalendarNonStandardItem)
                            continue;

                        string propertyName;
                        object value;
                        ParseLine(calendar, lines[i], out propertyName, out value);
                        // With no open component, the property belongs to the calendar itself. A
                        // parent that does not implement IPropertyAccessor fails the cast, and the
                        // catch reports that as an invalid file.
                        IPropertyAccessor accessor = (IPropertyAccessor)parentItem ?? calendar;
                        // A string property keeps its first non-empty value, because a later line
                        // replaces it only while the stored string is empty. A property that reads
                        // back as null or as a non-string object is always overwritten, so the
                        // last occurrence in the component wins. For example, SUMMARY lines "A"
                        // then "B" leave "A" if SUMMARY reads back as a string. A date list, such
                        // as EXDATE, is added to the dates of earlier lines.
                        string propertyValue = accessor[propertyName] as string;
                        if (propertyValue != null)
                        {
                            if (string.IsNullOrEmpty(propertyValue))
                            {
                                accessor[propertyName] = value;
                            }
                        }
                        else if (value is List<DateTime> && accessor[propertyName] is List<DateTime>)
                        {
                            ((List<DateTime>)accessor[propertyName]).AddRange((List<DateTime>)value);
                        }
                        else
                        {
                            accessor[propertyName] = value;
                        }
                    }
                }

                return calendar;
            }
            catch
            {
                // Every failure is rethrown as a new ArgumentException with the same localized
                // message. This covers the exception from BadiCalendarFile, I/O errors and parser
                // exceptions. The original exception is not kept as the inner exception.
                throw new ArgumentException(SR.GetString("Calendar.InvalidICalendarFile"));
            }
        }

        // Unfolding lines...
        private static void UnfoldingLines(List<string> lines)
        {
            // Runs before any parsing, so BEGIN, END and property lines are always seen as whole
            // logical lines.
            for (int i = 0; i < lines.Count; i++)
            {
                // Empty lines are removed in the same pass, so a continuation after a blank line
                // still joins the last non-empty line. A line of only whitespace is not empty: it
                // counts as a continuation and adds whatever follows its first character.
                if (String.IsNullOrEmpty(lines[i]))
                {
                    lines.RemoveAt(i);
                    // Stepping back keeps i on the line that moved into the removed slot, so no
                    // line is skipped.
                    i--;
                }
                else if ((lines[i].StartsWith(
                    iCalendarCharactorTag.Space) || lines[i].StartsWith(iCalendarCharactorTag.Tab)) && i > 0)
                {
                    // Only the first whitespace character is stripped, because it is the fold
                    // marker and not content. Space and Tab are both one character long, so
                    // Space.Length serves for either. For example, "SUMMARY:Team" followed by "
                    // meeting" (two spaces) becomes "SUMMARY:Team meeting".
                    lines[i - 1] += lines[i].Substring(iCalendarCharactorTag.Space.Length);
                    lines.RemoveAt(i);
                    // Same step back. A run of several continuation lines therefore joins the same
                    // preceding line, one at a time.
                    i--;
                }
            }
        }

        #region Validation

        // Validations BEGIN tag...
        private static bool ValidationBeginTag(Stack<iCalendarItem> processStack, string component)
        {
            // The nesting check compares upper-cased names, but ParseBeginTag matches exact case.
            // So "BEGIN:vevent" is checked as a top-level event yet built as an
            // iCalendarNonStandardItem, whose properties Read skips.
            component = component.ToUpper();
            if (component == iCalendarComponentTag.EventTag
                || component == iCalendarComponentTag.TodoTag
                || component == iCalendarComponentTag.JournalTag)
            {
                // Events, to-dos and journals must sit directly in the calendar. Because VCALENDAR
                // is never pushed, that means no component may be open.
                if (processStack.Count > 0)
                    BadiCalendarFile();
            }

            if (component == iCalendarComponentTag.StandardTag
                || component == iCalendarComponentTag.DaylightTag)
            {
                // STANDARD and DAYLIGHT must sit directly inside a time zone that is itself the
                // only open component.
                if (processStack.Count != 1)
                    BadiCalendarFile();
                else
                {
                    iCalendarItem item = processStack.Peek();
                    if (!(item is iCalendarTimeZone))
                        BadiCalendarFile();
                }
            }

            if (component == iCalendarComponentTag.AlarmTag)
            {
                // VALARM is allowed only directly inside a top-level event or to-do, which must be
                // the single open component.
                if (processStack.Count != 1)
                    BadiCalendarFile();
                else
                {
                    iCalendarItem item = processStack.Peek();
                    if (!(item is iCalendarEvent) && !(item is iCalendarTodo))
                        BadiCalendarFile();
                }
            }

            // Components not listed above, such as VTIMEZONE, VFREEBUSY and unknown names, get no
            // check and may open at any depth. Failures throw, so this method always returns true.
            return true;
        }

        // Validations END tag...
        private static bool ValidationEndTag(iCalendarItem item)
        {
            // Accepts every item; beyond the non-empty-stack test in Read, nothing about an END
            // line is checked.
            return true;
        }

        #endregion

        // Parses BEGIN tag...
        private static iCalendarItem ParseBeginTag(string component)
        {
            // Matching here is exact and case-sensitive, unlike the VCALENDAR test and
            // ValidationBeginTag, so a name in other case falls through to the non-standard item.
            switch (component)
            {
                case iCalendarComponentTag.EventTag:
                    return new iCalendarEvent();

                case iCalendarComponentTag.TodoTag:
                    return new iCalendarTodo();

                case iCalendarComponentTag.JournalTag:
                    return new iCalendarJournal();

                case iCalendarComponentTag.FreebusyTag:
                    return new iCalendarFreebusy();

                case iCalendarComponentTag.AlarmTag:
                    return new iCalendarAlarm();

                case iCalendarComponentTag.TimeZoneTag:
                    return new iCalendarTimeZone();

                case iCalendarComponentTag.StandardTag:
                    return new iCalendarTimeZoneStandard();

                case iCalendarComponentTag.DaylightTag:
                    return new iCalendarTimeZoneDaylight();
            }

            // Unknown names, such as X- extensions, become iCalendarNonStandardItem. Read skips
            // their property lines but still tracks their BEGIN and END.
            return new iCalendarNonStandardItem();
        }

        // Parse property...
        private static void ParseLine(iCalendarComponent calendar, string line, out string propertyName, out object value)
        {
            iCalendarParserBase parser = GetParser(calendar, line);
            // A line the chosen parser rejects makes the whole file invalid; single bad properties
            // are never skipped.
            if (parser.Parse(line) == false)
                BadiCalendarFile();

            propertyName = parser.PropertyName;
            value = parser.Value;
        }

        // Returns a parser by line...
        private static iCalendarParserBase GetParser(iCalendarComponent calendar, string line)
        {
            // Matching is by prefix and ignores case, so a name followed by parameters, such as
            // "DTSTART;TZID=...", is recognized. So is any longer name that begins with one of
            // these words.
            if (line.StartsWith(iCalendarPropertyTag.StartDate, StringComparison.OrdinalIgnoreCase)
                || line.StartsWith(iCalendarPropertyTag.EndDate, StringComparison.OrdinalIgnoreCase)
                || line.StartsWith(iCalendarPropertyTag.DateTimeStamp, StringComparison.OrdinalIgnoreCase)
                || line.StartsWith(iCalendarPropertyTag.CreatedTime, StringComparison.OrdinalIgnoreCase)
                || line.StartsWith(iCalendarPropertyTag.LastModifiedTime, StringComparison.OrdinalIgnoreCase))
            {
                // The date-time parser gets the calendar as built so far. Components are added
                // only at their END line, so anything it reads from the calendar covers only
                // components already closed above this line.
                return new iCalendarDateTimeParser(calendar);
            }
            else if (line.StartsWith(iCalendarPropertyTag.TimeZoneOffsetFrom, StringComparison.OrdinalIgnoreCase)
                     || line.StartsWith(iCalendarPropertyTag.TimeZoneOffsetTo, StringComparison.OrdinalIgnoreCase))
            {
                return new iCalendarUTCOffsetParser();
            }
            else if (line.StartsWith(iCalendarPropertyTag.Duration, StringComparison.OrdinalIgnoreCase))
            {
                return new iCalendarDurationParser();
            }
            else if (line.StartsWith(iCalendarPropertyTag.RecurrenceRule, StringComparison.OrdinalIgnoreCase))
            {
                return new iCalendarRRuleParser();
            }
            else if (line.StartsWith(iCalendarPropertyTag.ExceptionDateTimes, StringComparison.OrdinalIgnoreCase))
            {
                return new iCalendarDateTimeListParser(calendar);
            }

            // All other properties, including DUE, RDATE and TRIGGER, go through the base parser.
            return new iCalendarParserBase();
        }

        // Throws...
        private static void BadiCalendarFile()
        {
            // Always throws, and callers write "if (...) BadiCalendarFile();" relying on that to
            // stop. The message is the one the catch in Read uses, so callers see a single error
            // for every kind of malformed file.
            throw new ArgumentException(SR.GetString("Calendar.InvalidICalendarFile"));
        }
    }
    #endregion

    #region iCalendarComponentTag

    /// BEGIN:VCALENDAR
    /// VERSION:2.0
    /// PRODID:-//hacksw/handcal//NONSGML v1.0//EN
    /// CALSCALE:GREGORIAN
    /// 
    ///BEGIN:VTIMEZONE
    /// TZID:US-Eastern
    /// LAST-MODIFIED:19870101T000000Z
    /// BEGIN:STANDARD
    /// DTSTART:19671029T020000
    /// RRULE:FREQ=YEARLY;BYDAY=-1SU;BYMONTH=10
    /// TZOFFSETFROM:-0400
    /// TZOFFSETTO:-0500
    /// TZNAME:EST
    /// END:STANDARD
    /// BEGIN:DAYLIGHT
    /// DTSTART:19870405T020000
    /// RRULE:FREQ=YEARLY;BYDAY=1SU;BYMONTH=4
    /// TZOFFSETFROM:-0500
    /// TZOFFSETTO:-0400
    /// TZNAME:EDT
    /// END:DAYLIGHT
    /// END:VTIMEZONE
    /// 
    /// BEGIN:VEVENT
    /// DTSTAMP:19960704T120000Z
    /// UID:uid1@example.com
    /// ORGANIZER:mailto:organizer@example.com
    /// DTSTART:19960918T143000Z
    /// DTEND:19960920T220000Z
    /// STATUS:CONFIRMED
    /// CATEGORIES:CONFERENCE
    /// SUMMARY:Networld+Interop Conference
    /// DESCRIPTION:Networld+Interop Conference
    ///  and Exhibit\nAtlanta World Congress Center\n
    ///  Atlanta\, Georgia
    /// END:VEVENT
    /// END:VCALENDAR

    internal class iCalendarComponentTag
    {
        // Begin tag
        public const string BeginTag = "BEGIN:";

        // End tag
        public const string EndTag = "END:";

        // Calendar tag
        public const string CalendarTag = "VCALENDAR";

        // Event tag
        public const string EventTag = "VEVENT";

        // Todo tag
        public const string TodoTag = "VTODO";

        // Journal tag
        public const string JournalTag = "VJOURNAL";

        // Freebusy tag
        public const string FreebusyTag = "VFREEBUSY";

        // TimeZone tag
        public const string TimeZoneTag = "VTIMEZONE";

        // Alarm tag
        public const string AlarmTag = "VALARM";

        // TimeZoneStandard tag
        public const string StandardTag = "STANDARD";

        // TimeZoneDaylight tag
        public const string DaylightTag = "DAYLIGHT";
    }

    #endregion

    #region iCalendarPropertyTag

    // iCalendar Property Tag
    internal class iCalendarPropertyTag
    {
        /* Calendar Component(use) */

        /// Property Name: CALSCALE
        /// Property parameters: None.
        /// Value Type: TEXT
        /// Purpose: This property defines the calendar scale used for
        /// the calendar information specified in the
        /// iCalendar object.
        /// Description: This memo is based on the Gregorian calendar scale.
        /// The Gregorian calendar scale is assumed if
        /// this property is not specified in the
        /// iCalendar object.  It is expected that other
        /// calendar scales will be defined in other
        /// specifications or by future versions of this
        /// memo.
        /// Format Definition: This property is defined by the following
        /// notation:

        //calscale       = "CALSCALE" calparam ":" calvalue CRLF
        //
        //calparam       = *(";" other-param)
        //
        //calvalue       = "GREGORIAN" / iana-token

        ///  Example: The following is an example of this property:
        /// 
        ///CALSCALE:GREGORIAN ;

        // Scale
        public const string Scale = "SCALE";

        /// Property Name: METHOD
        /// Property parameters: None.
        /// Value Type: TEXT
        /// Purpose: This property defines the iCalendar object method
        /// associated with the calendar object.
        /// Description: When used in a MIME message entity, the value of
        /// this property MUST be the same as the
        /// Content-Type "method" parameter value.  If
        /// either is missing, the other MUST be added,
        /// and if both are present, they MUST be the same
        /// (observing the case-insensitivity of iCalendar
        /// and MIME parameters).
        /// Format Definition: This property is defined by the following
        /// notation:

        //method         = "METHOD" metparam ":" metvalue CRLF
        //
        //metparam       = *(";" other-param)
        //
        //metvalue       = iana-token

        /// Example: The following is an example of this property:
        /// 
        /// METHOD:REQUEST

        // Method
        public const string Method = "METHOD";

        /// Property Name: PRODID
        /// Property parameters: iCalendar object property parameters.
        /// Value Type: TEXT
        /// Property Value(s): REQUIRED; MUST NOT occur more than
        /// once.
        /// Conformance: The property MUST be specified in an
        /// iCalendar object.
        /// Purpose: This property specifies the identifier for the
        /// product that created the iCalendar object.
        /// Description: The vendor of the implementation SHOULD assure
        /// that this is a globally unique identifier; using
        /// some technique such as an FPI value, as defined
        /// in [ISO 9070].  This property is defined by the
        /// following notation:

        //prodid     = "PRODID" pidparam ":" pidvalue CRLF
        //
        //pidparam   = *(";" other-param)
        //
        //pidvalue   = text

        /// Example: The following is an example of this property:
        /// 
        /// PRODID:-//RDU Software//NONSGML HandCal//EN

        // Product Identifier
        public const string ProductIdentifier = "PRODID";

        /// Property Name: VERSION
        /// Property parameters: Non-standard iCalendar object property parameters can be
        /// specified on this property.
        /// Value Type: TEXT
        /// Property Value(s): REQUIRED; MUST NOT occur more than once.
        /// Purpose: This property specifies the identifier corresponding
        /// to the highest version number or the minimum and
        /// maximum range of the iCalendar specification that is
        /// required in order to interpret the iCalendar
        /// object.
        /// Description: A value of MINVERSION:MAXVERSION indicates that
        /// the iCalendar object is guaranteed to be
        /// backward compatible with version MINVERSION
        /// (when MINVERSION is specified) but that a
        /// physical deployment may have chosen to
        /// materialize the instance in terms of MAXVERSION
        /// (features only present up to and including
        /// MINVERSION are not used).  A product
        /// implementing MINVERSION can fully ingest the
        /// object.  Non-ingestible components may be
        /// dropped or transformed.  As a result data loss
        /// may occur in ingesting content specifying a
        /// range.  Therefore in specifying a range care
        /// must be taken in stating a MINVERSION value that
        /// accurately reflects the minimum version
        /// supported for proper interpretation.  Failure to
        /// interpret as specified the results are
        /// undefined.  This memo corresponds to a MINVERSION value of "2.0".
        /// Format Definition: This property is defined by the following
        /// notation:

        //version    = "VERSION" verparam ":" vervalue CRLF
        //
        //verparam   = *(";" other-param)
        //
        //vervalue   = "2.0"         ;This memo
        //           / maxver
        //           / (minver ";" maxver)
        //
        //minver     = <A IANA registered iCalendar version
        //             identifier>
        //maxver     = <A IANA registered iCalendar version
        //             identifier>

        ///  Example: The following is an example of this property:
        /// 
        ///     VERSION:2.0

        // Version
        public const string Version = "VERSION";

        /* Descriptive and general component properties */

        // Comment
        public const string Comment = "COMMENT";

        // Duration
        public const string Duration = "DURATION";

        // Start date
        public const string StartDate = "DTSTART";

        // Attachment
        public const string Attachment = "ATTACH";

        // Description
        public const string Description = "DESCRIPTION";

        // Summary
        public const string Summary = "SUMMARY";

        // Categories
        public const string Categories = "CATEGORIES";

        // Classification
        public const string Classification = "CLASS";

        // Status
        public const string Status = "STATUS";

        // Created time
        public const string CreatedTime = "CREATED";

        // Last modified time
        public const string LastModifiedTime = "LAST-MODIFIED";

        // Sequence number
        public const string SequenceNumber = "SEQUENCE";

        // Date/time stamp
        public const string DateTimeStamp = "DTSTAMP";

        // Related to
        public const string RelatedTo = "RELATED-TO";

        // Attendee
        public const string Attendee = "ATTENDEE";

        // Contact
        public const string Contact = "CONTACT";

        // Organizer
        public const string Organizer = "ORGANIZER";

        // Recurrence ID
        public const string RecurrenceID = "RECURRENCE-ID";

        // Url
        public const string Url = "URL";

        // Unique identifier
        public const string UId = "UID";

        // Geographic position
        public const string GeographicPosition = "GEO";

        // Location
        public const string Location = "LOCATION";

        // Priority
        public const string Priority = "PRIORITY";

        // Resources
        public const string Resources = "RESOURCES";

        // End date
        public const string EndDate = "DTEND";

        // Time transparency
        public const string TimeTransparency = "TRANSP";

        // Percent complete
        public const string PercentComplete = "PERCENT-COMPLETE";

        // Complete
        public const string Complete = "COMPLETE";

        // Due date/time
        public const string DueDateTime = "DUE";

        /* Calendar Component Property)  */

        // Free or Busy Time Component Properties

        // Go to iCalendarFreebusy

        /// Property Name: FREEBUSY
        /// Property Parameters: IANA, non-standard, free/busy time type and time 
        ///                      zone identifier property parameters can be specified on this property.
        /// Value Type: PERIOD
        /// Property Value: One or more free or busy time periods separated by COMMA character (ASCII decimal 
        ///                 44).

        /// Conformance: This property can be specified in an iCalendar object containing
        /// a single "VCALENDAR" component that contains a single "VFREEBUSY"
        /// component.
        /// 
        /// Description: When used to convey actual free or busy time, the date and time
        /// values of this property MUST be a UTC value.  There are no
        /// partial hour timezone offsets.  For example, the offset -03:30
        /// is not allowed.  Any explicitly specified time zone identifier
        /// is ignored and has no meaning.
        ///
        /// If the property specifies a date for a recurring event, to-do,
        /// journal entry or free or busy time, then the offset MUST be
        /// expressed for the same date and time as the DTSTART property
        /// time value, not the first occurrence.
        ///
        /// If the property specifies a time for a recurring event, to-do,
        /// journal entry or free or busy time, then the offset MUST be
        /// expressed for the same date and time as the DTSTART property
        /// time value. For example, the offset -04:00 is expressed on the
        /// bold part:
        ///
        ///                                            -04:00    -04:00
        ///                                              |         |
        ///     DTSTART;TZID=America/New_York:19970902T090000 RRULE:...
        ///
        /// Because partial day free or busy time must be represented in UTC
        /// time, if the given offset is not that of UTC, then the time
        /// will be expressed for different absolute dates and times than
        /// the start time or recurrence times indicated by DTSTART
        ///
        /// The form of the property is defined by the following notation:
        ///
        /// fbtime     = "FREEBUSY" fbparam ":" fbvalue CRLF
        /// fbparam    = *(
        ///
        ///            ; the following are optional,
        ///            ; but MUST NOT occur more than once
        ///
        ///            (";" "FBTYPE" "=" ("FREE" / "BUSY"
        ///                             / "B-UNAVAILABLE" / "B-TENTATIVE"
        ///                             / other-param-value)) /
        ///            (";" "TZID" "=" paramtext)  /
        ///
        ///            ; the following is optional,
        ///            ; and MAY occur more than once
        ///              other-param
        ///               )
        /// fbvalue    = period *("," period)

        // Freebusy Time
        public const string FreeBusyTime = "FREEBUSY";

        // Go to iCalendarFreebusy...

        // Time Zone Component Properties

        /// Property Name: TZOFFSetFROM
        /// Property parameters: IANA and non-standard property parameters can be
        /// specified on this property.
        /// Value Type: UTC-OFFSET
        /// Property Value(s): REQUIRED; MUST NOT occur more than
        /// once.
        /// Conformance: This property MUST be specified in a "VTIMEZONE"
        /// calendar component.
        /// Purpose: This property specifies the offset value that is in
        /// use prior to this time zone observance.
        /// Description: If an "RRULE" is applicable to the calendar
        /// component, then this value is only applicable as
        /// a starting point.  The specified "TZOFFSETFROM"
        /// value SHOULD be the same as the last
        /// "TZOFFSetTO" value in the last applicable
        /// observance.  The tools that machine process
        /// iCalendar data MUST handle "TZOFFSetFROM"
        /// properties that do not match the "TZOFFSetTO"
        /// of the previous component, by using the
        /// "TZOFFSetTO" of the previous component as the
        /// "TZOFFSetFROM" of current component, to provide
        /// graceful error recovery.  Ignoring such errors
        /// can lead to miscalculation of offsets.

        //The property is defined by the following notation:
        //
        //tzoffsetfrom = "TZOFFSetFROM" frmparam ":" utc-offset 
        //               CRLF
        //frmparam     = *(";" other-param)

        // TZOFFSET From
        public const string TimeZoneOffsetFrom = "TZOFFSETFROM";

        /// Property Name: TZOFFSetTO
        /// Property parameters: IANA and non-standard property parameters can be
        /// specified on this property.
        /// Value Type: UTC-OFFSET
        /// Property Value(s): REQUIRED; MUST NOT occur more than
        /// once.
        /// Conformance: This property MUST be specified in a "VTIMEZONE"
        /// calendar component.
        /// Purpose: This property specifies the offset value that is in
        /// use in this time zone observance.
        /// Description: The iCalendar object might not convey all
        /// historical changes in time zone.  It will convey
        /// enough changes so that the time zone offset
        /// values for the range implied in the iCalendar
        /// object is accurate.  For example, in the US time
        /// zone, changes in day light saving time occurs at
        /// 2AM.  There are two days in a year when this
        /// occurs.  If an iCalendar object is generated for
        /// year 1912, the "TZOFFSetTO" property for the
        /// appropriate "STANDARD" or "DAYLIGHT" calendar
        /// component defines 2 AM as the time that the
        /// change occurs.  The change day is defined by the
        /// "RRULE" property.  Intermediate changes since
        /// the forming of the time zone might be lost.

        //The property is defined by the following notation:
        //
        //tzoffsetto     = "TZOFFSetTO" toparam ":" utc-offset CRLF
        //toparam        = *(";" other-param)

        // TZOFFSET To
        public const string TimeZoneOffsetTo = "TZOFFSETTO";

        /// Property Name: TZID
        /// Parameters: IANA and non-standard property parameters
        /// can be specified on this property.
        /// Value Type: TEXT
        /// Property Value(s): REQUIRED; MUST NOT occur more than
        /// once.
        /// Conformance: This property MUST be specified in a "VTIMEZONE"
        /// calendar component.
        /// Purpose: This property specifies the text value that uniquely
        /// identifies the "VTIMEZONE" calendar component
        /// in the scope of an iCalendar object.
        /// Description: A property value is considered unique if no other
        /// value for the the same property is the same but
        /// differs in case.  For example, "abcd" is unique
        /// even if "ABCD" is present.
        ///
        /// If the iCalendar object is using MIME's canonical
        /// sequence for line delimiting, then Linefeed
        /// characters contained in the value MUST be
        /// escaped.  This memo expresses content in a
        /// canonical form of UTF-8 because of capabilities
        /// specified in [RFC-2425].  In UTF-8, Linefeed is
        /// a ASCII character, however other character sets
        /// could conceivable encode some other way.  Such
        /// encodings MUST express the "\n" or "\N" syntax
        /// (two ASCII characters, backslash followed by N,
        /// escaped).
        ///
        /// For a string containing a COMMA character, when
        /// used as a parameter value, it must be escaped.

        /// Timezone Identifier
        public const string TimeZoneIdentifier = "TZID";

        /// Property Name: TZNAME
        /// Property parameters: IANA, non-standard, and language property
        /// parameters can be specified on this property.
        /// Value Type: TEXT
        /// Conformance: This property can be specified within "STANDARD"
        /// and "DAYLIGHT" sub-components.
        /// Purpose: This property specifies the customary designation
        /// for a time zone description.
        /// Description: This could be used for displaying dates that fall
        /// within the observance represented by standard
        /// or daylight.
        /// Format Definition: The property is defined by the following
        /// notation:

        //tzname      = "TZNAME" tzpropparam ":" text CRLF
        //
        //tzpropparam = *(
        //            ;
        //            ; The following is OPTIONAL,
        //            ; but MUST NOT occur more than once.
        //            ;
        //            (";" languageparam) /
        //            ;
        //            ; The following is OPTIONAL, and MAY occur more
        //            ; than once.
        //            ;
        //            (";" other-param)
        //            ;
        //            )

        /// Time Zone Name
        public const string TimeZoneName = "TZNAME";

        /// Property Name: TZURL
        /// Property Parameters: IANA and non-standard property parameters can be
        /// specified on this property.
        /// Value Type: URI
        /// Property Value: MUST be a single URI.
        /// Conformance: The property can be specified in a "VTIMEZONE" calendar component.
        /// Description: This property provides a means for a "VTIMEZONE" component to 
        ///              point to a network location that can be used to retrieve an up-to-date 
        ///              version of itself.  This provides a hook to handle changes government
        ///              bodies impose upon time zone definitions.  Retrieval of this resource is
        ///              beyond the scope of document.
        /// Format Definition: The form of the property is
        /// tzurlparam = *(";" other-param)
        /// tzurl      = "TZURL" tzurlparam ":" uri CRLF
        /// 
        /// Timezone Local URL
        public const string TimeZoneUrl = "TZURL";

        // Property Name: ACTION
        // Property parameters: Non-standard iCalendar object property parameters can be
        //                      specified on this property.
        // Value Type: TEXT
        // Property Value(s): REQUIRED; MUST NOT occur more than once.
        // Conformance: The property MUST be specified in a "VALARM" calendar component.
        // Purpose: This property defines the action to be invoked when an alarm
        //          is triggered.

        //action     = "ACTION" actionparam ":" actionvalue CRLF
        //actionparam        = *(";" other-param)
        //actionvalue        = "AUDIO" / "DISPLAY" / "EMAIL" /
        //                     /* Alarm types starting with "X-" are non-
        //                      * standard and hence should not be used
        //                      */
        //                     other-actionvalue

        /// Example: 
        // ACTION:AUDIO
        // ACTION:X-FLASH-SCREEN

        // Action
        public const string Action = "ACTION";

        // Property Name: REPEAT
        // Property parameters: Non-standard iCalendar object property parameters can be
        //                      specified on this property.
        // Value Type: INTEGER (1, Any positive integer)
        // Property Value(s): MAY be specified on a Property only when a “TRIGGER” property
        //                    is specified on the same "VALARM" calendar component; MUST 
        //                    NOT occur more than once.
        // Conformance: The property can be specified in a "VALARM" calendar component.
        // Purpose: This property defines the number of times the alarm should be 
        //          repeated, after the initial trigger.
        // Description: If the alarm triggers more than once, then this property
        //              MUST be specified along with a "DURATION" property.
        //Format Definition: The form of the property is
        //repeatparam          = *(";" other-param)
        //repeat               = "REPEAT" repeatparam ":" 1*DIGIT CRLF

        //Example:
        // REPEAT:4
        // Repeat 4 times

        // Repeat Count
        public const string RepeatCount = "REPEAT";

        // Property Name: TRIGGER
        // Property parameters: IANA and non-standard property parameters can be
        //                      specified on this property.
        // Value Type: DURATION or DATE-TIME
        // Property Value(s): REQUIRED; MUST NOT occur more than once.
        // Conformance: This property MUST be specified in a "VALARM" calendar component.
        // Purpose: This property defines when an alarm will trigger.
        // Description: If the property data type is DATE-TIME, then it MUST be specified
        //              in UTC time.
        // Format Definition: This property is defined by the following notation:
        //
        //trigger      = "TRIGGER" trigrel / (trigabs ";" trigrel) CRLF
        //
        //trigrel      = trigparam ":" dur-value
        //
        //trigabs      = trigparam ";" "VALUE" "=" "DATE-TIME" ":"
        //	              date-time
        //
        //trigparam    = *(";" other-param)

        /// Example: The following are examples of this property:
        /// TRIGGER:PT5M
        /// 5 minutes...
        
        // Trigger
        public const string Trigger = "TRIGGER";

        // Property Name: EXDATE
        // Property parameters: IANA, non-standard, and date-time
        //                      timezone property parameters can be specified on this property.
        // Value Type: One or more comma delimited DATE-TIME values.
        // Property Value(s): One or more comma delimited DATE-TIME values.
        // Purpose: This property defines the list of DATE-TIME exceptions for
        //          recurring events, to-dos, journal entries.
        // Description: If the value of an occurrence identifier corresponds to
        //              a time that winds up being excluded because of an EXDATE
        //              property, then the corresponding occurrence is not counted
        //              toward the computation of the recurrance-id value for
        //              occurrences that are not excluded.
        //
        //              Malformed source data (due to neither the DATE or DATE-TIME
        //              being specified) SHOULD be interpreted as DATE values
        //              (defaulted times are not guessed).
        // Format Definition: This property is defined by the following notation:
        //
        //exdate       = "EXDATE" exdtparam ";" exdtval CRLF
        //
        //exdtparam    = *(
        //
        //             ; the following are optional,
        //             ; but MUST NOT occur more than once
        //
        //             (";" tzidparam) /
        //             (";" valuetypeparam) /
        //
        //             ; the following is optional,
        //             ; and MAY occur more than once
        //
        //             other-param
        //
        //             )
        //
        //exdtval      = date-time / date /  *("," date-time) / 1*("," date)
        // Example: 1.) EXDATE;VALUE=DATE:19970101,19970120,19970217,19970421
        //             19970526,19970704,19970901,19971014,19971128,19971129,19971225 
        //          2.) EXDATE;VALUE=DATE:19970105T083000

        // Exception Dates Defined...
        public const string ExceptionDateTimes = "EXDATE";

        // Exception Rule
        public const string ExceptionRule = "EXRULE";

        // Property Name: RDATE
        // Property parameters: IANA, non-standard, value data type, and time zone
        //                      identifier property parameters can be specified on this property.
        // Value Type: DATE-TIME values.
        // Property Value(s): MUST be comma delimited.
        // Purpose: This property defines the list of DATE-TIME values for
        //          recurring events, to-dos, journal entries, or time zone.
        // Description: When used to specify a list of DATE-TIME values to be
        //              excluded from a recurrence set, only the DATE-TIME values
        //              are matched exactly - no other recurrence properties
        //              such as duration are applied.
        // Format Definition: This property is defined by the following notation:
        //
        //rdate        = "RDATE" rdtparam ":" rdtval *("," rdtval) CRLF
        //
        //rdtparam     = *(
        //
        //             ; the following are optional,
        //             ; but MUST NOT occur more than once
        //
        //             (";" tzidparam) /
        //             (";" valuetypeparam) /
        //
        //             ; the following is optional,
        //             ; and MAY occur more than once
        //
        //             (";" other-param)
        //
        //             )
        //
        //             ; Default is DATE-TIME
        //
        //rdtval       = date-time / date / period

        /// Recurrence Date/Time
        public const string RecurrenceDateTimes = "RDATE";

        /// Property Name: RRULE
        /// Property parameters: IANA and non-standard property parameters can be
        /// specified on this property.
        /// Value Type: RECUR
        /// Purpose: This property defines a rule or repeating pattern
        /// for recurring events, to-dos, journal entries.
        /// Description: If the value contains "FREQ" rule part, it only
        /// specifies the FIRST recurrance.  This implies
        /// for such values the "DTSTART" property value
        /// MUST be synchronized with the "FREQ" rule part.
        ///
        /// If an "RRULE" will generate an instance that
        /// would fall on the same date and time as the
        /// "DTSTART" property of component, and if this
        /// first instance is to be counted, the "RRULE" is
        /// the equivalent to one without an "RRULE".
        /// If the value of the UNTIL rule part is specified
        /// as a date with UTC time, then the DTSTART time
        /// MUST be specified in UTC.  If a "text" value
        /// contains a Linefeed be escaped.  This memo
        /// expresses content in a canonical form of UTF-8
        /// because of capabilities specified in [RFC-2425].
        /// In UTF-8, Linefeed is a ASCII character, however
        /// other character sets could conceivable encode
        /// some other way.  Such encodings MUST express the
        /// \n or \N syntax (two ASCII characters, backslash
        /// followed by N, escaped).
        /// Format Definition: This property is defined by the following notation:

        //recur      = "RRULE" recurparam ":" recurvalue CRLF
        //
        //recurparam = *(";" other-param)

        /// Recurrence Rule
        public const string RecurrenceRule = "RRULE";

        // Language
        public const string Language = "LANGUAGE";
    }

    #endregion

    /// <summary>
    /// Tab and Space must each stay one character long, because UnfoldingLines strips Space.Length
    /// characters from a continuation line whichever of the two starts it.
    /// </summary>
    internal class iCalendarCharactorTag
    {
        // Tab character
        public const string Tab = "\t";

        // Space character
        public const string Space = " ";

        // Colon character
        public const string Colon = ":";

        // Semicolon character
        public const string Semicolon = ";";

        // Solidus character
        public const string Solidus = "/"; // the virgule

        // Comma character
        public const string Comma = ",";

        // Quote character
        public const string Quote = "\"";

        // Eqaul character
        public const string Equal = "=";
    }

    #region iCalendarRRuleTag

    // iCalendar RRULE Tag...

    //recur      = "FREQ"=freq *(

    ///   ; either UNTIL or COUNT may appear in a 'recur',
    ///   ; but UNTIL and COUNT MUST NOT occur in the same 'recur'

    ///   ( ";" "UNTIL" "=" enddate ) /
    ///   ( ";" "COUNT" "=" 1*DIGIT ) /

    ///   ; the rest of these keywords are optional,
    ///   ; but MUST NOT occur more than once.

    ///   ( ";" "INTERVAL" "=" 1*DIGIT )          /
    ///   ( ";" "BYSECOND" "=" byseclist )        /
    ///   ( ";" "BYMINUTE" "=" byminlist )        /
    ///   ( ";" "BYHOUR" "=" byhrlist )           /
    ///   ( ";" "BYDAY" "=" bywdaylist )          /
    ///   ( ";" "BYMONTHDAY" "=" bymodaylist )    /
    ///   ( ";" "BYYEARDAY" "=" byyrdaylist )     /
    ///   ( ";" "BYWEEKNO" "=" bywknolist )       /
    ///   ( ";" "BYMONTH" "=" bymolist )          /
    ///   ( ";" "BYSETPOS" "=" bysplist )         /
    ///   ( ";" "WKST" "=" weekday )
    ///   )

    //freq       = "SECONDLY" / "MINUTELY" / "HOURLY" / "DAILY"
    //           / "WEEKLY" / "MONTHLY" / "YEARLY"

    internal class iCalendarRRuleTag
    {
        // Frequence
        public const string Frequency = "FREQ";

        // Until
        public const string Until = "UNTIL";

        // Count
        public const string Count = "COUNT";

        // Interval
        public const string Interval = "INTERVAL";

        // BySecond
        public const string BySecond = "BYSECOND";

        // ByMinute
        public const string ByMinute = "BYMINUTE";

        // ByHour
        public const string ByHour = "BYHOUR";

        // ByDay
        public const string ByDay = "BYDAY";

        // ByMonthDay
        public const string ByMonthDay = "BYMONTHDAY";

        // ByYearDay
        public const string ByYearDay = "BYYEARDAY";

        // ByWeekNum
        public const string ByWeekNum = "BYWEEKNO";

        // ByMonth
        public const string ByMonth = "BYMONTH";

        // BySetPosition
        public const string BySetPosition = "BYSETPOS";

        // WeekDay
        public const string WeekDay = "WKST";
    }

    #endregion
}
