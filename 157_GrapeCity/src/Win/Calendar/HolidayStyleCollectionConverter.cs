/*
 * Converts a HolidayStyleCollection for design-time use in two ways: as an InstanceDescriptor that
 * names the constructor able to rebuild it, and as an XML string. ToXml writes a HolidaySetting
 * root with one Holidays element per entry. Each carries the key, the name and optional color and
 * font attributes, then a HolidayPolicy element with seven weekday elements, then one element per
 * date or weekday rule. FromXml walks that same layout with a forward-only reader. The two methods
 * must stay in step: the element names, attribute names, Sunday-to-Saturday order and
 * empty-element cases that one writes are exactly what the other expects.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// Adds InstanceDescriptor support on top of TypeConverter and hands every other conversion to
    /// the base class; the static XML pair below is separate from the converter interface.
    /// </summary>
    internal class HolidayStyleCollectionConverter : TypeConverter
    {
        /// <summary>
        /// Reports InstanceDescriptor as convertible whatever the value is, so code generation can
        /// ask ConvertTo for a constructor call; other destination types are answered by the base
        /// class.
        /// </summary>
        public override bool CanConvertTo(
            ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Builds the constructor call that recreates the collection. A collection with entries
        /// targets a constructor taking parallel arrays of keys and styles, and an empty one
        /// targets the parameterless constructor. If the value is not a HolidayStyleCollection, or
        /// reflection does not find the wanted constructor, the request goes to base.ConvertTo.
        /// That method converts to string and otherwise raises NotSupportedException.
        /// </summary>
        public override object ConvertTo(
            ITypeDescriptorContext context, CultureInfo culture,
            object value, Type destinationType)
        {
            // Checked before the type comparison so that a null destination raises
            // ArgumentNullException instead of reaching the base call.
            if (destinationType == null)
                throw new ArgumentNullException("destinationType");

            if (destinationType == typeof(InstanceDescriptor) && value is HolidayStyleCollection)
            {
                HolidayStyleCollection col = (HolidayStyleCollection)value;
                Type colType = typeof(HolidayStyleCollection);
                ConstructorInfo ci;

                // A collection with 3 entries produces names and styles arrays of length 3, passed
                // as two constructor arguments; a collection with 0 entries skips the arrays
                // entirely.
                if (col.Count > 0)
                {
                    ci = colType.GetConstructor(
                            new Type[] { typeof(string[]), typeof(HolidayStyle[]) }
                        );

                    if (ci != null)
                    {
                        string[] names = new string[col.Count];
                        HolidayStyle[] styles = new HolidayStyle[col.Count];
                        // names[i] must belong to styles[i]. This pairing rests on Keys and the
                        // values being copied in the same index order, the same order ToXml relies
                        // on through col.Keys[i] and col[i].
                        col.Keys.CopyTo(names, 0);
                        col.CopyTo(styles);
                        // The two arrays are wrapped in an object[] so that each one becomes a
                        // single constructor argument rather than being spread into separate
                        // arguments.
                        return new InstanceDescriptor(ci, new object[] { names, styles });
                    }
                }
                else
                {
                    ci = colType.GetConstructor(Type.EmptyTypes);

                    if (ci != null)
                    {
                        return new InstanceDescriptor(ci, new object[0]);
                    }
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// デザイナで保存できるようXML文字列に変換します。
        /// </summary>
        /// <param name="col">変換するコレクション</param>
        /// <returns>xmlの文字列</returns>
        public static string ToXml(HolidayStyleCollection col)
        {
            // The XmlTextWriter writes into sb through a StringWriter, so the finished document is
            // read straight out of sb. Because a StringWriter reports UTF-16, the declaration
            // written by WriteStartDocument names that encoding.
            StringBuilder sb = new StringBuilder();

            XmlTextWriter writer = new XmlTextWriter(new StringWriter(sb));
            // Indentation adds whitespace between elements. FromXml turns off whitespace nodes so
            // this whitespace does not disturb its element-name checks.
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement("HolidaySetting");

            // Entries are written in index order, pairing col.Keys[i] with col[i]; an empty
            // collection yields a HolidaySetting element with no children.
            for (int i = 0; i < col.Count; i++)
            {
                writer.WriteStartElement("Holidays");

                writer.WriteAttributeString("Key", col.Keys[i]);
                writer.WriteAttributeString("Name", col[i].Name);

                // Color and font attributes are written only when SubStyle exists, so an entry has
                // either 2 attributes (Key, Name) or 7. FromXml tests for exactly 2 to decide
                // whether a SubStyle is present, so adding another always-written attribute would
                // change that test's meaning.
                if (col[i].SubStyle != null)
                {
                    // ColorConverter.ConvertToString produces the text that FromXml later passes
                    // back to ColorConverter.ConvertFrom.
                    writer.WriteAttributeString(
                        "ForeColor",
                        new ColorConverter().ConvertToString(col[i].SubStyle.ForeColor)
                    );
                    writer.WriteAttributeString(
                        "DisabledForeColor",
                        new ColorConverter().ConvertToString(col[i].SubStyle.DisabledForeColor)
                    );
                    writer.WriteAttributeString(
                        "BackColor",
                        new ColorConverter().ConvertToString(col[i].SubStyle.BackColor)
                    );
                    // bool.ToString gives True or False, which bool.Parse accepts on reading.
                    writer.WriteAttributeString(
                        "Bold", col[i].SubStyle.Bold.ToString()
                    );
                    writer.WriteAttributeString(
                        "UnderLine", col[i].SubStyle.UnderLine.ToString()
                    );
                }
                // With no rules, the Holidays element is closed while it holds only attributes, so
                // it is written as an empty element. FromXml sees IsEmptyElement there and sets
                // Holidays to null.
                if (col[i].Holidays == null)
                {
                    // 休日規則が未設定なら終了
                    writer.WriteEndElement();
                    continue;
                }

                // HolidayPolicy is always written when rules exist, even if Weekdays is null, in
                // which case it is empty. FromXml expects this element first inside any non-empty
                // Holidays element.
                writer.WriteStartElement("HolidayPolicy");

                // The seven weekday elements are written Sunday to Saturday. FromXml checks each
                // name in exactly this order and throws FormatException on any other, so
                // reordering them here breaks reading.
                if (col[i].Holidays.Weekdays != null)
                {
                    // 曜日
                    writer.WriteStartElement("Sunday");
                    // Enum values are written by name with ToString and turned back into values
                    // with Enum.Parse in FromXml.
                    writer.WriteAttributeString("WeekFlags", col[i].Holidays.Weekdays.Sunday.WeekFlags.ToString());
                    writer.WriteAttributeString("Override", col[i].Holidays.Weekdays.Sunday.Override.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("Monday");
                    writer.WriteAttributeString("WeekFlags", col[i].Holidays.Weekdays.Monday.WeekFlags.ToString());
                    writer.WriteAttributeString("Override", col[i].Holidays.Weekdays.Monday.Override.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("Tuesday");
                    writer.WriteAttributeString("WeekFlags", col[i].Holidays.Weekdays.Tuesday.WeekFlags.ToString());
                    writer.WriteAttributeString("Override", col[i].Holidays.Weekdays.Tuesday.Override.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("Wednesday");
                    writer.WriteAttributeString("WeekFlags", col[i].Holidays.Weekdays.Wednesday.WeekFlags.ToString());
                    writer.WriteAttributeString("Override", col[i].Holidays.Weekdays.Wednesday.Override.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("Thursday");
                    writer.WriteAttributeString("WeekFlags", col[i].Holidays.Weekdays.Thursday.WeekFlags.ToString());
                    writer.WriteAttributeString("Override", col[i].Holidays.Weekdays.Thursday.Override.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("Friday");
                    writer.WriteAttributeString("WeekFlags", col[i].Holidays.Weekdays.Friday.WeekFlags.ToString());
                    writer.WriteAttributeString("Override", col[i].Holidays.Weekdays.Friday.Override.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("Saturday");
                    writer.WriteAttributeString("WeekFlags", col[i].Holidays.Weekdays.Saturday.WeekFlags.ToString());
                    writer.WriteAttributeString("Override", col[i].Holidays.Weekdays.Saturday.Override.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();   // HolidayPolicy

                // 個別日
                for (int hd = 0; hd < col[i].Holidays.Count; hd++)
                {
                    // Each rule is written under the first type in this chain that it casts to,
                    // and a rule matching none of the six types is not written at all. The element
                    // name chosen here selects the case in FromXml's switch.
                    if (col[i].Holidays[hd] as Holiday != null)
                    {
                        writer.WriteStartElement("Holiday");
                        writer.WriteAttributeString("Name", col[i].Holidays[hd].Name);
                        writer.WriteStartAttribute("StartDate");
                        // Holiday keeps only months and days, so HandyYear supplies the year
                        // needed to build a DateTime, and FromXml reads back only Month and Day.
                        // For StartMonth 5 and StartDay 3 the attribute holds May 3 of HandyYear,
                        // which returns as 5 and 3. A month and day that do not exist in HandyYear
                        // make the DateTime constructor throw ArgumentOutOfRangeException.
                        // WriteValue formats the date in XML Schema dateTime form, which
                        // ReadContentAsDateTime parses.
                        writer.WriteValue(
                            new DateTime(
                                (col[i].Holidays[hd] as Holiday).HandyYear,
                                (col[i].Holidays[hd] as Holiday).StartMonth,
                                (col[i].Holidays[hd] as Holiday).StartDay
                            )
                        );
                        writer.WriteEndAttribute();
                        writer.WriteStartAttribute("EndDate");
                        writer.WriteValue(
                            new DateTime(
                                (col[i].Holidays[hd] as Holiday).HandyYear,
                                (col[i].Holidays[hd] as Holiday).EndMonth,
                                (col[i].Holidays[hd] as Holiday).EndDay
                            )
                        );
                        writer.WriteEndAttribute();
                        writer.WriteEndElement();
                    }
                    else if (col[i].Holidays[hd] as ForceHoliday != null)
                    {
                        writer.WriteStartElement("ForceHoliday");
                        writer.WriteAttributeString("Name", col[i].Holidays[hd].Name);
                        writer.WriteStartAttribute("StartDate");
                        // ForceHoliday and ForceWorkday hold full dates, which are written
                        // directly and read back whole, year included.
                        writer.WriteValue((col[i].Holidays[hd] as ForceHoliday).Start);
                        writer.WriteEndAttribute();
                        writer.WriteStartAttribute("EndDate");
                        writer.WriteValue((col[i].Holidays[hd] as ForceHoliday).End);
                        writer.WriteEndAttribute();
                        writer.WriteEndElement();
                    }
                    else if (col[i].Holidays[hd] as ForceWorkday != null)
                    {
                        writer.WriteStartElement("ForceWorkday");
                        writer.WriteAttributeString("Name", col[i].Holidays[hd].Name);
                        writer.WriteStartAttribute("StartDate");
                        writer.WriteValue((col[i].Holidays[hd] as ForceWorkday).Start);
                        writer.WriteEndAttribute();
                        writer.WriteStartAttribute("EndDate");
                        writer.WriteValue((col[i].Holidays[hd] as ForceWorkday).End);
                        writer.WriteEndAttribute();
                        writer.WriteEndElement();
                    }
                    else if (col[i].Holidays[hd] as DayOfWeekHoliday != null)
                    {
                        // Weekday-based rules store Month, DayOfWeek and DayOfWeekInMonth as enum
                        // names. The two Force variants below also add a Year, written with
                        // int.ToString and read with int.Parse.
                        writer.WriteStartElement("DayOfWeekHoliday");
                        writer.WriteAttributeString("Name", col[i].Holidays[hd].Name);
                        writer.WriteAttributeString("Month", (col[i].Holidays[hd] as DayOfWeekHoliday).Month.ToString());
                        writer.WriteAttributeString("DayOfWeek", (col[i].Holidays[hd] as DayOfWeekHoliday).DayOfWeek.ToString());
                        writer.WriteAttributeString("DayOfWeekInMonth", (col[i].Holidays[hd] as DayOfWeekHoliday).DayOfWeekInMonth.ToString());
                        writer.WriteEndElement();
                    }
                    else if (col[i].Holidays[hd] as ForceDayOfWeekHoliday != null)
                    {
                        writer.WriteStartElement("ForceDayOfWeekHoliday");
                        writer.WriteAttributeString("Name", col[i].Holidays[hd].Name);
                        writer.WriteAttributeString("Month", (col[i].Holidays[hd] as ForceDayOfWeekHoliday).Month.ToString());
                        writer.WriteAttributeString("DayOfWeek", (col[i].Holidays[hd] as ForceDayOfWeekHoliday).DayOfWeek.ToString());
                        writer.WriteAttributeString("DayOfWeekInMonth", (col[i].Holidays[hd] as ForceDayOfWeekHoliday).DayOfWeekInMonth.ToString());
                        writer.WriteAttributeString("Year", (col[i].Holidays[hd] as ForceDayOfWeekHoliday).Year.ToString());
                        writer.WriteEndElement();
                    }
                    else if (col[i].Holidays[hd] as ForceDayOfWeekWorkday != null)
                    {
                        writer.WriteStartElement("ForceDayOfWeekWorkday");
                        writer.WriteAttributeString("Name", col[i].Holidays[hd].Name);
                        writer.WriteAttributeString("Month", (col[i].Holidays[hd] as ForceDayOfWeekWorkday).Month.ToString());
                        writer.WriteAttributeString("DayOfWeek", (col[i].Holidays[hd] as ForceDayOfWeekWorkday).DayOfWeek.ToString());
                        writer.WriteAttributeString("DayOfWeekInMonth", (col[i].Holidays[hd] as ForceDayOfWeekWorkday).DayOfWeekInMonth.ToString());
                        writer.WriteAttributeString("Year", (col[i].Holidays[hd] as ForceDayOfWeekWorkday).Year.ToString());
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();   // Holidays
            }
            writer.WriteEndElement();       // HolidaySetting
            writer.WriteEndDocument();
            // Close finishes the writer so sb holds the complete document before it is returned.
            writer.Close();
            return sb.ToString();
        }

        /// <summary>
        /// xmlの文字列からコレクションオブジェクトを生成します。
        /// </summary>
        internal static HolidayStyleCollection FromXml(string str)
        {
            // Rebuilds a collection by reading, node by node, the layout ToXml writes. Each Read
            // or ReadStartElement step assumes the next node is the one ToXml would have put
            // there. An unexpected element name raises FormatException, while malformed XML,
            // unknown enum names or bad dates raise the reader's or parser's own exceptions.
            HolidayStyleCollection col = new HolidayStyleCollection();

            XmlTextReader reader = new XmlTextReader(new StringReader(str));
            // A document containing a DTD raises XmlException, and with no resolver set, no
            // external resource is fetched.
            reader.DtdProcessing = DtdProcessing.Prohibit;
            reader.XmlResolver = null;
            // Without whitespace nodes, each Read after a weekday element lands directly on the
            // next element, which the Name checks below depend on. Otherwise the indentation ToXml
            // writes would appear as nodes in between.
            reader.WhitespaceHandling = WhitespaceHandling.None;
            // Moves onto the first node, normally the XML declaration; ReadStartElement then skips
            // past it to the root element and checks the root's name.
            reader.Read();

            reader.ReadStartElement("HolidaySetting");
            // Each pass handles one Holidays element; the loop ends at the HolidaySetting end tag,
            // where IsStartElement is false.
            while (reader.IsStartElement())
            {
                if (reader.Name != "Holidays")
                {
                    throw new FormatException();
                }
                // Attributes are looked up by name, so their order inside the element does not
                // matter.
                reader.MoveToAttribute("Key");
                string key = reader.Value;
                HolidayStyle style = new HolidayStyle();
                reader.MoveToAttribute("Name");
                style.Name = reader.Value;

                // AttributeCount counts every attribute of the element even while the reader sits
                // on Name. A count of 2 means only Key and Name, matching an entry written without
                // a SubStyle; any other count reads the color and font attributes.
                if (reader.AttributeCount == 2)
                {
                    style.SubStyle = null;
                }
                else
                {
                    style.SubStyle = new SubStyle();

                    reader.MoveToAttribute("ForeColor");
                    style.SubStyle.ForeColor = (Color)new ColorConverter().ConvertFrom(reader.Value);
                    // DisabledForeColor may be absent. In that case MoveToAttribute returns false
                    // and the color becomes Color.Empty, so an element with 6 attributes still
                    // loads.
                    if (reader.MoveToAttribute("DisabledForeColor"))
                    {
                        style.SubStyle.DisabledForeColor =
                            (Color)new ColorConverter().ConvertFrom(reader.Value);
                    }
                    else
                    {
                        style.SubStyle.DisabledForeColor = Color.Empty;
                    }

                    reader.MoveToAttribute("BackColor");
                    style.SubStyle.BackColor = (Color)new ColorConverter().ConvertFrom(reader.Value);

                    reader.MoveToAttribute("Bold");
                    style.SubStyle.Bold = bool.Parse(reader.Value);

                    reader.MoveToAttribute("UnderLine");
                    style.SubStyle.UnderLine = bool.Parse(reader.Value);
                }

                // IsEmptyElement is only meaningful on the element node, so the reader returns
                // there from the last attribute it visited.
                reader.MoveToElement();

                // An empty Holidays element is ToXml's form for a style without rules; Read steps
                // past it to the next Holidays element or the root end tag.
                if (reader.IsEmptyElement)
                {
                    style.Holidays = null;
                    reader.Read();

                    col.Add(key, style);
                }
                else
                {
                    // ReadStartElement consumes the Holidays start tag and leaves the reader on
                    // HolidayPolicy, which ToXml always writes first.
                    reader.ReadStartElement("Holidays");
                    // An empty HolidayPolicy means Weekdays was null when it was written; Read
                    // then moves to the first rule element or to the Holidays end tag.
                    if (reader.IsEmptyElement)
                    {
                        style.Holidays.Weekdays = null;
                        reader.Read();
                    }
                    else
                    {
                        // After this call the reader must be on Sunday. Each day element is empty,
                        // so the Read after each one moves straight to the next day and, after
                        // Saturday, to the HolidayPolicy end tag.
                        reader.ReadStartElement("HolidayPolicy");
                        Weekdays wd = new Weekdays();

                        if (reader.Name != "Sunday")
                        {
                            throw new FormatException();
                        }
                        reader.MoveToAttribute("WeekFlags");
                        // Enum.Parse throws ArgumentException for a name that the enum does not
                        // define.
                        WeekFlags wf = (WeekFlags)(Enum.Parse(typeof(WeekFlags), reader.Value));
                        reader.MoveToAttribute("Override");
                        HolidayOverride ho = (HolidayOverride)(Enum.Parse(typeof(HolidayOverride), reader.Value));
                        reader.MoveToElement();
                        wd.Sunday = new DayOfWeekHolidayPolicy(wf, ho);
                        reader.Read();

                        if (reader.Name != "Monday")
                        {
                            throw new FormatException();
                        }
                        reader.MoveToAttribute("WeekFlags");
                        wf = (WeekFlags)(Enum.Parse(typeof(WeekFlags), reader.Value));
                        reader.MoveToAttribute("Override");
                        ho = (HolidayOverride)(Enum.Parse(typeof(HolidayOverride), reader.Value));
                        reader.MoveToElement();
                        wd.Monday = new DayOfWeekHolidayPolicy(wf, ho);
                        reader.Read();

                        if (reader.Name != "Tuesday")
                        {
                            throw new FormatException();
                        }
                        reader.MoveToAttribute("WeekFlags");
                        wf = (WeekFlags)(Enum.Parse(typeof(WeekFlags), reader.Value));
                        reader.MoveToAttribute("Override");
                        ho = (HolidayOverride)(Enum.Parse(typeof(HolidayOverride), reader.Value));
                        reader.MoveToElement();
                        wd.Tuesday = new DayOfWeekHolidayPolicy(wf, ho);
                        reader.Read();

                        if (reader.Name != "Wednesday")
                        {
                            throw new FormatException();
                        }
                        reader.MoveToAttribute("WeekFlags");
                        wf = (WeekFlags)(Enum.Parse(typeof(WeekFlags), reader.Value));
                        reader.MoveToAttribute("Override");
                        ho = (HolidayOverride)(Enum.Parse(typeof(HolidayOverride), reader.Value));
                        reader.MoveToElement();
                        wd.Wednesday = new DayOfWeekHolidayPolicy(wf, ho);
                        reader.Read();

                        if (reader.Name != "Thursday")
                        {
                            throw new FormatException();
                        }
                        reader.MoveToAttribute("WeekFlags");
                        wf = (WeekFlags)(Enum.Parse(typeof(WeekFlags), reader.Value));
                        reader.MoveToAttribute("Override");
                        ho = (HolidayOverride)(Enum.Parse(typeof(HolidayOverride), reader.Value));
                        reader.MoveToElement();
                        wd.Thursday = new DayOfWeekHolidayPolicy(wf, ho);
                        reader.Read();

                        if (reader.Name != "Friday")
                        {
                            throw new FormatException();
                        }
                        reader.MoveToAttribute("WeekFlags");
                        wf = (WeekFlags)(Enum.Parse(typeof(WeekFlags), reader.Value));
                        reader.MoveToAttribute("Override");
                        ho = (HolidayOverride)(Enum.Parse(typeof(HolidayOverride), reader.Value));
                        reader.MoveToElement();
                        wd.Friday = new DayOfWeekHolidayPolicy(wf, ho);
                        reader.Read();

                        if (reader.Name != "Saturday")
                        {
                            throw new FormatException();
                        }
                        reader.MoveToAttribute("WeekFlags");
                        wf = (WeekFlags)(Enum.Parse(typeof(WeekFlags), reader.Value));
                        reader.MoveToAttribute("Override");
                        ho = (HolidayOverride)(Enum.Parse(typeof(HolidayOverride), reader.Value));
                        reader.MoveToElement();
                        wd.Saturday = new DayOfWeekHolidayPolicy(wf, ho);
                        reader.Read();
                        
                        style.Holidays.Weekdays = wd;
                        // Consumes the HolidayPolicy end tag reached after Saturday, leaving the
                        // reader on the first rule element or the Holidays end tag.
                        reader.ReadEndElement();    // HolidayPolicy
                    }
                    // Rule elements are read until the Holidays end tag. Each one is an empty
                    // element, so the Read after the switch moves to the next one. An element name
                    // matching no case adds no rule.
                    while (reader.IsStartElement())
                    {
                        switch (reader.Name)
                        {
                            case "Holiday":
                                reader.MoveToAttribute("Name");
                                string name1 = reader.Value;
                                reader.MoveToAttribute("StartDate");
                                // Reading from the attribute node parses that attribute's value in
                                // the XML Schema dateTime form that WriteValue produced.
                                DateTime start = reader.ReadContentAsDateTime();
                                reader.MoveToAttribute("EndDate");
                                DateTime end = reader.ReadContentAsDateTime();
                                reader.MoveToElement();
                                // Only month and day are kept, so the year written from HandyYear
                                // is dropped here; a written May 3 comes back as StartMonth 5 and
                                // StartDay 3.
                                style.Holidays.Add(new Holiday(name1, start.Month, start.Day, end.Month, end.Day));
                                break;
                            case "ForceHoliday":
                                reader.MoveToAttribute("Name");
                                string name2 = reader.Value;
                                reader.MoveToAttribute("StartDate");
                                DateTime start2 = reader.ReadContentAsDateTime();
                                reader.MoveToAttribute("EndDate");
                                DateTime end2 = reader.ReadContentAsDateTime();
                                reader.MoveToElement();
                                style.Holidays.Add(new ForceHoliday(name2, start2, end2));
                                break;
                            case "ForceWorkday":
                                reader.MoveToAttribute("Name");
                                string name3 = reader.Value;
                                reader.MoveToAttribute("StartDate");
                                DateTime start3 = reader.ReadContentAsDateTime();
                                reader.MoveToAttribute("EndDate");
                                DateTime end3 = reader.ReadContentAsDateTime();
                                reader.MoveToElement();
                                style.Holidays.Add(new ForceWorkday(name3, start3, end3));
                                break;
                            case "DayOfWeekHoliday":
                                reader.MoveToAttribute("Name");
                                string name4 = reader.Value;
                                reader.MoveToAttribute("Month");
                                MonthFlags mf = (MonthFlags)Enum.Parse(typeof(MonthFlags), reader.Value);
                                reader.MoveToAttribute("DayOfWeek");
                                DayOfWeekFlags dwf = (DayOfWeekFlags)Enum.Parse(typeof(DayOfWeekFlags), reader.Value);
                                reader.MoveToAttribute("DayOfWeekInMonth");
                                DayOfWeekInMonthFlags diwmf = (DayOfWeekInMonthFlags)Enum.Parse(typeof(DayOfWeekInMonthFlags), reader.Value);
                                reader.MoveToElement();
                                // The XML order is Month, DayOfWeek, DayOfWeekInMonth, but the
                                // constructor takes the month, then the day-of-week-in-month
                                // flags, then the day-of-week flags.
                                style.Holidays.Add(new DayOfWeekHoliday(name4, mf, diwmf, dwf));
                                break;
                            case "ForceDayOfWeekHoliday":
                                reader.MoveToAttribute("Name");
                                string name5 = reader.Value;
                                reader.MoveToAttribute("Month");
                                MonthFlags mf2 = (MonthFlags)Enum.Parse(typeof(MonthFlags), reader.Value);
                                reader.MoveToAttribute("DayOfWeek");
                                DayOfWeekFlags dwf2 = (DayOfWeekFlags)Enum.Parse(typeof(DayOfWeekFlags), reader.Value);
                                reader.MoveToAttribute("DayOfWeekInMonth");
                                DayOfWeekInMonthFlags diwmf2 = (DayOfWeekInMonthFlags)Enum.Parse(typeof(DayOfWeekInMonthFlags), reader.Value);
                                reader.MoveToAttribute("Year");
                                int year = int.Parse(reader.Value);
                                reader.MoveToElement();
                                // The Force variants take the year right after the name, ahead of
                                // the three flag values.
                                style.Holidays.Add(new ForceDayOfWeekHoliday(name5, year, mf2, diwmf2, dwf2));
                                break;
                            case "ForceDayOfWeekWorkday":
                                reader.MoveToAttribute("Name");
                                string name6 = reader.Value;
                                reader.MoveToAttribute("Month");
                                MonthFlags mf3 = (MonthFlags)Enum.Parse(typeof(MonthFlags), reader.Value);
                                reader.MoveToAttribute("DayOfWeek");
                                DayOfWeekFlags dwf3 = (DayOfWeekFlags)Enum.Parse(typeof(DayOfWeekFlags), reader.Value);
                                reader.MoveToAttribute("DayOfWeekInMonth");
                                DayOfWeekInMonthFlags diwmf3 = (DayOfWeekInMonthFlags)Enum.Parse(typeof(DayOfWeekInMonthFlags), reader.Value);
                                reader.MoveToAttribute("Year");
                                int year2 = int.Parse(reader.Value);
                                reader.MoveToElement();
                                style.Holidays.Add(new ForceDayOfWeekWorkday(name6, year2, mf3, diwmf3, dwf3));
                                break;
                        }
                        reader.Read();
                    }
                    // Consumes the Holidays end tag so that the outer loop's IsStartElement sees
                    // the next Holidays element or the root end tag.
                    reader.ReadEndElement();

                    // Entries are added in document order, which is the index order ToXml wrote
                    // them in.
                    col.Add(key, style);
                }
            }
            if (reader.IsEmptyElement)
            {
                reader.ReadEndElement();
            }
            // Reading ends here; the collection is complete once the outer loop finds no further
            // start element.
            reader.Close();

            return col;
        }
    }
}
