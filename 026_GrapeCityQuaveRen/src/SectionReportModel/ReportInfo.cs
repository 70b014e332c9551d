/*
 * Shows report-level information in a section report by taking a template string and replacing its
 * {PageNumber}, {PageCount} and {RunDateTime...} tokens with live values. Setting FormatString
 * stores the template and copies it into the working text m_text. SetDefaultBoundValue,
 * SetPageNValue, SetPageMValue and SetDateField then replace tokens in m_text, and Reset copies
 * the template back so the tokens can be filled again. FlexSize, CalcCut and CanCut measure the
 * text and snap a section split to a line boundary, while Draw (designer) and Render (output page)
 * lay the text out with RText; Render can begin part way down the control. All appearance
 * properties read and write a StyleSheetRuleProxy, and the settings are saved either as a flagged
 * binary stream (QuickSave/QuickLoad) or as XML attributes (WriteXml/ReadXml).
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using DataDynamics.JaldaFen;
using MivoVia;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.General;
using GrapeCity.QuaveRen.Rendering.Tools;
using Resources = GrapeCity.QuaveRen.Resources;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Controls to display the data based on base properties of <see cref="ReportInfo"/> class.
    /// </summary>
    [ToolboxItem(false)]
    [DisplayNameFromResource("ReportInfoDisplayName")]
    [ToolboxBitmap(typeof(Resources), "Resources.ReportInfo.bmp")]
    [DefaultProperty("Text")]
    [DescriptionRes("Desc_ReportInfo")]
    [DefaultSize(1f, 0.2f)]
    public sealed class ReportInfo : ARControl, IControlInternal, ISupportInitialize
    {
        /// <summary>
        /// Bit flags for the uint word that QuickSave writes first. A set bit means the matching
        /// optional value follows in the stream, and QuickLoad tests the same bits to decide what
        /// to read, so adding a field means adding a bit and keeping both methods in the same
        /// order.
        /// </summary>
        private enum QuickSaveFlags : uint
        {
            TEXT = 0x0001,
            STYLE = 0x0002,
            CLASSNAME = 0x0010,
            MULTILINE = 0x0080,
            FORMATSTRING = 0x0100,
            SUMMARYFUNC = 0x0200,
            SUMMARYGROUP = 0x0400,
            SUMMARYRUNNING = 0x0800,
            SUMMARYTYPE = 0x1000,
            VALUE = 0x2000
        }

        internal bool IsDateNullAtDesignTime = false;
        /// <summary>
        /// Working text. It starts as a copy of formatString, and the Set*Value methods and
        /// SetDateField replace tokens in it in place, so after a substitution it no longer holds
        /// the template until Reset or the FormatString setter copies it back.
        /// </summary>
        private string m_text;
        private string formatString;
        private bool m_multiLine = true;
        private bool rightToLeft = false;
        private bool m_bCanGrow = true;
        private bool m_bCanShrink = false;
        /// <summary>
        /// Kept apart from the proxy so that EndInit can push the class name to m_style again after
        /// designer initialization.
        /// </summary>
        private string _className = "Normal";
        /// <summary>
        /// Cleared by BeginInit and set by EndInit, so the black-to-Empty ForeColor conversion in
        /// EndInit runs at most once per BeginInit/EndInit pair.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// Every colour, font, alignment, wrap and CSS property reads and writes this proxy. It is
        /// readonly and assigned in the constructor, so it is bound to a style sheet before any
        /// property can reach it.
        /// </summary>
        private readonly StyleSheetRuleProxy m_style;
        private SummaryFunc m_smFunc;
        private string m_smGroup;
        private SummaryRunning m_smRunning;
        /// <summary>
        /// The default here is PageCount, but QuickLoad and ReadXml fall back to None when no value
        /// is stored. Because QuickSave sets the SUMMARYTYPE bit for anything other than None, a
        /// fresh control writes its PageCount value explicitly.
        /// </summary>
        private SummaryType m_smType = SummaryType.PageCount;

        /// <summary>
        /// Default constructor
        /// </summary>
        public ReportInfo()
        {
            // The proxy starts on the global sheet and can be moved to another sheet later through
            // IControlInternal.SetStyleSheet.
            m_style = new StyleSheetRuleProxy();
            m_style.SetStyleSheet(SectionReport.GlobalStyleSheet);
            // 1 by 0.2 matches the DefaultSize attribute on the class.
            m_size = new SizeF(1.0f, 0.2f);
        }

        #region ReportInfo won't by serialized, it's method for convenience

        ///<exclude/>
        [DefaultValue("ReportInfo")]
        [Browsable(false)]
        [Category("Data")]
        [DescriptionRes("Desc_ReportInfo_Text")]
        public string Text
        {
            // Returns the working text rather than the template, so after a page or date
            // substitution it returns the filled-in string. It has no setter, so the text can only
            // change through FormatString, the substitution methods, Reset or loading.
            get { return m_text; }
        }


        /// <summary>
        /// Set/Get the Format of the ConTrol. It specifies how the data will be formatted for viewing
        /// purpose in the report.
        /// </summary>
        [DefaultValue("")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFormatStringConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [DescriptionRes("Desc_ReportInfo_FormatString")]
        [Category("Appearance")]
        public string FormatString
        {
            get { return formatString; }
            set
            {
                // Null and empty are stored the same way (as null), so HasPageNString,
                // HasPageMString, QuickSave and WriteXml all see an empty format as having no
                // format.
                if (string.IsNullOrEmpty(value))
                    value = null;
                formatString = value;
                // Also resets the working text, which throws away any earlier substitution.
                m_text = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a <see cref="ReportInfo"/> control can be displayed in more than one line.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [DescriptionRes("Desc_ReportInfo_MultiLine")]
        public bool MultiLine
        {
            set { m_multiLine = value; }
            get { return m_multiLine; }
        }

        ///<exclude/>
        [DefaultValue(false)]
        [DescriptionRes("Desc_ReportInfo_RightToLeft")]
        [Category("Behavior")]
        public new bool RightToLeft
        {
            get { return rightToLeft; }
            set { rightToLeft = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a <see cref="ReportInfo"/> control can 
        /// stretch its height (CanShrink must be set to false if true) to accommodate data.
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        [DescriptionRes("Desc_ReportInfo_CanGrow")]
        public bool CanGrow
        {
            set { m_bCanGrow = value; }
            get { return m_bCanGrow; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a <see cref="ReportInfo"/> control can 
        /// shrink its height (CanGrow must be set to false if true) to accommodate data.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [DescriptionRes("Desc_ReportInfo_CanShrink")]
        public bool CanShrink
        {
            set { m_bCanShrink = value; }
            get { return m_bCanShrink; }
        }

        /// <summary>
        /// Written by QuickSave but not by WriteXml, so a value set here does not survive an XML
        /// round trip.
        /// </summary>
        internal SummaryType SummaryType
        {
            get { return m_smType; }
            set { m_smType = value; }
        }
        internal SummaryFunc SummaryFunc
        {
            get { return m_smFunc; }
            set { m_smFunc = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="ReportInfo"/> control prints once per report, once per page on which the report section appears, 
        /// or once for each of a report's associated sets of grouped records.
        /// </summary>
        [DefaultValue(SummaryRunning.None)]
        [DescriptionRes("Desc_ReportInfo_SummaryRunning")]
        [LocalizedCategory("Category_Summary")]
        public SummaryRunning SummaryRunning
        {
            get { return m_smRunning; }
            set { m_smRunning = value; }
        }

        /// <summary>
        /// Gets or sets an expression indicating the group which are associated with the <see cref="ReportInfo"/> control.
        /// </summary>
        [DefaultValue(null)]
        [LocalizedCategory("Category_Summary")]
        [DescriptionRes("Desc_ReportInfo_SummaryGroup")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.SummaryGroupConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        public string SummaryGroup
        {
            get { return m_smGroup; }
            set { m_smGroup = value; }
        }

        #endregion

        #region IControlInternal Members
        /// <summary>
        /// Returning true makes the control eligible for the FlexSize height adjustment below.
        /// </summary>
        bool IControlInternal.SupportsFlexSize() { return true; }

        /// <summary>
        /// Regex match evaluator used only by FlexSize to estimate the width of a run-date token.
        /// Trace for "{RunDateTime:yyyy}": removing the braces leaves "RunDateTime:yyyy", and
        /// Substring(RUNDATETIME.Length - 1) (that is, 11) leaves ":yyyy". The colon is then
        /// dropped and the report's RunDateTime is formatted with "yyyy". For a bare
        /// "{RunDateTime}" the remainder is empty and ToString("") is used.
        /// </summary>
        private string SimRunDateTime(Match m)
        {
            SectionReport rprt = m_theReport as SectionReport;

            string pattern = m.ToString();

            pattern = pattern.Substring(1, pattern.Length - 2); //drop the {} 
            pattern = pattern.Substring(RUNDATETIME.Length - 1); //drop the RunDateTime
            if (pattern.Length > 0)
                return rprt.RunDateTime.ToString(pattern.Substring(1));
            else
                return rprt.RunDateTime.ToString("");
        }

        /// <summary>
        /// Changes size.Height to the measured text height and returns true only when growing or
        /// shrinking is allowed and actually applies. For example, with m_size.Height 0.2 and a
        /// measured height of 0.35, CanGrow gives size.Height 0.35. A measured 0.15 with CanShrink
        /// gives 0.15. A measured 0.15 with only CanGrow leaves the size alone and returns false.
        /// </summary>
        bool IControlInternal.FlexSize(GraphicsCache cache, ref SizeF size)
        {
            // With both options off the height is fixed, so no measuring is done.
            if (!m_bCanGrow && !m_bCanShrink) return false;

            SizeF os;
            if (string.IsNullOrEmpty(Text))
            {
                // An empty text measures as zero height. It can then only shrink the control (to
                // 0) and can never grow it.
                os = SizeF.Empty;
            }
            else
            {
                string SimulatedText = Text;
                // Inside a report header the {PageNumber} token is left as literal text and
                // measured as such. Elsewhere the current page number takes its place.
                if (!(Parent is ReportHeader))
                {
                    int pageno = ((SectionReport)m_theReport).PageNumber;
                    SimulatedText = SimulatedText.Replace(PAGE_N, pageno.ToString());

                }
                // The page total is not known while measuring, so three digits are used as an
                // estimate of its width.
                SimulatedText = SimulatedText.Replace(PAGE_M, "999");
                SimulatedText = Regex.Replace(SimulatedText, "{RunDateTime.*}", SimRunDateTime);

                RText text = new RText(RText.NormalizeLineFeeds(SimulatedText), Font, ForeColor) { MultiLine = m_multiLine };

                // Padding is removed on both sides before wrapping and added back afterwards, so
                // the result is comparable with m_size, which includes the padding.
                os = text.GetParagraphSize(cache, size.Width - PADDING * xMultiplier * 2);
                os.Width += PADDING * xMultiplier * 2;
                os.Height += PADDING * yMultiplier * 2;
            }

            // Grow applies only when the text is taller than the current size, and shrink only
            // when it is not taller. Equal heights count as a shrink, which returns true without
            // changing the value.
            bool rc = (os.Height > m_size.Height && m_bCanGrow) || (os.Height <= m_size.Height && m_bCanShrink);
            if (rc) size.Height = os.Height;
            return rc;
        }
        #endregion

        #region Style Attributes

        /// <summary>
        /// Set/Get the ClassName attribute. By setting this attribute,
        /// a predefined set of CSS style attributes at runtime for <see cref="ReportInfo"/> control.
        /// </summary>
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportClassNameConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [DescriptionRes("Desc_ReportInfo_ClassName")]
        [DefaultValue("Normal")]
        [Category("Appearance")]
        public string ClassName
        {
            get { return m_style.ClassName; }
            // A null value becomes "Normal". The getter reads the proxy rather than _className, so
            // the two match only after this setter or EndInit has run.
            set { _className = (value ?? "Normal"); if (m_style != null) m_style.ClassName = _className; }
        }

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RefreshStyles()
        {
            // Gives the proxy an empty class name and then the original one, instead of assigning
            // the same value once, so the class is set on the proxy afresh.
            String str = ClassName;
            ClassName = String.Empty;
            ClassName = str;
        }
        #endregion
        /// <summary>
        /// Fills in the page number from a bound value. It does nothing when the value is null or
        /// there is no template. Otherwise it restarts from the template, formats any run-date
        /// tokens and replaces {PageNumber}; {PageCount} is left for SetPageMValue.
        /// </summary>
        void IControlInternal.SetDefaultBoundValue(object val)
        {
            if (val == null || formatString == null)
                return;

            m_text = formatString;

            SetDateField();
            m_text = m_text.Replace(PAGE_N, val.ToString());
        }
        /// <summary>
        /// Reports whether a value's TypeCode is one WriteVariantValue can encode, and returns that
        /// code through the out parameter. A null value returns false with TypeCode.Empty. DBNull
        /// is accepted even though only its code is written.
        /// </summary>
        private static bool IsTypeCodeSupported(object Value,out TypeCode typeCode)
        {
            typeCode = TypeCode.Empty;
            if (Value == null)
                return false;

            typeCode = Type.GetTypeCode(Value.GetType());            
            switch (typeCode)
            {
                case TypeCode.DBNull:
                case TypeCode.Boolean:
                case TypeCode.Byte:
                case TypeCode.Char:
                case TypeCode.DateTime:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.SByte:
                case TypeCode.Single:
                case TypeCode.String:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Writes the type code as an Int16 and then the payload in BinaryWriter's native form.
        /// ReadVariantValue must read in exactly this layout.
        /// </summary>
        private void WriteVariantValue(BinaryWriter writer,object val, TypeCode typeCode)
        {
            writer.Write((short)typeCode);
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    writer.Write((bool)val);
                    break;
                case TypeCode.Byte:
                    writer.Write((byte)val);
                    break;
                case TypeCode.Char:
                    writer.Write((char)val);
                    break;
                // A DateTime is stored as seven Int32 parts from year down to millisecond. Its
                // Kind and any ticks finer than a millisecond are not stored, so the value read
                // back can differ by up to one millisecond's worth of ticks.
                case TypeCode.DateTime:
                    DateTime date = (DateTime)val;
                    writer.Write(date.Year);
                    writer.Write(date.Month);
                    writer.Write(date.Day);
                    writer.Write(date.Hour);
                    writer.Write(date.Minute);
                    writer.Write(date.Second);
                    writer.Write(date.Millisecond);
                    break;
                case TypeCode.Decimal:
                    writer.Write((decimal)val);
                    break;
                case TypeCode.Double:
                    writer.Write((double)val);
                    break;
                case TypeCode.Int16:
                    writer.Write((short)val);
                    break;
                case TypeCode.Int32:
                    writer.Write((int)val);
                    break;
                case TypeCode.Int64:
                    writer.Write((long)val);
                    break;
                case TypeCode.SByte:
                    writer.Write((sbyte)val);
                    break;
                case TypeCode.Single:
                    writer.Write((float)val);
                    break;
                case TypeCode.String:
                    writer.Write((string)val);
                    break;
                case TypeCode.UInt16:
                    writer.Write((ushort)val);
                    break;
                case TypeCode.UInt32:
                    writer.Write((uint)val);
                    break;
                case TypeCode.UInt64:
                    writer.Write((ulong)val);
                    break;
                case TypeCode.DBNull:
                // DBNull and Empty consist of the type code only. ReadVariantValue returns
                // DBNull.Value for DBNull and null for Empty.
                case TypeCode.Empty:
                    break;
            }
        }
        /// <summary>
        /// Reads the Int16 type code and then the payload in the order WriteVariantValue wrote it.
        /// Any code without a case, including Empty, returns null.
        /// </summary>
        private object ReadVariantValue(BinaryReader reader)
        {
            TypeCode typeCode = (TypeCode)reader.ReadInt16();
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    return reader.ReadBoolean();
                case TypeCode.Byte:
                    return reader.ReadByte();
                case TypeCode.Char:
                    return reader.ReadChar();
                case TypeCode.DateTime:
                    // The arguments are read from left to right, matching the year, month, day,
                    // hour, minute, second, millisecond write order.
                    return new DateTime(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
                case TypeCode.DBNull:
                    return DBNull.Value;
                case TypeCode.Decimal:
                    return reader.ReadDecimal();
                case TypeCode.Double:
                    return reader.ReadDouble();
                case TypeCode.Int16:
                    return reader.ReadInt16();
                case TypeCode.Int32:
                    return reader.ReadInt32();
                case TypeCode.Int64:
                    return reader.ReadInt64();
                case TypeCode.SByte:
                    return reader.ReadSByte();
                case TypeCode.Single:
                    return reader.ReadSingle();
                case TypeCode.String:
                    return reader.ReadString();
                case TypeCode.UInt16:
                    return reader.ReadUInt16();
                case TypeCode.UInt32:
                    return reader.ReadUInt32();
                case TypeCode.UInt64:
                    return reader.ReadUInt64();
            }
            return null;
        }

        #region XML IO

        /// <exclude/>
        protected override void QuickSave(BinaryWriter binWriter)
        {
            // The base control's state comes first in the stream, and QuickLoad calls
            // base.QuickLoad first to stay aligned with it.
            base.QuickSave(binWriter);

            // Only values that differ from their defaults get a bit. For example, a template "Page
            // {PageNumber}" with an empty style, class Normal and the default summary settings
            // gives TEXT|FORMATSTRING|SUMMARYTYPE = 0x0001|0x0100|0x1000 = 0x1101.
            uint flag = 0;
            if (m_text != null && m_text.Length > 0)
                flag |= (uint)QuickSaveFlags.TEXT;
            string st = m_style.CSSText;
            if (st.Length > 0)
                flag |= (uint)QuickSaveFlags.STYLE;
            string cn = ClassName;
            if (cn != null && cn != "Normal" && cn.Length > 0)
                flag |= (uint)QuickSaveFlags.CLASSNAME;

            // MultiLine is written only when it is false. QuickLoad treats a missing bit as true,
            // and the bool is still written so the layout matches the read side.
            if (!m_multiLine)
                flag |= (uint)QuickSaveFlags.MULTILINE;

            if (formatString != null && formatString.Length > 0)
                flag |= (uint)QuickSaveFlags.FORMATSTRING;
            // Sum is the default that QuickLoad restores when this bit is clear.
            if (m_smFunc != SummaryFunc.Sum)
                flag |= (uint)QuickSaveFlags.SUMMARYFUNC;
            if (m_smGroup != null && m_smGroup.Length > 0)
                flag |= (uint)QuickSaveFlags.SUMMARYGROUP;
            if (m_smRunning != SummaryRunning.None)
                flag |= (uint)QuickSaveFlags.SUMMARYRUNNING;
            if (m_smType != SummaryType.None)
                flag |= (uint)QuickSaveFlags.SUMMARYTYPE;
            // CanGrow, CanShrink, RightToLeft, Calendar and Culture are not part of this binary
            // form. Only WriteXml stores them.
            binWriter.Write(flag);
            if ((flag & (uint)QuickSaveFlags.TEXT) != 0)
                binWriter.Write(m_text);
            if ((flag & (uint)QuickSaveFlags.STYLE) != 0)
                binWriter.Write(st);
            if ((flag & (uint)QuickSaveFlags.CLASSNAME) != 0)
                binWriter.Write(cn);
            if ((flag & (uint)QuickSaveFlags.MULTILINE) != 0)
                binWriter.Write(m_multiLine);
            if ((flag & (uint)QuickSaveFlags.FORMATSTRING) != 0)
                binWriter.Write(formatString);
            // The summary values are written in the order func, type, running, group, which is not
            // the bit order. QuickLoad reads them in the same order, and the two must be changed
            // together.
            if ((flag & ((uint)QuickSaveFlags.SUMMARYFUNC | (uint)QuickSaveFlags.SUMMARYTYPE | (uint)QuickSaveFlags.SUMMARYRUNNING | (uint)QuickSaveFlags.SUMMARYGROUP)) != 0)
            {
                if ((flag & (uint)QuickSaveFlags.SUMMARYFUNC) != 0)
                    binWriter.Write((byte)m_smFunc);
                if ((flag & (uint)QuickSaveFlags.SUMMARYTYPE) != 0)
                    binWriter.Write((byte)m_smType);
                if ((flag & (uint)QuickSaveFlags.SUMMARYRUNNING) != 0)
                    binWriter.Write((byte)m_smRunning);
                if ((flag & (uint)QuickSaveFlags.SUMMARYGROUP) != 0)
                    binWriter.Write(m_smGroup);
            }
        }

        /// <exclude/>
        protected override void QuickLoad(BinaryReader binReader)
        {
            // Every field that has no bit is reset to its default instead of keeping its current
            // value, so loading into an existing instance gives the same result as loading into a
            // new one.
            base.QuickLoad(binReader);

            uint flag = binReader.ReadUInt32();
            if ((flag & (uint)QuickSaveFlags.TEXT) != 0)
                m_text = binReader.ReadString();
            else
                m_text = null;
            // Style is restored through the property and before ClassName, so both values reach
            // the proxy in the same order on every load.
            if ((flag & (uint)QuickSaveFlags.STYLE) != 0)
                Style = binReader.ReadString();
            else
                Style = "";
            if ((flag & (uint)QuickSaveFlags.CLASSNAME) != 0)
                ClassName = binReader.ReadString();
            else
                ClassName = "Normal";
            if ((flag & (uint)QuickSaveFlags.MULTILINE) != 0)
                m_multiLine = binReader.ReadBoolean();
            else
                m_multiLine = true;
            if ((flag & (uint)QuickSaveFlags.FORMATSTRING) != 0)
                formatString = binReader.ReadString();
            else
                formatString = null;
            if ((flag & ((uint)QuickSaveFlags.SUMMARYFUNC | (uint)QuickSaveFlags.SUMMARYTYPE | (uint)QuickSaveFlags.SUMMARYRUNNING | (uint)QuickSaveFlags.SUMMARYGROUP)) != 0)
            {
                if ((flag & (uint)QuickSaveFlags.SUMMARYFUNC) != 0)
                    m_smFunc = (SummaryFunc)binReader.ReadByte();
                else
                    m_smFunc = SummaryFunc.Sum;
                if ((flag & (uint)QuickSaveFlags.SUMMARYTYPE) != 0)
                    m_smType = (SummaryType)binReader.ReadByte();
                else
                    m_smType = SummaryType.None;
                if ((flag & (uint)QuickSaveFlags.SUMMARYRUNNING) != 0)
                    m_smRunning = (SummaryRunning)binReader.ReadByte();
                else
                    m_smRunning = SummaryRunning.None;
                if ((flag & (uint)QuickSaveFlags.SUMMARYGROUP) != 0)
                    m_smGroup = binReader.ReadString();
            }
            else
            {
                // With none of the four summary bits set, all summary settings go back to their
                // defaults.
                m_smType = SummaryType.None;
                m_smFunc = SummaryFunc.Sum;
                m_smRunning = SummaryRunning.None;
                m_smGroup = null;
            }
        }

        /// <summary>
        /// Set/Get the style attribute.
        /// By setting this attribute,you can assign a combination of CSS like style attributes
        /// as follows.
        /// <table border="1">
        ///     <tr><th>Attribute</th><th>Values</th></tr>
        ///     <tr>
        ///     <td>background-color</td>
        ///     <td>Any valid color</td>
        ///     </tr>
        ///     <tr>
        ///         <td>color</td>
        ///         <td>Any valid color</td>
        ///     </tr>
        ///     <tr>
        ///         <td>font-family</td>
        ///         <td>Any font-family.</td>
        ///     </tr>
        ///     <tr>
        ///         <td>font-size</td>
        ///         <td>Any valid font size unit</td>
        ///     </tr>
        ///     <tr>
        ///         <td>font-weight</td>
        ///         <td>normal,bold</td>
        ///     </tr>
        ///     <tr>
        ///         <td>font-style</td>
        ///         <td>normal,italic</td>
        ///     </tr>
        ///     <tr>
        ///         <td>text-align</td>
        ///         <td>left,center,right,justify</td>
        ///     </tr>
        ///     <tr>
        ///         <td>text-decoration</td>
        ///         <td>line-through,overline,underline,none</td>
        ///     </tr>
        ///     <tr>
        ///         <td>text-outline</td>
        ///         <td>on,off</td>
        ///     </tr>
        ///     <tr>
        ///         <td>transparent-color</td>
        ///         <td>Any valid color</td>
        ///     </tr>
        ///     <tr>
        ///         <td>vertical-align</td>
        ///         <td>top,middle,bottom</td>
        ///     </tr>
        ///     <tr>
        ///         <td>white-space</td>
        ///         <td>nowrap,normal,wrap</td>
        ///     </tr>
        /// </table>
        /// </summary>
        /// <example>
        /// The following example shows how to use style attributes to change look-and-feel of the ReportInfo control.
        /// <code>
        /// ReportInfo rpInfo = new ReportInfo();
        /// rpInfo.Style = "background-color:Orange;color:GreenYellow;font-family:consolas;font-size:18pt;font-weight:bolder;font-style:oblique;text-align:right;text-decoration:line-through;vertical-align:bottom;white-space:nowrap";
        /// </code>
        /// </example>
        [Localizable(true)]
        [DescriptionRes("Desc_ReportInfo_Style")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Appearance")]
        public string Style
        {
            // Both accessors go through the proxy's CSS text. The setter only assigns when the
            // text actually differs.
            get { if (m_style != null)return m_style.CSSText; return String.Empty; }
            set
            {
                if (m_style != null)
                {
                    if (m_style.CSSText != value)
                    {
                        m_style.CSSText = value;
                    }
                }
            }
        }

        /// <summary>
        /// Set/Get the forecolor attribute.
        /// Returns the foreground color of this control.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [DescriptionRes("Desc_ReportInfo_ForeColor")]
        [Category("Appearance")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color ForeColor
        {
            // Black is returned only when there is no proxy. Otherwise the colour comes from the
            // proxy's style rule.
            get
            {
                if (m_style != null)
                    return m_style.ForeColor;
                return Color.Black;
            }
            set
            {
                if (m_style == null) return;
                m_style.ForeColor = value;
            }
        }

        /// <summary>
        /// Set/Get the backcolor attribute.
        /// Returns the color of the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DescriptionRes("Desc_ReportInfo_BackColor")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
        [DefaultValue(typeof(Color), "Transparent")]
        [Category("Appearance")]
        public Color BackColor
        {
            // Transparent is the fallback without a proxy, and Draw and Render skip the background
            // fill for Transparent and Empty.
            get
            {
                if (m_style != null)
                    return m_style.BackColor;
                return Color.Transparent;
            }
            set
            {
                if (m_style == null) return;
                m_style.BackColor = value;
            }
        }

        /// <summary>
        /// Set/Get the font attribute.
        /// Gets the font to use when drawing text.
        /// </summary>
        [Category("Appearance")]
        [DescriptionRes("Desc_ReportInfo_Font")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Font Font
        {
            // Returns null when there is no proxy. FlexSize, Draw, Render, CalcCut and CanCut all
            // read Font.
            get
            {
                if (m_style != null)
                    return m_style.Font;
                return null;
            }
            set
            {
                if (m_style == null) return;
                m_style.Font = value;
            }
        }

		/// <summary>
		/// Gets or sets a value indicating whether <see cref="ReportInfo"/> control text is Word-wrapped.
		/// </summary>
		[Obsolete("Do not use this property, use WrapMode instead")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool WordWrap { get { return WrapMode == WrapMode.WordWrap; } set { WrapMode = (value) ? WrapMode.WordWrap : WrapMode.NoWrap; } }

        /// <summary>
        /// Gets or sets a value indicating whether the ReportInfo text is Word-wrapped, non-wrapped or Character-wrapped.
        /// </summary>
        [DescriptionRes("Desc_ReportInfo_WrapMode")]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(WrapMode.WordWrap)]
        public WrapMode WrapMode
        {
            // Maps the proxy's two settings to one value. An explicit NoWrap or CharWrap wrap mode
            // wins. Inherit falls back to white-space, where NoWrap means NoWrap and anything else
            // means WordWrap.
            get
            {
                if (m_style != null)
                {
                    switch (m_style.WrapMode)
                    {
                        case MivoVia.ddWrapModeTypes.NoWrap:
                            return WrapMode.NoWrap;
                        case MivoVia.ddWrapModeTypes.CharWrap:
                            return WrapMode.CharWrap;
                        case MivoVia.ddWrapModeTypes.Inherit:
                            return (m_style.WhiteSpace != ddWhiteSpaceTypes.NoWrap) ? WrapMode.WordWrap : WrapMode.NoWrap;
                        default:
                            return WrapMode.WordWrap;
                    }
                }

                return WrapMode.WordWrap;
            }
            // The setter writes both wrap-mode and white-space, so the getter maps back to the
            // same value. WordWrap is stored as Inherit/Inherit, which the getter reads as
            // WordWrap because white-space is not NoWrap.
            set
            {
                if (m_style != null)
                {
                    switch (value)
                    {
                        case WrapMode.NoWrap:
                            m_style.WhiteSpace = MivoVia.ddWhiteSpaceTypes.NoWrap;
                            m_style.WrapMode = MivoVia.ddWrapModeTypes.NoWrap;
                            break;
                        case WrapMode.CharWrap:
                            m_style.WhiteSpace = MivoVia.ddWhiteSpaceTypes.Inherit;
                            m_style.WrapMode = MivoVia.ddWrapModeTypes.CharWrap;
                            break;
                        case WrapMode.WordWrap:
                        default:
                            m_style.WhiteSpace = MivoVia.ddWhiteSpaceTypes.Inherit;
                            m_style.WrapMode = MivoVia.ddWrapModeTypes.Inherit;
                            break;
                    }
                }
            }
        }
        #region Properties which can't be modified at run time
        /// <exclude/>
        [Category("Appearance")]
        [DescriptionRes("Desc_ReportInfo_VerticalAlignment")]
        [DefaultValue(VerticalTextAlignment.Top)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VerticalTextAlignment VerticalAlignment
        {
            // The proxy holds a CSS vertical-align value, and this property converts it to and
            // from the text-rendering enum.
            get
            {
                if (m_style != null)
                    return VAlignCSSToCanvas(m_style.VerticalAlign);
                return VerticalTextAlignment.Top;
            }
            set
            {
                if (m_style == null)
                    return;
                m_style.VerticalAlign = VAlignCanvasToCSS(value);
            }
        }

        /// <exclude/>
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(TextAlignment.Left)]
        [DescriptionRes("Desc_ReportInfo_Alignment")]
        public TextAlignment Alignment
        {
            // Converts between the proxy's CSS text-align value and the TextAlignment enum used by
            // RText and the page.
            get
            {
                if (m_style != null)
                    return AlignCSSToCanvas(m_style.TextAlign);
                return TextAlignment.Left;
            }
            set
            {
                if (m_style == null)
                    return;
                m_style.TextAlign = AlignCanvasToCSS(value);
            }
        }
        #endregion
        #endregion

        #region IControlInternal Members
        /// <summary>
        /// Moves the proxy to another style sheet, replacing the global sheet the constructor used.
        /// </summary>
        void IControlInternal.SetStyleSheet(MivoVia.StyleSheet sheet)
        {
            m_style.SetStyleSheet(sheet);
        }

        /// <summary>
        /// Designer drawing. The rectangle is kept in report units for the text layout, while
        /// displayRect is its device-pixel form used for the background fill.
        /// </summary>
        void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
        {
            Graphics g = cache.Graphics;
            RectangleF rect = new RectangleF(this.m_location + new SizeF(offsetP), m_size);

            controlSite.ToDeviceF(rect);
            Rectangle displayRect = controlSite.ToDevice(rect);

            if (BackColor != Color.Transparent && BackColor != Color.Empty)
            {
                using (Brush brush = new SolidBrush(BackColor))
                {
                    g.FillRectangle(brush, displayRect);
                }
            }
            // With no template, the control's name is stored as the working text and shown in the
            // designer. Because it is assigned to m_text, Text returns the name afterwards.
            if (m_text == null) m_text = this.Name;

            if (m_text != null)
            {
                RText text = new RText(RText.NormalizeLineFeeds(m_text), Font, ForeColor);
                text.Alignment = Alignment;
                text.VertAlignment = VerticalAlignment;
                text.MultiLine = MultiLine;
                text.WrapMode = WrapMode;
                text.Kinsoku = Kinsoku;
                text.RightToLeft = rightToLeft;

                // Text is laid out inside the padding on every side.
                rect.Inflate(-(PADDING * xMultiplier), -(PADDING * yMultiplier));
                text.FormatText(cache, rect.Width);

                var lines = text.GetLines();
                // A justified single line is drawn left-aligned. The formatted flag is then
                // cleared so that Render lays the text out again with the changed alignment.
                if (lines != null && lines.Length == 1 && text.Alignment == TextAlignment.Justify)
                    text.Alignment = TextAlignment.Left;
                text.m_bFormatted = false;
                text.Render(cache, rect);
            }
        }

        /// <summary>
        /// Moves a proposed cut position (pos, relative to the control's top) to a point where the
        /// text can be split, and returns false when the split is not allowed. Middle-aligned text
        /// is measured with GDI+ in reference pixels. Every other alignment uses the font's line
        /// height.
        /// </summary>
        bool IControlInternal.CalcCut(ref float pos)
        {
            float pad = PADDING * yMultiplier;

            if (VerticalAlignment == VerticalTextAlignment.Middle)
            {
                using (var g = SafeGraphics.CreateReferenceGraphics())
                {
                    float fHdcXRes = g.DpiX;
                    float fHdcYRes = g.DpiY;

                    var sf = (StringFormat)StringFormat.GenericDefault.Clone();
                    sf.LineAlignment = StringAlignment.Center;
                    Region[] reg = new Region[0];
                    if (!string.IsNullOrEmpty(Text))
                    {
                        // The character range covers Text.Length - 1 characters from the start.
                        // Only one range is set, so MeasureCharacterRanges returns at most one
                        // region.
                        sf.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, Text.Length - 1) });
                        reg = g.MeasureCharacterRanges(Text, Font,
                                    RectangleF.FromLTRB(0, 0, Width * fHdcXRes, Height * fHdcYRes), sf);
                    }
                    Region prev = null;
                    if (reg.Length > 0)
                    {
                        var rec = reg[0].GetBounds(g);
                        // If the first measured region already extends past pos (bounds in inches
                        // plus padding), the cut is refused.
                        if ((rec.Bottom / fHdcYRes + pad) > pos) return false;
                        foreach (var region in reg)
                        {
                            rec = region.GetBounds(g);
                            if ((rec.Bottom / fHdcYRes + pad) > pos)
                            {
                                pos = prev.GetBounds(g).Bottom;
                                return true;
                            }
                            prev = region;
                        }
                    }
                    // An empty text, or a region that ends above pos, accepts the cut with pos
                    // unchanged.
                    return true;
                }
            }
            else
            {
                var f = this.Font;
                var ff = f.FontFamily;
                var spaceLen = ff.GetLineSpacing(f.Style);
                var emHeight = f.SizeInPoints;
                // Line height in inches is the font's line spacing divided by its em height in
                // design units, times the point size over 72. For example, a ratio of 1.15 at 12
                // pt gives 1.15 × 12 / 72 ≈ 0.19 in.
                var lineHeight = (spaceLen / (float)ff.GetEmHeight(f.Style)) * (emHeight / 72f);

                var numLines = (int)((pos - pad) / lineHeight);
                // Snaps to the last whole line that fits below the top padding. With a line height
                // of 0.2 and pos - pad = 0.45, numLines is 2 and pos becomes 0.4 + pad. If not
                // even one line fits, the cut moves to 0.
                pos = numLines == 0 ? 0f : (numLines * lineHeight + pad);

                return true;
            }
        }

        /// <summary>
        /// Returns true when pos is below the control or already lies on a line boundary as
        /// computed by CalcCut. With a line height of 0.2, pos = 0.4 + padding passes and pos = 0.5
        /// + padding fails. Any pos that yields zero whole lines snaps to 0, so it passes only when
        /// pos is 0.
        /// </summary>
        bool IControlInternal.CanCut(float pos)
        {
            if (pos > Height)
                return true;

            var f = this.Font;
            var ff = f.FontFamily;
            var spaceLen = ff.GetLineSpacing(f.Style);
            var emHeight = f.SizeInPoints;

            var lineHeight = (spaceLen / (float)ff.GetEmHeight(f.Style)) * (emHeight / 72f);
            // A pos above the padding gives a negative quotient, and the int cast truncates it
            // toward zero, so numLines becomes 0.
            var numLines = (int)((pos - PADDING * yMultiplier) / lineHeight);
            float nPos = numLines == 0 ? 0 : numLines * lineHeight + PADDING * yMultiplier;

            return (System.Math.Abs(nPos - pos) < 0.00001) ? true : false;
        }

        /// <summary>
        /// Writes the slice of the control from startPos to endPos (offsets from the control's top)
        /// to an output page. A startPos above zero means the control was split and this is a
        /// continuation.
        /// </summary>
        void IControlInternal.Render(GraphicsCache cache, Document.Section.Page page, PointF pageOffset, float startPos, float endPos)
        {
            RectangleF bounds = RectangleF.Empty;
            bounds.X = m_location.X + pageOffset.X;
            bounds.Y = m_location.Y + pageOffset.Y + startPos;
            bounds.Width = m_size.Width;
            bounds.Height = endPos - startPos;

            // The bounds recorded with the control info cover only this slice, not the whole
            // control.
            page.ControlInfoBegin(Document.Section.ControlType.ReportInfo, this.Name, bounds);

            // A zero-height control gets no background, even when it has a colour.
            if (BackColor != Color.Transparent && BackColor != Color.Empty && m_size.Height != 0)
            {
                page.BackColor = BackColor;
                page.FillRect(m_location.X + pageOffset.X, m_location.Y + pageOffset.Y + startPos, m_size.Width, endPos - startPos);
            }

            // Run-date tokens are formatted into the working text before drawing. This changes
            // m_text itself, so the tokens are gone for later calls until Reset or FormatString
            // restores the template.
            SetDateField();

            // Null or empty text becomes a single space, so the branch below always runs and
            // DrawText is always called with text.
            if (m_text == null) m_text = " ";
            if (m_text != null && m_text.Length == 0) m_text = " ";
            if (m_text != null && m_text.Length > 0)
            {
                page.TextAngle = 0;
                page.ForeColor = ForeColor;
                page.Font = Font;

                RText text = new RText(RText.NormalizeLineFeeds(m_text), Font, ForeColor);
                text.Alignment = Alignment;
                text.VertAlignment = VerticalAlignment;
                text.MultiLine = MultiLine;
                text.TextAngle = 0;
                text.WrapMode = WrapMode;
                text.Kinsoku = Kinsoku;

                // The layout rectangle covers the whole control, not just this slice, so line
                // breaks match those CalcCut assumed when it chose the split.
                RectangleF bounds2 = new RectangleF(pageOffset.X + m_location.X, pageOffset.Y + m_location.Y, m_size.Width, m_size.Height);
                bounds2.Inflate(-(PADDING * xMultiplier), -(PADDING * yMultiplier));
                text.FormatText(cache, bounds2.Width);

                var lines = text.GetLines();
                if (lines == null)
                    lines = new string[0];

                // In a continuation, the lines that were printed above startPos are dropped.
                // Example: with a line height of 0.2 and startPos 0.45, two lines are dropped and
                // the rectangle moves down by 0.4.
                if (startPos > 0)
                {
                    var f = Font;
                    var ff = f.FontFamily;
                    var spaceLen = ff.GetLineSpacing(f.Style);
                    var emHeight = f.SizeInPoints;
                    var lineHeight = (spaceLen / (float)ff.GetEmHeight(f.Style)) * (emHeight / 72f);

                    var linesToCut = (int)(startPos / lineHeight);

                    // When every line lies above startPos there is nothing left to print, so the
                    // method returns before setting any text attributes on the page.
                    if (linesToCut >= lines.Length)
                        return;

                    var newLen = lines.Length - linesToCut;
                    if (newLen > 0)
                    {
                        var newText = new string[newLen];
                        Array.Copy(lines, linesToCut, newText, 0, newLen);
                        bounds2.Offset(0, linesToCut * lineHeight);
                        lines = newText;
                    }
                    // Height is reduced by what has already been consumed, with the padding given
                    // back, so the remaining lines stay within the slice.
                    bounds2.Height -= startPos - PADDING * yMultiplier;
                }
                // Same single-line justify rule as in Draw, applied through the page's alignment.
                if (lines.Length == 1 && Alignment == TextAlignment.Justify)
                    page.TextAlignment = TextAlignment.Left;
                else
                    page.TextAlignment = Alignment;
                page.VerticalTextAlignment = VerticalAlignment;
                page.RightToLeft = rightToLeft;
                page.WrapMode = WrapMode;
                page.DrawText(lines, bounds2.Left, bounds2.Top, bounds2.Width, bounds2.Height);
            }
        }
        #endregion

        #region XML IO

        /// <exclude/>
        protected override bool WriteXml(XmlElement controlNode)
        {
            if (Name == "txtPF")
            {
                Console.WriteLine("");
            }
            // The type tag is written before the base attributes.
            ARUtils.WriteStringAttr(controlNode, "Type", "AR.ReportInfo");
            if (!base.WriteXml(controlNode))
                return false;

            // Each attribute is written only when it differs from the default that ReadXml sets
            // before reading, so leaving it out still round-trips. The working text and
            // SummaryType/SummaryFunc are not written; ReadXml rebuilds the text from
            // FormatString.
            if (formatString != null)
                ARUtils.WriteStringAttr(controlNode, "FormatString", formatString);

            if (m_multiLine != true)
                ARUtils.WriteBoolAttr(controlNode, "Multiline", m_multiLine);

            if (m_bCanGrow != true)
                ARUtils.WriteBoolAttr(controlNode, "CanGrow", m_bCanGrow);

            if (m_bCanShrink != false)
                ARUtils.WriteBoolAttr(controlNode, "CanShrink", m_bCanShrink);

            if (rightToLeft != false)
                ARUtils.WriteBoolAttr(controlNode, "RightToLeft", rightToLeft);

            if (ClassName != "Normal")
                ARUtils.WriteStringAttr(controlNode, "ClassName", ClassName);

            string st = m_style.CSSText;
            if (st != null && st.Length > 0)
                ARUtils.WriteStringAttr(controlNode, "Style", st);
            if (m_smRunning != SummaryRunning.None)
                ARUtils.WriteI4Attr(controlNode, "SummaryRunning", (int)m_smRunning);
            // A null group means no attribute. ReadXml also starts the group from null.
            if (m_smGroup != null)
                ARUtils.WriteStringAttr(controlNode, "SummaryGroup", m_smGroup);

            if (_calendar != null)
            {
                ARUtils.WriteStringAttr(controlNode, "calendar", _calendar);
            }
            if (_cultureInfo != null)
            {
                // Only the culture name is stored. ReadXml builds a new CultureInfo from that
                // name.
                ARUtils.WriteStringAttr(controlNode, "culture", _cultureInfo.Name);
            }

            return true;
        }

        /// <exclude/>
        protected override bool ReadXml(XmlNode controlNode)
        {

            // When the base read fails, the change notification is still raised before returning
            // false.
            if (!base.ReadXml(controlNode))
            {
                RaiseOnComponentChanged();
                return false;
            }

            // Each field is reset to the same default WriteXml assumes and then overwritten only
            // if its attribute is present.
            m_text = null;
            formatString = null;
            XmlNames.ReadString(controlNode, "FormatString", ref formatString);
            m_multiLine = true;
            XmlNames.ReadBool(controlNode, "Multiline", ref m_multiLine);
            m_bCanGrow = true;
            XmlNames.ReadBool(controlNode, "CanGrow", ref m_bCanGrow);
            m_bCanShrink = false;
            XmlNames.ReadBool(controlNode, "CanShrink", ref m_bCanShrink);
            rightToLeft = false;
            XmlNames.ReadBool(controlNode, "RightToLeft", ref rightToLeft);
            int val = 0;
            m_smRunning = SummaryRunning.None;
            if (XmlNames.ReadInt32(controlNode, "SummaryRunning", ref val))
                m_smRunning = (SummaryRunning)val;
            m_smGroup = null;
            XmlNames.ReadString(controlNode, "SummaryGroup", ref m_smGroup);

            XmlNames.ReadString(controlNode, "calendar", ref _calendar);
            string culture = null;
            _cultureInfo = null;
            if (XmlNames.ReadString(controlNode, "culture", ref culture))
                _cultureInfo = new CultureInfo(culture);

            string className = null;
            XmlNames.ReadString(controlNode, "ClassName", ref className);
            string style = null;
            XmlNames.ReadString(controlNode, "Style", ref style);
            bool backIsTrans = false;
            // BackStyle 1 means an opaque background. It uses BackColor when that attribute exists
            // and white otherwise. Any other BackStyle value, or a missing BackStyle, means
            // transparent.
            if (XmlNames.ReadInt32(controlNode, "BackStyle", ref val))
            {
                if (val == 1)
                {
                    BackColor = Color.White;
                    if (XmlNames.ReadInt32(controlNode, "BackColor", ref val))
                        BackColor = ARUtils.RGBIntToColor(val);
                }
                else
                {
                    BackColor = Color.Transparent;
                    backIsTrans = true;
                }
            }
            else
                BackColor = Color.Transparent;
            // apply class and style here
            ClassName = className;
            if (style != null)
                m_style.CSSText = style;
            // restore transparent settings
            if (backIsTrans)
                BackColor = Color.Transparent;
            // The working text starts from the template so that the Set*Value methods can fill it.
            if (formatString != null)
                m_text = formatString;

            RaiseOnComponentChanged();
            return true;
        }
        #endregion

        /// <summary>
        /// Replaces {PageCount} in the working text after formatting any run-date tokens. A null
        /// value changes nothing. Unlike SetPageNValue it does not require a template.
        /// </summary>
        internal void SetPageMValue(object value)
        {
            if (value == null)
                return;

            SetDateField();

            if (m_text != null)
                m_text = m_text.Replace(PAGE_M, value.ToString());
        }

        /// <summary>
        /// Replaces {PageNumber} in the working text. It returns early when the value, the template
        /// or the working text is null. Because Replace uses up the token, a second page needs
        /// Reset first.
        /// </summary>
        internal void SetPageNValue(object value)
        {
            if (value == null)
                return;

            if (formatString == null)
                return;

            if (m_text == null)
                return;

            SetDateField();
            m_text = m_text.Replace(PAGE_N, value.ToString());
        }
        #region date methdos

        /// <summary>
        /// These token strings are matched exactly, including case and braces. RUNDATETIME has no
        /// closing brace so that it can be followed by ":format".
        /// </summary>
        const string DATE = "{Date";
        const string PAGE_N = "{PageNumber}";
        const string PAGE_M = "{PageCount}";
        const string RUNDATETIME = "{RunDateTime";


        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        [Category("Data")]
        [DescriptionRes("Desc_ReportInfo_Date")]
        [DefaultValue(typeof(DateTime))]
        internal DateTime Date
        {
            // Internal date value, read and written only through this property.
            get { return dateTime; }
            set { dateTime = value; }
        }

        private DateTime dateTime;

        /// <summary>
        /// calendar in which current culture info's date time format is to be changed.
        /// </summary>
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CalendarConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [DefaultValue(null)]
        [DescriptionRes("CalendarPropertyDescription")]
        [Localizable(true)]
        [Category("Data")]
        public string Calendar
        {
            // Calendar name passed to SetCalendar by GetCurrentCulture. Null means no calendar
            // name is given.
            get { return _calendar; }
            set { _calendar = value; }
        }

        private string _calendar;

        /// <summary>
        /// CultureInfo to be used to Format and Render the contents of the report control
        /// </summary>
        [Localizable(true)]
        [DescriptionRes("CulturePropertyDescription")]
        [DefaultValue(null)]
        [Category("Data")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CultureStringConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        public CultureInfo Culture
        {
            get { return _cultureInfo; }
            set
            {
                // Setting the same instance again does nothing. Null clears the culture so that
                // GetCurrentCulture falls back to the report's culture.
                if (value != _cultureInfo)
                {
                    // Neutral cultures such as a bare language with no region are rejected with an
                    // ArgumentException.
                    if (value != null && value.IsNeutralCulture)
                    {
                        throw new ArgumentException(Resources.ERROR_INVALID_CULTURE);
                    }
                    _cultureInfo = value;
                }
            }
        }

        private CultureInfo _cultureInfo;

        /// <summary>
        /// Checks the template rather than the working text, so the answer stays the same after
        /// {PageNumber} has been replaced.
        /// </summary>
        internal bool HasPageNString()
        {
            if (formatString == null)
                return false;
            return (formatString.IndexOf(PAGE_N) != -1);
        }

        /// <summary>
        /// Also checks the template, so it still reports a {PageCount} token after SetPageMValue
        /// has filled it in.
        /// </summary>
        internal bool HasPageMString()
        {
            if (formatString == null)
                return false;
            return (formatString.IndexOf(PAGE_M) != -1);
        }

        /// <summary>
        /// Replaces every "{RunDateTime[:format]}" token in the working text with the report's run
        /// date, one distinct token per loop pass. It returns false if there is no text or no
        /// token, the closing brace is missing, the report is not a SectionReport, or any step
        /// throws. After at least one replacement it returns true once no token remains.
        /// </summary>
        private bool SetDateField()
        {
            string Pattern = null;
            string pat = null; ;
            do
            {
                //1. format an check for a RunDateTime
                try
                {
                    if (m_text == null)
                        return false;

                    string txt = m_text;
                    int Start = txt.IndexOf(RUNDATETIME);
                    if (Start == -1)
                        return false;

                    int End = -1;
                    string substring = null;
                    string subsubstr = txt.Substring(Start);
                    if (Start == -1)
                        return false;

                    // The token ends at the first "}" after its start, so the format cannot itself
                    // contain a closing brace.
                    End = txt.IndexOf("}", Start);

                    if (Start == -1 || End == -1)
                        return false;

                    substring = txt.Substring(Start, End - Start + 1);
                    if (substring == null)
                        return false;

                    Pattern = substring;

                    // Trace for "{RunDateTime:d}": dropping the 12-character prefix leaves ":d}",
                    // removing the brace and trimming leaves ":d", and removing the colon leaves
                    // the format "d". A bare "{RunDateTime}" gives an empty format.
                    substring = substring.Substring(RUNDATETIME.Length);   //eliminate the RunDateTime
                    substring = substring.Replace("}", "").Trim();

                    if (substring.StartsWith(":"))
                        substring = substring.Substring(1);
                    pat = substring;
                }
                catch (Exception)
                {
                    return false;
                }

                //2. do the format
                try
                {
                    if (!(m_theReport is SectionReport))
                        return false;

                    string s = null;
                    if (m_text.IndexOf(RUNDATETIME) != -1 && m_theReport != null)
                    {
                        SectionReport Doc = null;
                        Doc = m_theReport as SectionReport;

                        if (Doc != null)
                        {
                            // Formatting uses the control's own culture and calendar, and Replace
                            // substitutes every copy of this exact token at once.
                            s = DDFormat.Format(Doc.RunDateTime, pat, GetCurrentCulture());
                            m_text = m_text.Replace(Pattern, s);
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            } while (m_text.IndexOf(RUNDATETIME) != -1);

            return true;
        }

        /// <summary>
        /// gets a current CultureInfo from Culture property.
        /// </summary>
        /// <returns>CultureInfo object.</returns>
        private CultureInfo GetCurrentCulture()
        {
            // The culture is chosen in this order: the control's own Culture, then the report's
            // current culture, then the thread's current culture. The Calendar name is then
            // applied to whichever was chosen.
            CultureInfo ci = _cultureInfo;
            if (ci == null)
            {
                if (m_theReport is SectionReport)
                    ci = ((SectionReport)m_theReport).GetCurrentCulture();
            }
            return (ci ?? CultureInfo.CurrentCulture).SetCalendar(_calendar);
        }
#endregion

        /// <summary>
        /// Auto enables kinsoku line-breaking for every wrap mode except CharWrap. Any other
        /// setting enables it only when it is True.
        /// </summary>
        private bool Kinsoku => m_style.Kinsoku == ddKinsokuTypes.Auto ? (WrapMode != WrapMode.CharWrap) : m_style.Kinsoku == ddKinsokuTypes.True;

        /// <summary>
        /// Puts the template back into the working text so the next page or bound value can replace
        /// the tokens again, since the earlier Replace calls removed them.
        /// </summary>
        internal void Reset()
        {
            m_text = formatString;
        }

        #region ISupportInitialize Members

        /// <summary>
        /// Marks the start of a designer initialization batch, so that EndInit runs its one-time
        /// colour conversion again.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            initialized = false;
        }

        void ISupportInitialize.EndInit()
        {
            // Pushes the class name collected during initialization to the proxy.
            m_style.ClassName = _className;
            if (!initialized)
            {
                initialized = true;
                // FromArgb(0, 0, 0) is opaque black with no known-colour name. Color equality also
                // compares that state, so a ForeColor of the named Color.Black does not match and
                // is not changed.
                Color col = Color.FromArgb(0, 0, 0);
                if (ForeColor == col)
                    ForeColor = Color.Empty;
            }
        }

        #endregion
    }
}
