/*
 * Defines a report control that shows text built from a template held in FormatString, in which
 * the tokens {PageNumber}, {PageCount} and {RunDateTime[:format]} are replaced by values. Setting
 * FormatString copies the template into the working text. SetDateField replaces the run-date
 * tokens in that text, and SetPageNValue and SetPageMValue replace the page tokens. Reset copies
 * the template back so the tokens can be replaced again. Appearance properties read and write
 * through a style-sheet rule proxy, while FlexSize, CalcCut and CanCut size the control and split
 * it across pages, and Render draws it. State is saved and loaded in two forms, a flag-driven
 * binary form (QuickSave/QuickLoad) and XML attributes (WriteXml/ReadXml).
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Xml;
using System.ComponentModel.Design;
using System.Globalization;
using System.Text.RegularExpressions;

using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.General;
using DataDynamics.JaldaFen;

using MivoVia;
using DataFormatString = GrapeCity.DataVisualization.Formatting.FormatString;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	///  Class representing ReportInfo control
	/// </summary>
	[DefaultProperty("Text")]
	[DefaultSize(1.0f, 0.2f)]
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(Resources), "Resources.ReportInfo.bmp")]
	[DescriptionRes("Desc_ReportInfo"), DisplayNameFromResource("ReportInfoDisplayName")]
	public sealed class ReportInfo : ARControl, IControlInternal, ISupportInitialize
	{
		#region Member
		/// <summary>
		/// Cleared by BeginInit and set by the first EndInit after it, so the ForeColor adjustment
		/// in EndInit runs once per BeginInit/EndInit pair.
		/// </summary>
		bool initialized = false;
		#endregion

		/// <summary>
		/// One bit per optional field in the binary form: QuickSave clears a bit when its field has
		/// the default value and then skips writing that field, and QuickLoad reads a field only
		/// when its bit is set.
		/// </summary>
		enum QuickSaveFlags : uint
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
			VALUE = 0x2000,
		}

		/// <summary>
		/// Kept apart from the style proxy so EndInit can apply the class name again; the ClassName
		/// setter turns null into "Normal".
		/// </summary>
		string _className = "Normal";
		bool m_multiLine = true;
		/// <summary>
		/// Working text: it starts as the template and has tokens replaced in place, so after
		/// rendering it may no longer contain any tokens.
		/// </summary>
		string m_text;
		string formatString;
		bool rightToLeft;
		bool m_bCanGrow = true;
		bool m_bCanShrink = false;
		/// <summary>
		/// Every appearance property (colors, font, alignment, wrapping, CSS text) is stored here
		/// rather than in fields of the control.
		/// </summary>
		readonly StyleSheetRuleProxy m_style;

		SummaryFunc m_smFunc = SummaryFunc.Sum;
		string m_smGroup = null;
		SummaryRunning m_smRunning = SummaryRunning.None;
		SummaryType m_smType = SummaryType.PageCount;

		const string DATE = "{Date";
		const string PAGE_N = "{PageNumber}";
		const string PAGE_M = "{PageCount}";
		/// <summary>
		/// Has no closing brace because a format may follow the name, as in "{RunDateTime:yyyy}";
		/// SetDateField and SimRunDateTime find the end of the token themselves.
		/// </summary>
		const string RUNDATETIME = "{RunDateTime";

		internal bool IsDateNullAtDesignTime = false;

		private DateTime dateTime;

		private string _calendar;

		private System.Globalization.CultureInfo _cultureInfo;

		[DefaultValue((object)typeof(DateTime))]
		[DescriptionRes("Desc_ReportInfo_Date")]
		[Category("Data")]
		internal DateTime Date
		{
			get
			{
				return dateTime;
			}

			set
			{
				dateTime = value;
			}
		}

		/// <summary>
		/// Gets the name of the standard calendar used by the ReportInfo control.
		/// </summary>
		/// <value>The name of the calendar.</value>
		[DefaultValue(null)]
		[DescriptionRes("CalendarPropertyDescription")]
		[Category("Data")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CalendarConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[Localizable(true)]
		public string Calendar
		{
			// Only stored here; GetCurrentCulture applies it to the culture used for date
			// formatting, and WriteXml saves it as the "calendar" attribute.
			get { return _calendar; }
			set { _calendar = value; }
		}

		/// <summary>
		/// Gets or sets the culture to be used by the ReportInfo control.
		/// </summary>
		/// <value>The culture.</value>
		[DefaultValue(null)]
		[DescriptionRes("CulturePropertyDescription")]
		[Category("Data")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CultureStringConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[Localizable(true)]
		public System.Globalization.CultureInfo Culture
		{
			get { return _cultureInfo; }
			set
			{
				// Assigning the instance already held does nothing. Neutral cultures are rejected,
				// and null clears the value so that GetCurrentCulture falls back to the report's
				// culture.
				if (value != _cultureInfo)
				{
					if (value != null && value.IsNeutralCulture)
						throw new ArgumentException(Resources.ERROR_INVALID_CULTURE);

					_cultureInfo = value;
				}
			}
		}
		#region Properties

		/// <summary>
		///  Gets and sets the bound value.
		/// </summary>
		[DefaultValue("ReportInfo")]
		[DescriptionRes("Desc_ReportInfo_Text")]
		[Category("Data")]
		[Browsable(false)]
		public string Text
		{
			// Read-only and returns the working text, which holds substituted values after
			// rendering rather than the template.
			get { return m_text; }
		}

		/// <summary>
		/// Endocodes how the Text property should display a date and time.
		/// </summary>
		[DefaultValue("")]
		[DescriptionRes("Desc_ReportInfo_FormatString")]
		[Category("Appearance")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFormatStringConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public string FormatString
		{
			get { return formatString; }
			set
			{
				// An empty string is stored as null so that every "is there a template" check
				// tests only for null. The working text is also reset to the raw template, which
				// discards earlier substitutions.
				if (string.IsNullOrEmpty(value))
				{
					value = null;
				}

				formatString = value;
				m_text = value;
			}
		}

		/// <summary>
		///  Indicates if the string is wrapped on multiple lines or a single line.
		/// </summary>
		[DefaultValue(true)]
		[DescriptionRes("Desc_ReportInfo_MultiLine")]
		[Category("Behavior")]
		public bool MultiLine
		{
			get { return m_multiLine; }
			set { m_multiLine = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="T:GcReportInfo"/> is right to left.
		/// </summary>
		/// <value><c>true</c> if right to left; otherwise, <c>false</c>.</value>
		[DefaultValue(false)]
		[DescriptionRes("Desc_ReportInfo_RightToLeft")]
		[Category("Behavior")]
		public bool RightToLeft
		{
			get { return rightToLeft; }
			set { rightToLeft = value; }
		}

		/// <summary>
		/// if the control can grow in order to hold all of the data
		/// </summary>
		[DefaultValue(true)]
		[DescriptionRes("Desc_ReportInfo_CanGrow")]
		[Category("Behavior")]
		public bool CanGrow
		{
			get { return m_bCanGrow; }
			set { m_bCanGrow = value; }
		}

		/// <summary>
		/// determines if the control can shrink in order to fit the data inside.
		/// </summary>
		[DefaultValue(false)]
		[DescriptionRes("Desc_ReportInfo_CanShrink")]
		[Category("Behavior")]
		public bool CanShrink
		{
			get { return m_bCanShrink; }
			set { m_bCanShrink = value; }
		}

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
		/// Gets or sets a value indicating if the ReportInfo will calculate a summary for a group or for the whole report.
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
		/// Gets or sets the name of the the group that the ReportInfo control summarizes.
		/// </summary>
		[DefaultValue(null)]
		[DescriptionRes("Desc_ReportInfo_SummaryGroup")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.SummaryGroupConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[LocalizedCategory("Category_Summary")]
		public string SummaryGroup
		{
			get { return m_smGroup; }
			set { m_smGroup = value; }
		}
		#endregion

		#region Core
		/// <summary>
		/// The style proxy is bound to the global style sheet here, before any style property can
		/// be read; the size matches the DefaultSize attribute of 1 by 0.2.
		/// </summary>
		public ReportInfo()
		{
			m_style = new StyleSheetRuleProxy();
			m_style.SetStyleSheet(SectionReport.GlobalStyleSheet);
			m_size = new SizeF(1.0f, 0.2f);
		}
		#endregion

		#region IControlInternal Members

		bool IControlInternal.SupportsFlexSize()
		{
			return true;
		}

		/// <summary>
		/// Regex callback used by FlexSize. For the match "{RunDateTime:yyyy}", removing the braces
		/// gives "RunDateTime:yyyy", Substring(11) gives ":yyyy" and Substring(1) gives "yyyy". For
		/// "{RunDateTime}" the remainder is empty, so ToString("") uses the default format. It
		/// assumes the report is a SectionReport.
		/// </summary>
		string SimRunDateTime(Match m)
		{
			SectionReport r = m_theReport as SectionReport;
			string fmt = m.ToString();
			fmt = fmt.Substring(1, fmt.Length - 2); //remove the braces
			fmt = fmt.Substring(RUNDATETIME.Length - 1);
			if (fmt.Length > 0)
				return r.RunDateTime.ToString(fmt.Substring(1));
			else
				return r.RunDateTime.ToString("");
		}

		/// <summary>
		/// Measures the text as it would print and changes size.Height only when growing is allowed
		/// and needed, or shrinking is allowed and the text fits. For example, with a height of
		/// 0.2, a measured 0.35 and CanGrow set, size.Height becomes 0.35 and the result is true.
		/// When both flags are off, nothing is measured.
		/// </summary>
		bool IControlInternal.FlexSize(ref SizeF size)
		{
			if (!m_bCanGrow && !m_bCanShrink)
				return false;

			SizeF actual;
			// Empty text measures as zero, so only a control with CanShrink set is adjusted, and
			// its height is set to 0.
			if (string.IsNullOrEmpty(Text))
				actual = SizeF.Empty;
			else
			{
				string txt = Text;
				// In a report header the {PageNumber} token is left in the text as written;
				// elsewhere it is replaced by the report's current page number before measuring.
				if (!(this.Parent is ReportHeader))
				{
					int pageNumber = ((SectionReport)m_theReport).PageNumber;
					txt = txt.Replace(PAGE_N, pageNumber.ToString());
				}

				// The measured text uses "999" in place of {PageCount}, so the height allows for a
				// three-digit count.
				txt = txt.Replace(PAGE_M, "999");

				txt = Regex.Replace(txt, "{RunDateTime.*}", new MatchEvaluator(this.SimRunDateTime));

				// The width available for wrapping is the control width minus the horizontal
				// padding on both sides; that padding and the vertical padding are then added back
				// so the result compares with the full control size.
				actual = TextLayout.Layout(NormalizeLineFeeds(txt), Font, size.Width - PADDING * xMultiplier * 2,
					new TextLayoutParams
					{
						HorizontalAlignment = this.Alignment,
						MultiLine = this.MultiLine,
						WrapMode = this.WrapMode,
						EnableKinsoku = this.Kinsoku,
						IsRtl = this.RightToLeft,
						VerticalAlignment = this.VerticalAlignment
					}).Size;
				actual.Width += PADDING * xMultiplier * 2;
				actual.Height += PADDING * yMultiplier * 2;
			}

			// A control that has CanShrink set and whose text fits exactly is still reported as
			// adjusted, because the test uses <=.
			bool adjusted = (actual.Height > m_size.Height && m_bCanGrow) ||
				(actual.Height <= m_size.Height && m_bCanShrink);
			if (adjusted)
			{
				size.Height = actual.Height;
			}
			return adjusted;
		}
		#endregion

		#region XML Serialization

		/// <summary>
		/// Gets or sets the formatting class and its properties of the ReportInfo.
		/// </summary>
		/// <value></value>
		[DefaultValue("Normal")]
		[DescriptionRes("Desc_ReportInfo_ClassName")]
		[Category("Appearance")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportClassNameConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public string ClassName
		{
			get
			{
				return m_style.ClassName;
			}

			set
			{
				_className = value ?? "Normal";
				if (m_style != null)
				{
					m_style.ClassName = _className;
				}
			}
		}

		/// <summary>
		/// Assigns an empty class name and then the original one, so the proxy resolves the class
		/// again even though the name ends up unchanged; the empty string is not null and so is not
		/// turned into "Normal".
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void RefreshStyles()
		{
			string className = ClassName;
			ClassName = string.Empty;
			ClassName = className;
		}

		//Method to support wizard
		void IControlInternal.SetDefaultBoundValue(object val)
		{
			// Builds the text again from the template, resolves run-date tokens and puts val in
			// place of {PageNumber}. A null value or a missing template leaves the current text as
			// it is.
			if (val == null)
				return;

			if (formatString == null)
				return;

			m_text = formatString;
			this.SetDateField();
			m_text = m_text.Replace(PAGE_N, val.ToString());
		}

		/// <summary>
		/// Accepts the primitive types, decimal, DateTime, string and DBNull, and rejects Object
		/// and Empty. A null value returns false with the type code set to Empty.
		/// </summary>
		bool IsTypeCodeSupported(object Value, out TypeCode typeCode)
		{
			typeCode = TypeCode.Empty;
			if (Value == null)
				return false;

			//get the TypeCode enumeration. Multiple types get mapped to a common typecode.
			typeCode = System.Type.GetTypeCode(Value.GetType());
			switch (typeCode)
			{
				case TypeCode.Empty:
				case TypeCode.Object:
					return false;
				case TypeCode.DBNull:
				case TypeCode.Boolean:
				case TypeCode.Char:
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
				case TypeCode.DateTime:
				case TypeCode.String:
					return true;
			}

			return false;
		}

		/// <summary>
		/// The Int16 type code is written first so ReadVariantValue knows what follows. A DateTime
		/// is stored as seven Int32 parts, so its Kind and any precision below a millisecond are
		/// not kept. DBNull falls to the default branch, so only its code is written.
		/// </summary>
		void WriteVariantValue(BinaryWriter writer, object val, TypeCode typeCode)
		{
			//assumes that IsTypeCodeSupported has been called and the TypeCode returned is valid.
			//we always store the typecode first so that we can figure out how to read the correct
			//value back
			writer.Write((short)typeCode);
			switch (typeCode)
			{
				case TypeCode.Boolean:
					writer.Write((bool)val);
					break;
				case TypeCode.Char:
					writer.Write((char)val);
					break;
				case TypeCode.DateTime:
					DateTime dt = (DateTime)val;
					writer.Write(dt.Year);
					writer.Write(dt.Month);
					writer.Write(dt.Day);
					writer.Write(dt.Hour);
					writer.Write(dt.Minute);
					writer.Write(dt.Second);
					writer.Write(dt.Millisecond);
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
				case TypeCode.Byte:
					writer.Write((byte)val);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Reads the parts in the same order WriteVariantValue writes them; an unknown code returns
		/// null and reads nothing after the code.
		/// </summary>
		object ReadVariantValue(BinaryReader reader)
		{
			//get the typecode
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
					int year = reader.ReadInt32();
					int month = reader.ReadInt32();
					int day = reader.ReadInt32();
					int hour = reader.ReadInt32();
					int min = reader.ReadInt32();
					int sec = reader.ReadInt32();
					int ms = reader.ReadInt32();
					return new DateTime(year, month, day, hour, min, sec, ms);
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
				default:
					return null;
			}
		}

		/// <summary>
		/// Starts with every used bit set and subtracts each bit whose field is at its default.
		/// Subtracting works here because each bit is set exactly once and subtracted at most once.
		/// The field order after the flags must match QuickLoad exactly.
		/// </summary>
		protected override void
				QuickSave(BinaryWriter binWriter)
		{
			base.QuickSave(binWriter);
			// With every bit set, the value is 0x1F93. A control with only a template such as
			// "Page {PageNumber}" and all other fields at their defaults writes 0x0101, meaning
			// TEXT plus FORMATSTRING, followed by those two strings.
			uint flag = (uint)QuickSaveFlags.TEXT

			   | (uint)QuickSaveFlags.STYLE | (uint)QuickSaveFlags.CLASSNAME

				| (uint)QuickSaveFlags.MULTILINE | (uint)QuickSaveFlags.FORMATSTRING

				| (uint)QuickSaveFlags.SUMMARYFUNC | (uint)QuickSaveFlags.SUMMARYTYPE | (uint)QuickSaveFlags.SUMMARYRUNNING | (uint)QuickSaveFlags.SUMMARYGROUP;

			if (m_text == null || m_text.Length == 0)
				flag -= (uint)QuickSaveFlags.TEXT;
			string style = m_style.CSSText;
			if (style.Length == 0)
				flag -= (uint)QuickSaveFlags.STYLE;

			string clsNameToSave = ClassName;
			if (clsNameToSave == null || clsNameToSave == "Normal" || clsNameToSave.Length == 0)
				flag -= (uint)QuickSaveFlags.CLASSNAME;
			// MultiLine defaults to true, so the flag is kept and the value written only when it
			// is false.
			if (m_multiLine)
				flag -= (uint)QuickSaveFlags.MULTILINE;
			if (formatString == null || formatString.Length == 0)
				flag -= (uint)QuickSaveFlags.FORMATSTRING;
			if (m_smFunc == SummaryFunc.Sum)			// SUMMARY_FUNC_SUM
				flag -= (uint)QuickSaveFlags.SUMMARYFUNC;
			if (m_smGroup == null || m_smGroup.Length == 0)
				flag -= (uint)QuickSaveFlags.SUMMARYGROUP;
			if (m_smRunning == SummaryRunning.None)            // SUMMARY_RUNNING_NONE
				flag -= (uint)QuickSaveFlags.SUMMARYRUNNING;
			if (m_smType == SummaryType.None)            // SUMMARY_TYPE_NONE
				flag -= (uint)QuickSaveFlags.SUMMARYTYPE;

			// write out the flags for this data
			binWriter.Write(flag);
			if ((flag & (uint)QuickSaveFlags.TEXT) != 0)
				binWriter.Write(m_text); // write data here

			if ((flag & (uint)QuickSaveFlags.STYLE) != 0)
				binWriter.Write(style);

			if ((flag & (uint)QuickSaveFlags.CLASSNAME) != 0)
				binWriter.Write(clsNameToSave);

			// write multiline
			if ((flag & (uint)QuickSaveFlags.MULTILINE) != 0)
				binWriter.Write(m_multiLine);

			if ((flag & (uint)QuickSaveFlags.FORMATSTRING) != 0)
				binWriter.Write(formatString);

			// The summary fields are written in the order function, type, running, group, which is
			// not the order of their bits; QuickLoad follows this write order.
			if ((flag & ((uint)QuickSaveFlags.SUMMARYFUNC |
				(uint)QuickSaveFlags.SUMMARYGROUP | (uint)QuickSaveFlags.SUMMARYRUNNING |
				(uint)QuickSaveFlags.SUMMARYTYPE)) != 0)
			{
				if ((flag & (uint)QuickSaveFlags.SUMMARYFUNC) != 0)
					binWriter.Write((byte)m_smFunc);

				if ((flag & (uint)QuickSaveFlags.SUMMARYTYPE) != 0)
					binWriter.Write((byte)m_smType);

				if ((flag & (uint)QuickSaveFlags.SUMMARYRUNNING) != 0)
					binWriter.Write((byte)m_smRunning);

				if((flag & (uint)QuickSaveFlags.SUMMARYGROUP) != 0)
					binWriter.Write(m_smGroup);
			}
		}

		/// <summary>
		/// Reads the flags written by QuickSave. Each field whose bit is clear is reset to its
		/// default, so a control loaded again does not keep earlier values. Style is applied before
		/// ClassName.
		/// </summary>
		protected override void
				QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);

			uint flag = binReader.ReadUInt32();
			if ((flag & (uint)QuickSaveFlags.TEXT) != 0)
				m_text = binReader.ReadString();
			else
				m_text = null;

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


			if ((flag & ((uint)QuickSaveFlags.SUMMARYFUNC | (uint)QuickSaveFlags.SUMMARYGROUP |
				(uint)QuickSaveFlags.SUMMARYRUNNING | (uint)QuickSaveFlags.SUMMARYTYPE)) != 0)
			{
				if ((flag & (uint)QuickSaveFlags.SUMMARYFUNC) != 0)
					m_smFunc = (SummaryFunc)binReader.ReadByte();
				else
					m_smFunc = SummaryFunc.Sum;

				if ((flag & (uint)QuickSaveFlags.SUMMARYTYPE) != 0)
					m_smType = (SummaryType)(binReader.ReadByte());
				else
					m_smType = SummaryType.None;

				if ((flag & (uint)QuickSaveFlags.SUMMARYRUNNING) != 0)
					m_smRunning = (SummaryRunning)binReader.ReadByte();
				else
					m_smRunning = SummaryRunning.None;

				if((flag & (uint)QuickSaveFlags.SUMMARYGROUP) != 0)
					m_smGroup = binReader.ReadString();
			}
			else
			{
				m_smType = SummaryType.None;
				m_smFunc = SummaryFunc.Sum;
				m_smRunning = SummaryRunning.None;
				m_smGroup = null;
			}
		}
		#endregion

		#region properties of Style

		/// <summary>
		///  Gets and sets the CSS text.
		/// </summary>
		[Localizable(true)]
		[DescriptionRes("Desc_ReportInfo_Style")]
		[Category("Appearance")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string Style
		{
			// The setter assigns the CSS text only when it differs from the current text.
			get
			{
				if (m_style != null)
					return m_style.CSSText;
				return string.Empty;
			}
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
		///  Gets and sets the foreground color.
		/// </summary>
		[DefaultValue(typeof(Color), "Black")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_ReportInfo_ForeColor")]
		[Category("Appearance")]
		public Color ForeColor
		{
			get
			{
				if (m_style != null)
					return m_style.ForeColor;
				return Color.Black;
			}
			set
			{
				if (m_style == null)
					return;
				m_style.ForeColor = value;
			}
		}

		/// <summary>
		///  Gets and sets the background color.
		/// </summary>
		[DefaultValue(typeof(Color), "Transparent")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_ReportInfo_BackColor")]
		[Category("Appearance")]
		public Color BackColor
		{
			get
			{
				if (m_style != null)
					return m_style.BackColor;
				return Color.Transparent;
			}
			set
			{
				if (m_style == null)
					return;
				m_style.BackColor = value;
			}
		}

		/// <summary>
		///  Gets and sets the font of text displayed.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_ReportInfo_Font")]
		[Category("Appearance")]
		public Font Font
		{
			get
			{
				if (m_style != null)
					return m_style.Font;
				return null;
			}
			set
			{
				if (m_style != null)
					m_style.Font = value;
			}
		}

		///<summary>
		///Gets or sets a value that indicates whether the text control wraps words.
		///</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DefaultValue(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete("Do not use this property, use WrapMode instead")]
		public bool WordWrap
		{
			// True maps to WordWrap and false to NoWrap; reading returns true only for WordWrap,
			// so CharWrap reads as false.
			get
			{
				return WrapMode == WrapMode.WordWrap;
			}
			set
			{
				WrapMode = value ? WrapMode.WordWrap : WrapMode.NoWrap;
			}
		}
		///<summary>
		///Specifies the wrapping mode to be used when rendering a text control.
		///</summary>
		[DefaultValue(WrapMode.WordWrap)]
		[DescriptionRes("Desc_ReportInfo_WrapMode")]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WrapMode WrapMode
		{
			// The proxy's Inherit wrap mode means word wrap unless white-space is NoWrap. Because
			// the setter writes both WhiteSpace and WrapMode, each of the three values reads back
			// as it was set.
			get
			{
				if (m_style != null)
				{
					switch (m_style.WrapMode)
					{
						case ddWrapModeTypes.NoWrap:
							return WrapMode.NoWrap;
						case ddWrapModeTypes.CharWrap:
							return WrapMode.CharWrap;
						case ddWrapModeTypes.Inherit:
							if (m_style.WhiteSpace == ddWhiteSpaceTypes.NoWrap)
								return WrapMode.NoWrap;
							return WrapMode.WordWrap;
						default:
							return WrapMode.WordWrap;
					}
				}
				return WrapMode.WordWrap;
			}
			set
			{
				if (m_style != null)
				{
					switch (value)
					{
						case WrapMode.NoWrap:
							m_style.WhiteSpace = ddWhiteSpaceTypes.NoWrap;
							m_style.WrapMode = ddWrapModeTypes.NoWrap;
							break;
						case WrapMode.CharWrap:
							m_style.WhiteSpace = ddWhiteSpaceTypes.Inherit;
							m_style.WrapMode = ddWrapModeTypes.CharWrap;
							break;
						case WrapMode.WordWrap:
							m_style.WhiteSpace = ddWhiteSpaceTypes.Inherit;
							m_style.WrapMode = ddWrapModeTypes.Inherit;
							break;
						default:
							m_style.WhiteSpace = ddWhiteSpaceTypes.Inherit;
							m_style.WrapMode = ddWrapModeTypes.Inherit;
							break;
					}
				}
			}
		}

		///<summary>
		///Gets or sets the vertical alignment of the ReportInfo control.
		///</summary>
		[DefaultValue(VerticalTextAlignment.Top)]
		[DescriptionRes("Desc_ReportInfo_VerticalAlignment")]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VerticalTextAlignment VerticalAlignment
		{
			get
			{
				if (m_style != null)
				{
					return VAlignCSSToCanvas(m_style.VerticalAlign);
				}
				return VerticalTextAlignment.Top;
			}
			set
			{
				if (m_style == null)
					return;
				m_style.VerticalAlign = VAlignCanvasToCSS(value);
			}
		}

		///<summary>
		///Gets or sets the alignment of text in the ReportInfo control.
		///</summary>
		[DefaultValue(TextAlignment.Left)]
		[DescriptionRes("Desc_ReportInfo_Alignment")]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextAlignment Alignment
		{
			get
			{
				if (m_style != null)
				{
					return AlignCSSToCanvas(m_style.TextAlign);
				}
				return TextAlignment.Left;
			}
			set
			{
				if (m_style == null)
					return;
				m_style.TextAlign = AlignCanvasToCSS(value);
			}
		}


		void IControlInternal.SetStyleSheet(MivoVia.StyleSheet sheet)
		{
			m_style.SetStyleSheet(sheet);
		}

		#endregion

		#region Cut
		/// <summary>
		/// Finds a page break at a whole line. pos is the proposed break offset inside the control,
		/// and line counts the full lines that fit above it after the top offset and margin. For
		/// example, with no offset, a margin of 0.02 and a line height of 0.2, pos 0.5 gives 2.4,
		/// truncated to 2, so pos moves up to 0.42 and the result is true.
		/// </summary>
		bool IControlInternal.CalcCut(ref float pos)
		{
			float marginHeight = yMultiplier / 72f;
			float topOffset = 0f;
			// For middle alignment the text starts lower by half of the unused height, so the line
			// grid is shifted by that offset.
			if (VerticalAlignment == VerticalTextAlignment.Middle)
			{
				TextLayoutParams paraPara = new TextLayoutParams
				{
					HorizontalAlignment = this.Alignment,
					MultiLine = this.MultiLine,
					WrapMode = this.WrapMode,
					EnableKinsoku = this.Kinsoku,
					IsRtl = this.RightToLeft,
					VerticalAlignment = this.VerticalAlignment
				};
				SizeF txtSize = TextLayout.Layout(NormalizeLineFeeds(Text), Font, m_size.Width - xMultiplier / 72f * 2, paraPara).Size;
				topOffset = (m_size.Height - marginHeight * 2 - txtSize.Height) / 2;
			}
			float rlh = ARControl.CalcLineHeight(Font, 0);

			int line = (int)((pos - topOffset - marginHeight) / rlh);
			if (line <= 0)
			{    // Control needs to be pushed to next page
				pos = 0f;
				return false;
			}
			// cross the page, find the break place
			pos = topOffset + line * rlh + marginHeight;
			return true;
		}

		bool IControlInternal.CanCut(float pos)
		{
			if (pos > Height)
				return true;
			float rlh = CalcLineHeight(Font, 0);
			int line = (int)((pos - PADDING * yMultiplier) / rlh);
			float p;
			if (line == 0)
				p = 0;
			else
				p = line * rlh + PADDING * yMultiplier;
			if (Math.Abs(p - pos) < 0.00001)
				return true;
			return false;
		}
		#endregion

		#region Render
		protected override ControlType ControlType
		{
			get
			{
				return ControlType.ReportInfo;
			}
		}

		/// <summary>
		/// Returns the slice of the control from startPos to endPos shifted by the page offset; its
		/// height is the slice length, not the control height.
		/// </summary>
		protected override RectangleF GetControlBounds(PointF pageOffset, float startPos, float endPos)
		{
			RectangleF bounds = RectangleF.Empty;
			bounds.X = m_location.X + pageOffset.X;
			bounds.Y = m_location.Y + pageOffset.Y + startPos;
			bounds.Width = m_size.Width;
			bounds.Height = endPos - startPos;
			return bounds;
		}
		/// <summary>
		/// Draws the slice of the control from startPos to endPos. Run-date tokens are resolved
		/// into the working text on every call, and empty text becomes a single space so the layout
		/// still yields one line.
		/// </summary>
		void IControlInternal.Render(DrawCanvas page, PointF pageOffset, float startPos, float endPos)
		{
			if (BackColor != Color.Transparent && BackColor != Color.Empty)
			{
				// A zero-height control has no fill, even when the background is visible.
				if (m_size.Height != 0)
				{
					page.BackColor = BackColor;
					page.FillRect(m_location.X + pageOffset.X, m_location.Y + pageOffset.Y + startPos,
						m_size.Width, endPos - startPos);
				}
			}

			this.SetDateField();

			if (string.IsNullOrEmpty(m_text))
				m_text = " ";

			page.TextAngle = 0;
			page.ForeColor = ForeColor;
			page.Font = Font;
			TextLayoutParams paraPara = new TextLayoutParams
			{
				HorizontalAlignment = this.Alignment,
				MultiLine = this.MultiLine,
				WrapMode = this.WrapMode,
				EnableKinsoku = this.Kinsoku,
				IsRtl = this.rightToLeft,
				VerticalAlignment = this.VerticalAlignment
			};
			RectangleF rc = new RectangleF(pageOffset.X + m_location.X, pageOffset.Y + m_location.Y, m_size.Width, m_size.Height);
			rc.Inflate(-(PADDING * xMultiplier), -(PADDING * yMultiplier));
			string[] lines = TextLayout.Layout(NormalizeLineFeeds(m_text), Font, m_size.Width - PADDING * xMultiplier * 2, paraPara).Strings;
			// startPos gives the lines already drawn on earlier pages. For example, startPos 0.4
			// with a line height of 0.2 gives rem 2, so out of 5 lines the last 3 are drawn and
			// the rectangle moves down by 0.4. When rem equals the line count, nothing is left to
			// draw.
			if (startPos > 0)
			{
				// partial rendering of the control on subsequent pages
				float h = CalcLineHeight(Font, 0);
				int rem = (int)(startPos / h);
				if (rem == lines.Length)
					return;

				int lineCount = lines.Length - rem;
				if (lineCount > 0)
				{
					string[] rlines = new string[lineCount];
					Array.Copy(lines, rem, rlines, 0, lineCount);
					rc.Offset(0, rem * h);
					lines = rlines;
				}
				rc.Height -= startPos - PADDING * yMultiplier;
			}
			// If there is only one line and Justify alignment, then convert to Left.
			if (lines.Length == 1 && Alignment == TextAlignment.Justify)
				page.TextAlignment = TextAlignment.Left;
			else
				page.TextAlignment = Alignment;
			page.VerticalTextAlignment = VerticalAlignment;
			page.RightToLeft = rightToLeft;
			page.WrapMode = WrapMode;
			page.DrawText(lines, rc.Left, rc.Top, rc.Width, rc.Height);
		}
		#endregion

		#region XML Methods
		/// <summary>
		/// The type attribute is written before the base attributes. Only values that differ from
		/// their defaults are written, and ReadXml sets those same defaults before reading.
		/// </summary>
		protected override bool WriteXml(XmlElement controlNode)
		{
			if (this.Name == "txtPF")
				System.Console.WriteLine("");

			ARUtils.WriteStringAttr(controlNode, "Type", "AR.ReportInfo");

			if (base.WriteXml(controlNode) == false)
				return false;

			// write out the member data
			if (formatString != null)
				ARUtils.WriteStringAttr(controlNode, "FormatString", formatString);
			if (m_multiLine == false)
				ARUtils.WriteBoolAttr(controlNode, "Multiline", m_multiLine);
			if (m_bCanGrow == false)
				ARUtils.WriteBoolAttr(controlNode, "CanGrow", m_bCanGrow);
			if (m_bCanShrink != false)
				ARUtils.WriteBoolAttr(controlNode, "CanShrink", m_bCanShrink);
			if (rightToLeft != false)
				ARUtils.WriteBoolAttr(controlNode, "RightToLeft", rightToLeft);
            if (ClassName != "Normal")
                ARUtils.WriteStringAttr(controlNode, "ClassName", ClassName);

            string style = m_style.CSSText;
			if (style != null && style.Length != 0)
				ARUtils.WriteStringAttr(controlNode, "Style", style);

			// write out summary members
			if (m_smRunning != SummaryRunning.None)
				ARUtils.WriteI4Attr(controlNode, "SummaryRunning", (int)m_smRunning);
			if (m_smGroup != null)
				ARUtils.WriteStringAttr(controlNode, "SummaryGroup", m_smGroup);
			if (this._calendar != null)
				ARUtils.WriteStringAttr(controlNode, "calendar", this._calendar);
			// The culture is saved by its name, and ReadXml creates it again from that name.
			if (this._cultureInfo != null)
				ARUtils.WriteStringAttr(controlNode, "culture", this._cultureInfo.Name);
			return true;
		}

		/// <summary>
		/// Each field is set to its default before its attribute is read, so an absent attribute
		/// leaves the default. RaiseOnComponentChanged is called on both the failure path and the
		/// success path.
		/// </summary>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				this.RaiseOnComponentChanged();
				return false;
			}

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

			int value = 0;
			m_smRunning = SummaryRunning.None;
			// value is reused for BackStyle and BackColor later on, so it is only meaningful right
			// after a successful read.
			if (XmlNames.ReadInt32(controlNode, "SummaryRunning", ref value))
				m_smRunning = (SummaryRunning)value;

			m_smGroup = null;
			XmlNames.ReadString(controlNode, "SummaryGroup", ref m_smGroup);

			XmlNames.ReadString(controlNode, "calendar", ref _calendar);

			string culture = null;
			_cultureInfo = null;
			if (XmlNames.ReadString(controlNode, "culture", ref culture))
			{
				_cultureInfo = new CultureInfo(culture);
			}

			string clas = null;
			XmlNames.ReadString(controlNode, "ClassName", ref clas);

			string style = null;
			XmlNames.ReadString(controlNode, "Style", ref style);

			bool transparent = false;
			// A BackStyle of 1 means opaque, with White used unless a BackColor attribute is
			// present. Any other BackStyle means transparent, and so does a missing BackStyle.
			if (XmlNames.ReadInt32(controlNode, "BackStyle", ref value))
			{
				if (value == 1)
				{
					BackColor = Color.White;
					if (XmlNames.ReadInt32(controlNode, "BackColor", ref value))
						BackColor = ARUtils.RGBIntToColor(value);
				}
				else
				{
					BackColor = Color.Transparent;
					transparent = true;
				}
			}
			else
				BackColor = Color.Transparent;

			// The class name is applied after the background color has been set, and a null class
			// becomes "Normal".
			ClassName = clas;

			if (style != null)
				m_style.CSSText = style;
			// Applying the class name and CSS text can change the background, so transparency read
			// from BackStyle is applied once more at the end.
			if (transparent)
				BackColor = Color.Transparent;

			// The working text starts as the template; it stays null when there is no template.
			if (formatString != null)
			{
				m_text = formatString;
			}

			this.RaiseOnComponentChanged();
			return true;
		}
		#endregion

		#region Field

		/// <summary>
		/// Resolves run-date tokens and then puts value in place of every {PageCount}. Unlike
		/// SetPageNValue, it needs only the working text, not a template.
		/// </summary>
		internal void SetPageMValue(object value)
		{
			if (value == null)
				return;

			SetDateField();
			if (m_text != null)
				this.m_text = this.m_text.Replace(PAGE_M, value.ToString());
		}

		/// <summary>
		/// Puts value in place of every {PageNumber} after resolving run-date tokens. It does
		/// nothing when value, the template or the working text is null.
		/// </summary>
		internal void SetPageNValue(object value)
		{
			if (value == null)
				return;

			if (this.formatString == null)
				return;

			if (m_text == null)
				return;

			SetDateField();

			m_text = this.m_text.Replace(PAGE_N, value.ToString());
		}

		/// <summary>
		/// Checks the template rather than the working text, so the answer stays true after the
		/// token has been replaced.
		/// </summary>
		internal bool HasPageNString()
		{
			if (this.formatString == null)
				return false;

			if (this.formatString.IndexOf(PAGE_N) != -1)
				return true;
			else
				return false;
		}

		internal bool HasPageMString()
		{
			if (this.formatString == null)
				return false;

			if (this.formatString.IndexOf(PAGE_M) != -1)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Each pass takes the first "{RunDateTime" and the next "}", extracts the format after the
		/// name and an optional colon, formats the report's run time with the control's culture,
		/// and replaces every copy of that exact token. For example, "{RunDateTime:d}" gives ":d}",
		/// then ":d", then "d". The loop ends when no token remains; it returns false when there is
		/// no token, no closing brace or no SectionReport, or when an exception occurs.
		/// </summary>
		private bool SetDateField()
		{
			string fdStr = null;
			string fmtStr = null;
			do
			{
				try
				{
					if (this.m_text == null)
						return false;
					string txt = this.m_text;

					int sp = txt.IndexOf(RUNDATETIME);
					if (sp == -1)
					{
						return false;
					}

					int ep = -1;
					string fd = null;

					fd = txt.Substring(sp);
					if (sp == -1)
					{
						return false;
					}
					ep = txt.IndexOf("}", sp);
					if (sp == -1 || ep == -1)
					{
						return false;
					}

					fd = txt.Substring(sp, (ep - sp) + 1);
					if (fd == null)
					{
						return false;
					}

					fdStr = fd;
					fd = fd.Substring(RUNDATETIME.Length);
					fd = fd.Replace("}", "").Trim();
					if (fd.StartsWith(":"))
						fd = fd.Substring(1);
					fmtStr = fd;
				}
				catch (Exception)
				{
					return false;
				}

				try
				{
					string val = null;
					// With no SectionReport attached the token cannot be replaced, so the text is
					// left as it is.
					if (!(this.m_theReport is SectionReport))
						return false;
					if (this.m_text.IndexOf(RUNDATETIME) != -1 && this.m_theReport != null)
					{
						SectionReport r = this.m_theReport as SectionReport;
						if (r != null)
						{
							val = DDFormat.Format(r.RunDateTime, fmtStr, GetCurrentCulture());
							m_text = m_text.Replace(fdStr, val);
						}
					}
				}
				catch (Exception)
				{
					return false;
				}
			} while (this.m_text.IndexOf(RUNDATETIME) != -1);

			return true;
		}

		/// <summary>
		/// Uses the control's own culture first, then the report's culture, then the current thread
		/// culture, and applies the calendar name to whichever one is chosen.
		/// </summary>
		private System.Globalization.CultureInfo GetCurrentCulture()
		{
			System.Globalization.CultureInfo currentAssignedCulture = _cultureInfo;

			if (currentAssignedCulture == null && this.m_theReport is SectionReport)
			{
				currentAssignedCulture = ((SectionReport)this.m_theReport).GetCurrentCulture();
			}

			return (currentAssignedCulture ?? System.Globalization.CultureInfo.CurrentCulture).SetCalendar(this._calendar);
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Kinsoku
		{
			// An explicit True or False in the style wins; in the Auto state, kinsoku line
			// breaking is on except when the wrap mode is CharWrap.
			get
			{
				if (m_style.Kinsoku != ddKinsokuTypes.Auto)
					return m_style.Kinsoku == ddKinsokuTypes.True;

				return WrapMode != GrapeCity.QuaveRen.Document.Section.WrapMode.CharWrap;
			}
		}

		/// <summary>
		/// Restores the template so the page and date tokens can be replaced again with new values.
		/// </summary>
		internal void Reset()
		{
			m_text = this.formatString;
		}

		#endregion

		#region ISupportInitialize implementation

		void ISupportInitialize.BeginInit()
		{
			initialized = false;
		}

		/// <summary>
		/// Applies the stored class name to the proxy. On the first EndInit after BeginInit, a
		/// ForeColor equal to opaque black built from ARGB values is cleared to Color.Empty.
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			m_style.ClassName = _className;
			// check color, which isn't set by m_style.ClassName = via _className
			if(!initialized)
			{
				initialized = true;
				Color color  = System.Drawing.Color.FromArgb(0, 0, 0);

				if (this.ForeColor == color)
				{
					this.ForeColor = Color.Empty; // otherwise it will be set to Color.Black
				}
			}
		}
		#endregion
	}
}
