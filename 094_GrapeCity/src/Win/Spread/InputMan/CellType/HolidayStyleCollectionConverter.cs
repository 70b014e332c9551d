/*
 * Turns a HolidayStyleCollection into an InstanceDescriptor, so that design-time serialization can
 * rebuild it through a constructor call, and also to and from an XML string. ToXml writes a
 * HolidaySetting root with one Holidays element per key. Each element carries optional SubStyle
 * attributes, an optional HolidayPolicy block of seven weekday elements, and one child per holiday
 * entry. FromXml walks that same layout with a forward-only reader. The two XML methods must stay
 * in step: the element and attribute names, the Sunday-to-Saturday order and the text form of each
 * value are what the other side expects.
 */
using System;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.ComponentModel;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Text;
using System.Reflection;
using System.Globalization;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class HolidayStyleCollectionConverter : TypeConverter
    {
        /// <summary>
        /// Reports support for InstanceDescriptor so that design-time serialization can ask
        /// ConvertTo for constructor-based code. Every other destination type is decided by the
        /// base TypeConverter.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Builds a constructor call that recreates the collection. A non-empty collection needs
        /// the (string[], HolidayStyle[]) constructor; an empty one needs the parameterless
        /// constructor. If the needed constructor is not found, or the value or destination type
        /// does not match, the call falls through to the base conversion.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
            if (destinationType == typeof(InstanceDescriptor) && value is HolidayStyleCollection)
            {
                HolidayStyleCollection styles = (HolidayStyleCollection)value;
                Type t = typeof(HolidayStyleCollection);

                MemberInfo member;
                // With no styles there is nothing to pass, so the else branch uses the
                // parameterless constructor instead of two empty arrays.
                if (styles.Count > 0)
                {
                    member = t.GetConstructor(new Type[] { typeof(string[]), typeof(HolidayStyle[]) });
                    if (member != null)
                    {
                        // The two arrays are positional pairs: keys[i] is meant to go with
                        // values[i] in the constructor. For example, a collection with keys "A"
                        // and "B" yields {"A","B"} and {styleA, styleB}. Both arrays are filled
                        // from index 0 for this reason.
                        int count = styles.Count;
                        string[] keys = new string[count];
                        HolidayStyle[] values = new HolidayStyle[count];
                        // get the keys for the styles
                        styles.Keys.CopyTo(keys, 0);
                        // get the values for the styles
                        styles.CopyTo(values);
                        // The arrays become the constructor arguments in the same order as the
                        // parameter types passed to GetConstructor.
                        return new InstanceDescriptor(member, new object[] { keys, values });
                    }
                }
                else
                {
                    member = t.GetConstructor(new Type[] { });
                    if (member != null)
                    {
                        return new InstanceDescriptor(member, new object[] { });
                    }
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Serializes the collection to an indented XML string. For each index i it pairs Keys[i]
        /// with the style at [i]. The StringBuilder collects the text through the StringWriter, and
        /// it is read only after the writer is closed.
        /// </summary>
        public static string ToXml(HolidayStyleCollection holidayStyles)
        {
            StringBuilder output = new StringBuilder();
            XmlTextWriter writer = new XmlTextWriter(new StringWriter(output));
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            // The root element holds every style. With an empty collection it is written with no
            // children, and FromXml then finds no Holidays element inside it.
            writer.WriteStartElement("HolidaySetting");
            for (int i = 0; i < holidayStyles.Count; i++)
            {
                writer.WriteStartElement("Holidays");
                writer.WriteAttributeString("Key", holidayStyles.Keys[i]);
                // Key and Name are always the first two attributes. FromXml counts attributes, and
                // a count of exactly two tells it that no SubStyle was written.
                writer.WriteAttributeString("Name", holidayStyles[i].Name);
                // The four SubStyle attributes are written together or not at all, because FromXml
                // reads all four once the count is above two.
                if (holidayStyles[i].SubStyle != null)
                {
                    // Colors go through ColorConverter, and FromXml converts them back with
                    // ColorConverter. Bold and UnderLine use bool.ToString, which Boolean.Parse
                    // reads back.
                    writer.WriteAttributeString("ForeColor", new ColorConverter().ConvertToString(holidayStyles[i].SubStyle.ForeColor));
                    writer.WriteAttributeString("BackColor", new ColorConverter().ConvertToString(holidayStyles[i].SubStyle.BackColor));
                    writer.WriteAttributeString("Bold", holidayStyles[i].SubStyle.Bold.ToString());
                    writer.WriteAttributeString("UnderLine", holidayStyles[i].SubStyle.UnderLine.ToString());
                }
                // With no Holidays the element is closed with attributes only. FromXml detects
                // this as an empty element and sets Holidays to null.
                if (holidayStyles[i].Holidays == null)
                {
                    writer.WriteEndElement();
                    continue;
                }
                // HolidayPolicy is written whenever Holidays exists. It stays empty when Weekdays
                // is null, and FromXml takes an empty HolidayPolicy to mean null Weekdays.
                writer.WriteStartElement("HolidayPolicy");
                if (holidayStyles[i].Holidays.Weekdays != null)
                {
                    // The seven day elements must stay in Sunday-to-Saturday order, because
                    // FromXml checks each name in that order and throws FormatException on a
                    // mismatch. Each WeekFlags and Override value is written as its enum name
                    // through ToString, which Enum.Parse reads back. Combined flags come out as
                    // comma-separated names.
                    writer.WriteStartElement("Sunday");
                    writer.WriteAttributeString("WeekFlags", holidayStyles[i].Holidays.Weekdays.Sunday.WeekFlags.ToString());
                    writer.WriteAttributeString("Override", holidayStyles[i].Holidays.Weekdays.Sunday.Override.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("Monday");
                    writer.WriteAttributeString("WeekFlags", holidayStyles[i].Holidays.Weekdays.Monday.WeekFlags.ToString());
                    writer.WriteAttributeString("Override", holidayStyles[i].Holidays.Weekdays.Monday.Override.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("Tuesday");
                    writer.WriteAttributeString("WeekFlags", holidayStyles[i].Holidays.Weekdays.Tuesday.WeekFlags.ToString());
                    writer.WriteAttributeString("Override", holidayStyles[i].Holidays.Weekdays.Tuesday.Override.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("Wednesday");
                    writer.WriteAttributeString("WeekFlags", holidayStyles[i].Holidays.Weekdays.Wednesday.WeekFlags.ToString());
                    writer.WriteAttributeString("Override", holidayStyles[i].Holidays.Weekdays.Wednesday.Override.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("Thursday");
                    writer.WriteAttributeString("WeekFlags", holidayStyles[i].Holidays.Weekdays.Thursday.WeekFlags.ToString());
                    writer.WriteAttributeString("Override", holidayStyles[i].Holidays.Weekdays.Thursday.Override.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("Friday");
                    writer.WriteAttributeString("WeekFlags", holidayStyles[i].Holidays.Weekdays.Friday.WeekFlags.ToString());
                    writer.WriteAttributeString("Override", holidayStyles[i].Holidays.Weekdays.Friday.Override.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("Saturday");
                    writer.WriteAttributeString("WeekFlags", holidayStyles[i].Holidays.Weekdays.Saturday.WeekFlags.ToString());
                    writer.WriteAttributeString("Override", holidayStyles[i].Holidays.Weekdays.Saturday.Override.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                // Each entry is written according to the first type test it passes, and the loop
                // then continues to the next entry. An entry that matches none of the six types is
                // skipped and leaves no element.
                for (int j = 0; j < holidayStyles[i].Holidays.Count; j++)
                {
                    if (holidayStyles[i].Holidays[j] is Holiday)
                    {
                        writer.WriteStartElement("Holiday");
                        writer.WriteAttributeString("Name", holidayStyles[i].Holidays[j].Name);
                        writer.WriteStartAttribute("StartDate");
                        // Only the month and day matter for a Holiday. HandyYear is used just to
                        // form a DateTime that WriteValue can emit, and FromXml keeps only the
                        // Month and Day of the value it reads back. For example, StartMonth 5 and
                        // StartDay 3 come back as 5 and 3 whatever year was written.
                        writer.WriteValue(new DateTime(((Holiday)holidayStyles[i].Holidays[j]).HandyYear, ((Holiday)holidayStyles[i].Holidays[j]).StartMonth, ((Holiday)holidayStyles[i].Holidays[j]).StartDay));
                        writer.WriteEndAttribute();
                        writer.WriteStartAttribute("EndDate");
                        writer.WriteValue(new DateTime(((Holiday)holidayStyles[i].Holidays[j]).HandyYear, ((Holiday)holidayStyles[i].Holidays[j]).EndMonth, ((Holiday)holidayStyles[i].Holidays[j]).EndDay));
                        writer.WriteEndAttribute();
                        writer.WriteEndElement();
                        continue;
                    }
                    if (holidayStyles[i].Holidays[j] is ForceHoliday)
                    {
                        writer.WriteStartElement("ForceHoliday");
                        writer.WriteAttributeString("Name", holidayStyles[i].Holidays[j].Name);
                        writer.WriteStartAttribute("StartDate");
                        // ForceHoliday and ForceWorkday keep full DateTime values. WriteValue
                        // emits them in XML date-time form, which ReadContentAsDateTime in FromXml
                        // parses.
                        writer.WriteValue(((ForceHoliday)holidayStyles[i].Holidays[j]).Start);
                        writer.WriteEndAttribute();
                        writer.WriteStartAttribute("EndDate");
                        writer.WriteValue(((ForceHoliday)holidayStyles[i].Holidays[j]).End);
                        writer.WriteEndAttribute();
                        writer.WriteEndElement();
                        continue;
                    }
                    if (holidayStyles[i].Holidays[j] is ForceWorkday)
                    {
                        writer.WriteStartElement("ForceWorkday");
                        writer.WriteAttributeString("Name", holidayStyles[i].Holidays[j].Name);
                        writer.WriteStartAttribute("StartDate");
                        writer.WriteValue(((ForceWorkday)holidayStyles[i].Holidays[j]).Start);
                        writer.WriteEndAttribute();
                        writer.WriteStartAttribute("EndDate");
                        writer.WriteValue(((ForceWorkday)holidayStyles[i].Holidays[j]).End);
                        writer.WriteEndAttribute();
                        writer.WriteEndElement();
                        continue;
                    }
                    if (holidayStyles[i].Holidays[j] is DayOfWeekHoliday)
                    {
                        writer.WriteStartElement("DayOfWeekHoliday");
                        writer.WriteAttributeString("Name", holidayStyles[i].Holidays[j].Name);
                        // Month, DayOfWeek and DayOfWeekInMonth are written as enum names. The
                        // attribute order here differs from the argument order of the constructor
                        // that FromXml calls, so FromXml reads them by attribute name.
                        writer.WriteAttributeString("Month", ((DayOfWeekHoliday)holidayStyles[i].Holidays[j]).Month.ToString());
                        writer.WriteAttributeString("DayOfWeek", ((DayOfWeekHoliday)holidayStyles[i].Holidays[j]).DayOfWeek.ToString());
                        writer.WriteAttributeString("DayOfWeekInMonth", ((DayOfWeekHoliday)holidayStyles[i].Holidays[j]).DayOfWeekInMonth.ToString());
                        writer.WriteEndElement();
                        continue;
                    }
                    if (holidayStyles[i].Holidays[j] is ForceDayOfWeekHoliday)
                    {
                        writer.WriteStartElement("ForceDayOfWeekHoliday");
                        writer.WriteAttributeString("Name", holidayStyles[i].Holidays[j].Name);
                        writer.WriteAttributeString("Month", ((ForceDayOfWeekHoliday)holidayStyles[i].Holidays[j]).Month.ToString());
                        writer.WriteAttributeString("DayOfWeek", ((ForceDayOfWeekHoliday)holidayStyles[i].Holidays[j]).DayOfWeek.ToString());
                        writer.WriteAttributeString("DayOfWeekInMonth", ((ForceDayOfWeekHoliday)holidayStyles[i].Holidays[j]).DayOfWeekInMonth.ToString());
                        // Year is written with int.ToString in the current culture, and FromXml
                        // parses it with CultureInfo.CurrentCulture.
                        writer.WriteAttributeString("Year", ((ForceDayOfWeekHoliday)holidayStyles[i].Holidays[j]).Year.ToString());
                        writer.WriteEndElement();
                        continue;
                    }
                    if (holidayStyles[i].Holidays[j] is ForceDayOfWeekWorkday)
                    {
                        writer.WriteStartElement("ForceDayOfWeekWorkday");
                        writer.WriteAttributeString("Name", holidayStyles[i].Holidays[j].Name);
                        writer.WriteAttributeString("Month", ((ForceDayOfWeekWorkday)holidayStyles[i].Holidays[j]).Month.ToString());
                        writer.WriteAttributeString("DayOfWeek", ((ForceDayOfWeekWorkday)holidayStyles[i].Holidays[j]).DayOfWeek.ToString());
                        writer.WriteAttributeString("DayOfWeekInMonth", ((ForceDayOfWeekWorkday)holidayStyles[i].Holidays[j]).DayOfWeekInMonth.ToString());
                        writer.WriteAttributeString("Year", ((ForceDayOfWeekWorkday)holidayStyles[i].Holidays[j]).Year.ToString());
                        writer.WriteEndElement();
                        continue;
                    }
                }
                // Closes the Holidays element after its HolidayPolicy block and all of its
                // entries.
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Closing the writer flushes any buffered text into the StringBuilder before it is
            // read.
            writer.Close();
            return output.ToString();
        }

        /// <summary>
        /// Rebuilds a HolidayStyleCollection from text in the layout ToXml produces. The reader
        /// moves strictly forward, so every Read, ReadStartElement and ReadEndElement has to match
        /// the node it sits on. A wrong element name raises FormatException. Values that cannot be
        /// parsed raise whatever Enum.Parse, Boolean.Parse, int.Parse, ColorConverter or
        /// ReadContentAsDateTime throw.
        /// </summary>
        internal static HolidayStyleCollection FromXml(string xml)
        {
            HolidayStyleCollection result = new HolidayStyleCollection();
            XmlTextReader reader = new XmlTextReader(new StringReader(xml));
            // With no resolver, external resources named in the text are not fetched.
            reader.XmlResolver = null;
            // Whitespace is dropped so that the indentation ToXml writes does not appear as nodes.
            // The plain Read calls below rely on this to step straight from one element to the
            // next.
            reader.WhitespaceHandling = WhitespaceHandling.None;
            // Moves onto the first node, which is the declaration in ToXml output.
            // ReadStartElement then moves to the content, checks that the root is named
            // HolidaySetting, and consumes it.
            reader.Read();
            reader.ReadStartElement("HolidaySetting");
            // Each pass handles one Holidays element. The loop ends when the reader reaches
            // something other than a start element, such as the closing root tag.
            while (reader.IsStartElement())
            {
                if (reader.Name != "Holidays")
                {
                    throw new System.FormatException(SR.GetString("FormatException.ValueIsNotValid", "Holidays", xml.ToString()));
                }
                reader.MoveToAttribute("Key");
                string key = reader.Value;
                HolidayStyle style = new HolidayStyle();
                reader.MoveToAttribute("Name");
                style.Name = reader.Value;
                // Only Key and Name present means no SubStyle. Any other count is taken to mean
                // that all four SubStyle attributes exist.
                if (reader.AttributeCount == 2)
                {
                    style.SubStyle = null;
                }
                else
                {
                    style.SubStyle = new SubStyle();
                    reader.MoveToAttribute("ForeColor");
                    style.SubStyle.ForeColor = (Color)new ColorConverter().ConvertFrom(reader.Value);
                    reader.MoveToAttribute("BackColor");
                    style.SubStyle.BackColor = (Color)new ColorConverter().ConvertFrom(reader.Value);
                    reader.MoveToAttribute("Bold");
                    style.SubStyle.Bold = Boolean.Parse(reader.Value);
                    reader.MoveToAttribute("UnderLine");
                    style.SubStyle.UnderLine = Boolean.Parse(reader.Value);
                }
                // The reader is still on the last attribute read, and IsEmptyElement and
                // ReadStartElement need it back on the element itself.
                reader.MoveToElement();
                // A self-closing Holidays element comes from a style with null Holidays. Read
                // moves past it to the next sibling.
                if (reader.IsEmptyElement)
                {
                    style.Holidays = null;
                    reader.Read();
                    result.Add(key, style);
                    continue;
                }
                // Consumes the Holidays start tag, which leaves the reader on HolidayPolicy.
                reader.ReadStartElement("Holidays"); 
                // An empty HolidayPolicy element means ToXml saw null Weekdays. The value is
                // written into the HolidayCollection the new style holds.
                if (reader.IsEmptyElement)
                {
                    style.Holidays.Weekdays = null;
                    reader.Read();
                }
                else
                {
                    // Enters HolidayPolicy. Each day element that follows is self-closing, so
                    // after its two attributes are read, Read steps to the next day.
                    reader.ReadStartElement("HolidayPolicy");
                    Weekdays days = new Weekdays();
                    // Days must appear in the same Sunday-to-Saturday order ToXml writes; any
                    // other element here throws FormatException.
                    if (reader.Name != "Sunday")
                    {
                        throw new System.FormatException(SR.GetString("FormatException.ValueIsNotValid", "Sunday", xml.ToString()));
                    }
                    reader.MoveToAttribute("WeekFlags");
                    WeekFlags flags = (WeekFlags)Enum.Parse(typeof(WeekFlags), reader.Value);
                    reader.MoveToAttribute("Override");
                    HolidayOverride o = (HolidayOverride)Enum.Parse(typeof(HolidayOverride), reader.Value);
                    reader.MoveToElement();
                    days.Sunday = new DayOfWeekHolidayPolicy(flags, o);
                    reader.Read();
                    if (reader.Name != "Monday")
                    {
                        throw new System.FormatException(SR.GetString("FormatException.ValueIsNotValid", "Monday", xml.ToString()));
                    }
                    reader.MoveToAttribute("WeekFlags");
                    flags = (WeekFlags)Enum.Parse(typeof(WeekFlags), reader.Value);
                    reader.MoveToAttribute("Override");
                    o = (HolidayOverride)Enum.Parse(typeof(HolidayOverride), reader.Value);
                    reader.MoveToElement();
                    days.Monday = new DayOfWeekHolidayPolicy(flags, o);
                    reader.Read();
                    if (reader.Name != "Tuesday")
                    {
                        throw new System.FormatException(SR.GetString("FormatException.ValueIsNotValid", "Tuesday", xml.ToString()));
                    }
                    reader.MoveToAttribute("WeekFlags");
                    flags = (WeekFlags)Enum.Parse(typeof(WeekFlags), reader.Value);
                    reader.MoveToAttribute("Override");
                    o = (HolidayOverride)Enum.Parse(typeof(HolidayOverride), reader.Value);
                    reader.MoveToElement();
                    days.Tuesday = new DayOfWeekHolidayPolicy(flags, o);
                    reader.Read();
                    if (reader.Name != "Wednesday")
                    {
                        throw new System.FormatException(SR.GetString("FormatException.ValueIsNotValid", "Wednesday", xml.ToString()));
                    }
                    reader.MoveToAttribute("WeekFlags");
                    flags = (WeekFlags)Enum.Parse(typeof(WeekFlags), reader.Value);
                    reader.MoveToAttribute("Override");
                    o = (HolidayOverride)Enum.Parse(typeof(HolidayOverride), reader.Value);
                    reader.MoveToElement();
                    days.Wednesday = new DayOfWeekHolidayPolicy(flags, o);
                    reader.Read();
                    if (reader.Name != "Thursday")
                    {
                        throw new System.FormatException(SR.GetString("FormatException.ValueIsNotValid", "Thursday", xml.ToString()));
                    }
                    reader.MoveToAttribute("WeekFlags");
                    flags = (WeekFlags)Enum.Parse(typeof(WeekFlags), reader.Value);
                    reader.MoveToAttribute("Override");
                    o = (HolidayOverride)Enum.Parse(typeof(HolidayOverride), reader.Value);
                    reader.MoveToElement();
                    days.Thursday = new DayOfWeekHolidayPolicy(flags, o);
                    reader.Read();
                    if (reader.Name != "Friday")
                    {
                        throw new System.FormatException(SR.GetString("FormatException.ValueIsNotValid", "Friday", xml.ToString()));
                    }
                    reader.MoveToAttribute("WeekFlags");
                    flags = (WeekFlags)Enum.Parse(typeof(WeekFlags), reader.Value);
                    reader.MoveToAttribute("Override");
                    o = (HolidayOverride)Enum.Parse(typeof(HolidayOverride), reader.Value);
                    reader.MoveToElement();
                    days.Friday = new DayOfWeekHolidayPolicy(flags, o);
                    reader.Read();
                    if (reader.Name != "Saturday")
                    {
                        throw new System.FormatException(SR.GetString("FormatException.ValueIsNotValid", "Saturday", xml.ToString()));
                    }
                    reader.MoveToAttribute("WeekFlags");
                    flags = (WeekFlags)Enum.Parse(typeof(WeekFlags), reader.Value);
                    reader.MoveToAttribute("Override");
                    o = (HolidayOverride)Enum.Parse(typeof(HolidayOverride), reader.Value);
                    reader.MoveToElement();
                    days.Saturday = new DayOfWeekHolidayPolicy(flags, o);
                    // After Saturday, Read leaves the reader on the HolidayPolicy end tag, which
                    // ReadEndElement consumes below.
                    reader.Read();
                    style.Holidays.Weekdays = days;
                    reader.ReadEndElement();
                }
                // Entry elements follow until the Holidays end tag. Each one is self-closing, so
                // the Read at the bottom of the loop steps to the next sibling.
                while (reader.IsStartElement())
                {
                    // An element name that matches no case adds nothing, and the Read below still
                    // steps past it.
                    switch (reader.Name)
                    {
                        case "Holiday":
                            reader.MoveToAttribute("Name");
                            string name = reader.Value;
                            reader.MoveToAttribute("StartDate");
                            // ReadContentAsDateTime parses the attribute value in XML date-time
                            // form, the form WriteValue produced in ToXml.
                            DateTime start = reader.ReadContentAsDateTime();
                            reader.MoveToAttribute("EndDate");
                            DateTime end = reader.ReadContentAsDateTime();
                            reader.MoveToElement();
                            // Only the month and day of each date are kept. The year came from
                            // HandyYear in ToXml and is not passed on.
                            style.Holidays.Add(new Holiday(name, start.Month, start.Day, end.Month, end.Day));
                            break;
                        case "ForceHoliday":
                            reader.MoveToAttribute("Name");
                            name = reader.Value;
                            reader.MoveToAttribute("StartDate");
                            start = reader.ReadContentAsDateTime();
                            reader.MoveToAttribute("EndDate");
                            end = reader.ReadContentAsDateTime();
                            reader.MoveToElement();
                            style.Holidays.Add(new ForceHoliday(name, start, end));
                            break;
                        case "ForceWorkday":
                            reader.MoveToAttribute("Name");
                            name = reader.Value;
                            reader.MoveToAttribute("StartDate");
                            start = reader.ReadContentAsDateTime();
                            reader.MoveToAttribute("EndDate");
                            end = reader.ReadContentAsDateTime();
                            reader.MoveToElement();
                            style.Holidays.Add(new ForceWorkday(name, start, end));
                            break;
                        case "DayOfWeekHoliday":
                            reader.MoveToAttribute("Name");
                            name = reader.Value;
                            reader.MoveToAttribute("Month");
                            MonthFlags mon = (MonthFlags)Enum.Parse(typeof(MonthFlags), reader.Value);
                            reader.MoveToAttribute("DayOfWeek");
                            DayOfWeekFlags dow = (DayOfWeekFlags)Enum.Parse(typeof(DayOfWeekFlags), reader.Value);
                            reader.MoveToAttribute("DayOfWeekInMonth");
                            DayOfWeekInMonthFlags dowim = (DayOfWeekInMonthFlags)Enum.Parse(typeof(DayOfWeekInMonthFlags), reader.Value);
                            reader.MoveToElement();
                            // The constructor takes DayOfWeekInMonth before DayOfWeek, the reverse
                            // of the attribute order, so dowim precedes dow here.
                            style.Holidays.Add(new DayOfWeekHoliday(name, mon, dowim, dow));
                            break;
                        case "ForceDayOfWeekHoliday":
                            reader.MoveToAttribute("Name");
                            name = reader.Value;
                            reader.MoveToAttribute("Month");
                            mon = (MonthFlags)Enum.Parse(typeof(MonthFlags), reader.Value);
                            reader.MoveToAttribute("DayOfWeek");
                            dow = (DayOfWeekFlags)Enum.Parse(typeof(DayOfWeekFlags), reader.Value);
                            reader.MoveToAttribute("DayOfWeekInMonth");
                            dowim = (DayOfWeekInMonthFlags)Enum.Parse(typeof(DayOfWeekInMonthFlags), reader.Value);
                            reader.MoveToAttribute("Year");
                            // Parsed in the current culture to match the int.ToString that ToXml
                            // used.
                            int year = int.Parse(reader.Value, CultureInfo.CurrentCulture);
                            reader.MoveToElement();
                            style.Holidays.Add(new ForceDayOfWeekHoliday(name, year, mon, dowim, dow));
                            break;
                        case "ForceDayOfWeekWorkday":
                            reader.MoveToAttribute("Name");
                            name = reader.Value;
                            reader.MoveToAttribute("Month");
                            mon = (MonthFlags)Enum.Parse(typeof(MonthFlags), reader.Value);
                            reader.MoveToAttribute("DayOfWeek");
                            dow = (DayOfWeekFlags)Enum.Parse(typeof(DayOfWeekFlags), reader.Value);
                            reader.MoveToAttribute("DayOfWeekInMonth");
                            dowim = (DayOfWeekInMonthFlags)Enum.Parse(typeof(DayOfWeekInMonthFlags), reader.Value);
                            reader.MoveToAttribute("Year");
                            year = int.Parse(reader.Value, CultureInfo.CurrentCulture);
                            reader.MoveToElement();
                            style.Holidays.Add(new ForceDayOfWeekWorkday(name, year, mon, dowim, dow));
                            break;
                    }
                    // The reader was returned to the element by MoveToElement, so this Read moves
                    // past the whole self-closing entry.
                    reader.Read();
                }
                // Consumes the Holidays end tag, so the next loop test sees the following Holidays
                // element or the closing root.
                reader.ReadEndElement();
                result.Add(key, style);
            }
            // The reader sits on a self-closing element here only in that case; when the loop ends
            // on the closing root tag, the reader is closed without consuming it.
            if (reader.IsEmptyElement)
            {
                reader.ReadEndElement();
            }
            reader.Close();
            return result;
        }
    }
}
