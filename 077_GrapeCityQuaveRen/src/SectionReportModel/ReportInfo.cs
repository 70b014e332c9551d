/*
 * Shows a format string whose page number, page count and run date/time tokens are filled in while
 * the report is laid out. formatString holds the template and m_text the working text: Reset, the
 * FormatString setter, SetDefaultBoundValue and ReadXml copy the template back into m_text.
 * SetPageNValue, SetPageMValue and SetDateField then replace tokens in m_text in place. FlexSize
 * measures a provisional copy of the text to grow or shrink the control, CalcCut and CanCut snap
 * page breaks to line boundaries, and Render draws only the lines below the break. Appearance
 * properties read and write the shared style proxy m_style, and state persists through
 * QuickSave/QuickLoad flags and XML attributes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using TorriVia = MivoVia;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.General;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Resources;
using GrapeCity.QuaveRen.Printing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// This class represents a report information object, such as a page number.
	/// </summary>
	/// <remarks>
	/// The following is an example of the text you can place in the
	/// <see cref="ReportInfo.FormatString">ReportInfo.FormatString</see> property
	/// to have the proper data replace the placeholder.
	/// <para><code>
	/// {Date MMM dd yyyy} will be replaced with the current date
	/// {Runtime HH:mm:ss} will be replaced with the time the report was run
	/// {PageNumber} will be replaced with the current page number
	/// {PageCount} will be replaced with the total number of pages
	/// </code></para>
	/// </remarks>
	[ToolboxBitmap(typeof(Resources), "Resources.ReportInfo.bmp")]
	[DescriptionRes("Desc_ReportInfo")]
	[DefaultProperty("Text")]
	[ToolboxItem(false)]
	[DefaultSize(1, 0.2f)]
	[DisplayNameFromResource("ReportInfoDisplayName")]
	sealed public class ReportInfo : ARControl, IControlInternal, ISupportInitialize
	{
		#region Public Members
		/// <summary>
		/// Resets the report info as if it was never rendered
		/// </summary>
		internal void Reset()
		{
			// Drops every substitution made so far by going back to the raw template; when no
			// format string is set the text becomes null.
			m_text = formatString;
		}

		/// <summary>
		/// Gets the report information text.
		/// </summary>
		[DescriptionRes("Desc_ReportInfo_Text"),
		Category("Data"), Browsable(false), DefaultValue("ReportInfo")]
		public string Text
		{
			// Returns the working text, so after layout it may already hold numbers and dates
			// instead of the tokens.
			get { return m_text; }
		}

		/// <summary>
		/// Gets or sets the report information format string.
		/// </summary>
		[Category("Appearance")]
		[DescriptionRes("Desc_ReportInfo_FormatString")]
		[DefaultValue("")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFormatStringConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public string FormatString
		{
			get { return formatString; }
			set
			{
				// Empty is stored as null, so every formatString == null check (SetPageNValue,
				// HasPageNString, WriteXml) treats an empty template as no template.
				if (string.IsNullOrEmpty(value))
					value = null;
				formatString = value;

				// Assigning a template also resets the working text to it, discarding any tokens
				// already replaced.
				m_text = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the report Info should support multiple lines of text.
		/// </summary>
		[Category("Behavior")]
		[DescriptionRes("Desc_ReportInfo_MultiLine")]
		[DefaultValue(true)]
		public bool MultiLine
		{
			get { return m_multiLine; }
			set { m_multiLine = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the report info should display text right to left.
		/// </summary>
		[DefaultValue(false),
		Category("Behavior"),
		DescriptionRes("Desc_ReportInfo_RightToLeft")]
		public bool RightToLeft
		{
			get { return rightToLeft; }
			set { rightToLeft = value; }
		}

		/// <summary>
		/// Gets or sets whether the report info should grow if necessary to expand all the text.
		/// </summary>
		[Category("Behavior"), DefaultValue(true)]
		[DescriptionRes("Desc_ReportInfo_CanGrow")]
		public bool CanGrow
		{
			get { return m_bCanGrow; }
			set { m_bCanGrow = value; }
		}

		/// <summary>
		/// Gets or sets whether the report info should shrink if possible to collapse all the text.
		/// </summary>
		[Category("Behavior"),
		DefaultValue(false),
		DescriptionRes("Desc_ReportInfo_CanShrink")]
		public bool CanShrink
		{
			get { return m_bCanShrink; }
			set { m_bCanShrink = value; }
		}
		#endregion

		#region Constructor Functions
		/// <summary>
		/// Creates a new instance of the ReportInfo control.
		/// </summary>
		public ReportInfo()
		{
			// The proxy is bound to the global style sheet before any appearance property is read;
			// font, colors, alignment and wrapping all live in it rather than in fields.
			m_style = new TorriVia.StyleSheetRuleProxy();
			m_style.SetStyleSheet(SectionReport.GlobalStyleSheet);
			// Matches the DefaultSize attribute of 1 by 0.2.
			m_size.Width = 1f;
			m_size.Height = 0.2f;
		}
		#endregion
		#region SummaryReport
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
		/// Gets or sets the report info's summary type when in a GroupHeader or GroupFooter.
		/// </summary>
		[DescriptionRes("Desc_ReportInfo_SummaryRunning"),
		LocalizedCategory("Category_Summary"),
		DefaultValue(SummaryRunning.None)]
		public SummaryRunning SummaryRunning
		{
			get { return m_smRunning; }
			set { m_smRunning = value; }
		}

		/// <summary>
		/// Gets or sets the group level at which a grouped summary calculation is reset
		/// or the whole report for an overall summary calculation.
		/// </summary>
		[DescriptionRes("Desc_ReportInfo_SummaryGroup"),
		LocalizedCategory("Category_Summary"),
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.SummaryGroupConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
		DefaultValue(null)]
		public string SummaryGroup
		{
			get { return m_smGroup; }
			set { m_smGroup = value; }
		}

		bool IControlInternal.SupportsFlexSize()
		{
			// Always opts in to flexible sizing; FlexSize decides per call whether the height
			// actually changes.
			return true;
		}

		/// <summary>
		/// MatchEvaluator for FlexSize. For the match "{RunDateTime:yyyy}" the braces are stripped
		/// to "RunDateTime:yyyy", the first 11 characters are dropped to leave ":yyyy", and the
		/// first remaining character is dropped, so "yyyy" is the format. "{RunDateTime}" leaves an
		/// empty string and formats with the default pattern. m_theReport is cast with as, so it is
		/// expected to be a SectionReport here.
		/// </summary>
		string SimRunDateTime(Match m)
		{
			const string strRunDateTime = "{RunDateTime";
			SectionReport rpt = m_theReport as SectionReport;
			string str = m.ToString();
			str = str.Substring(1, str.Length - 2);
			str = str.Substring(strRunDateTime.Length - 1);
			if (str.Length > 0)
				return rpt.RunDateTime.ToString(str.Substring(1));
			else
				return rpt.RunDateTime.ToString("");
		}

		/// <summary>
		/// Returns false and leaves size untouched unless CanGrow or CanShrink is set. Otherwise it
		/// measures a provisional copy of the text inside size.Width minus padding on both sides,
		/// then adds that padding back to both dimensions. m_text itself is not changed here.
		/// </summary>
		bool IControlInternal.FlexSize(GraphicsCache cache, ref SizeF size)
		{
			if (!m_bCanGrow && !m_bCanShrink)
				return false;
			SizeF sz;
			if (String.IsNullOrEmpty(Text))
			{
				sz = SizeF.Empty;
			}
			else
			{
				string NewText = Text;

				// Inside a report header the page number token is not replaced, so it is measured
				// as its literal text.
				if (!(this.Parent is ReportHeader))
				{
					int n = ((SectionReport)m_theReport).PageNumber;
					NewText = NewText.Replace(PAGE_N, n.ToString());
				}

				// The page count is measured as three digits wide.
				NewText = NewText.Replace(PAGE_M, "999");
				// The pattern is greedy, and . does not cross line breaks. A match therefore runs
				// from the token to the last } on that line.
				NewText = System.Text.RegularExpressions.Regex.Replace(NewText, @"{RunDateTime.*}", new MatchEvaluator(SimRunDateTime));

				RText txt = new RText(RText.NormalizeLineFeeds(NewText), this.Font, this.ForeColor);
				txt.MultiLine = this.m_multiLine;
				sz = txt.GetParagraphSize(cache, size.Width - PADDING * xMultiplier * 2f);
				sz.Width += PADDING * xMultiplier * 2f;
				sz.Height += PADDING * yMultiplier * 2f;
			}
			// The comparison is against the designed height m_size.Height, not the incoming size.
			// Designed 0.2 with measured 0.35 and CanGrow gives 0.35 and true. Measured 0.15 with
			// CanShrink gives 0.15. Measured 0.15 with only CanGrow returns false. Empty text
			// measures 0, so it collapses to 0 only when CanShrink is set.
			bool HeightIncreased = sz.Height > m_size.Height && this.m_bCanGrow;
			bool HeightDecreased = sz.Height <= m_size.Height && this.m_bCanShrink;
			bool ret = HeightIncreased || HeightDecreased;

			if (ret)
				size.Height = sz.Height;

			return ret;
		}
		#endregion

		/// <summary>
		/// Gets or sets the style sheet class name for report info.
		/// </summary>
		[DescriptionRes("Desc_ReportInfo_ClassName"),
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportClassNameConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
		DefaultValue("Normal"), Category("Appearance")]
		public string ClassName
		{
			// The getter reads the proxy, while the setter also keeps _className so that EndInit
			// can reapply it. A null value is stored as "Normal".
			get { return m_style.ClassName; }
			set
			{
				_className = value ?? "Normal";
				if (m_style != null)
					m_style.ClassName = _className;
			}
		}


        /// <summary>
        /// Checks and refreshes styles in styles collections.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RefreshStyles()
        {
            // Clears and then reassigns the current class name, so the proxy has its class set
            // again from the same name. Only null maps to "Normal"; the intermediate empty string
            // is passed through as is.
            var currentStyle = ClassName;
            ClassName = String.Empty;
            ClassName = currentStyle;
        }

		/// <summary>
		/// A null value or a missing template leaves the text as it is. Otherwise the text is
		/// rebuilt from the template, run date tokens are resolved, and the page number is filled
		/// in. {PageCount} stays for SetPageMValue.
		/// </summary>
		void IControlInternal.SetDefaultBoundValue(object val)
		{
			if (val == null)
				return;
			//reset text here according to the formatstring
			if (formatString == null)
				return;
			m_text = formatString;
			SetDateField(); 
			m_text = m_text.Replace(PAGE_N, val.ToString());
		}

		#region QuickSave/Load for report info
		/// <summary>
		/// Each set bit in the saved uint means the matching field follows in the stream. Defaults
		/// set no bit, so they take no bytes.
		/// </summary>
		private enum QuickSaveFlags: uint
		{
			TEXT		= 0x01,
			STYLE		= 0x02,
			CLASSNAME	= 0x10,
			MULTILINE	= 0x80,
			FORMATSTRING= 0x100,
			SUMMARYFUNC	= 0x200,
			SUMMARYGROUP= 0x400,
			SUMMARYRUNNING= 0x800,
			SUMMARYTYPE= 0x1000,
			VALUE		= 0x2000
		};

		/// <summary>
		/// Returns true for the primitive numeric types, Boolean, Char, String, DateTime, Decimal
		/// and DBNull, and false for null or any other type code such as Object. typeCode is always
		/// assigned, as Empty for null.
		/// </summary>
		bool IsTypeCodeSupported(object Value,out TypeCode typeCode)
		{
			typeCode = TypeCode.Empty;
			if(Value==null)
				return false;
			typeCode=Type.GetTypeCode(Value.GetType());
			switch(typeCode)
			{
				case TypeCode.Boolean:
				case TypeCode.Byte:
				case TypeCode.Char:
				case TypeCode.DBNull:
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
			};
		}
		/// <summary>
		/// Writes the TypeCode as a short, then the payload. A DateTime is split into seven Int32
		/// fields from year to millisecond, so ticks finer than a millisecond and the DateTimeKind
		/// are not stored. DBNull and unlisted codes write only the code.
		/// </summary>
		private void WriteVariantValue(BinaryWriter writer,
			object val,TypeCode typeCode)
		{
			writer.Write((short)typeCode);
			switch(typeCode)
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
				case TypeCode.DateTime:
					DateTime dt=(DateTime)val;
					writer.Write(dt.Year);
					writer.Write(dt.Month);
					writer.Write(dt.Day);
					writer.Write(dt.Hour);
					writer.Write(dt.Minute);
					writer.Write(dt.Second);
					writer.Write(dt.Millisecond);
					break;
				case TypeCode.DBNull:
                    break;
				case TypeCode.Decimal:
					writer.Write((decimal)val);
					break;
				case TypeCode.Double:
					writer.Write((double)val);
					break;
				case TypeCode.Int16:
					writer.Write((Int16)val);
					break;
				case TypeCode.Int32:
					writer.Write((Int32)val);
					break;
				case TypeCode.Int64:
					writer.Write((Int64)val);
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
					writer.Write((UInt16)val);
					break;
				case TypeCode.UInt32:
					writer.Write((UInt32)val);
					break;
				case TypeCode.UInt64:
					writer.Write((UInt64)val);
					break;
			}
		}
		/// <summary>
		/// Mirror of WriteVariantValue; it must read fields in the same order. A DateTime comes
		/// back with Unspecified kind, DBNull as DBNull.Value, and an unlisted code yields null
		/// after consuming only the two-byte code.
		/// </summary>
		private object ReadVariantValue(BinaryReader reader)
		{
			TypeCode typeCode=(TypeCode)reader.ReadInt16();
			switch(typeCode)
			{
				case TypeCode.Boolean:
					return reader.ReadBoolean();
				case TypeCode.Byte:
					return reader.ReadByte();
				case TypeCode.Char:
					return reader.ReadChar();
				case TypeCode.DateTime:
					int year=reader.ReadInt32();
					int month=reader.ReadInt32();
					int day=reader.ReadInt32();
					int hour=reader.ReadInt32();
					int minute=reader.ReadInt32();
					int second=reader.ReadInt32();
					int milisecond=reader.ReadInt32();
					DateTime dt=new DateTime(year,month,day,hour,minute,second,milisecond);
					return dt;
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
		/// <summary>
		/// The base control data goes first, then the flag word, then the optional fields. The
		/// simple fields are written in bit order. The summary fields follow in the order func,
		/// type, running, group, which QuickLoad reads in that same order.
		/// </summary>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			base.QuickSave(binWriter);
			uint dwFlags=0;

			if(m_text != null && m_text.Length>0)
				dwFlags |= (uint)QuickSaveFlags.TEXT;
			// CSSText is used without a null check, unlike in WriteXml.
			string style= m_style.CSSText;
			if(style.Length>0) dwFlags |= (uint)QuickSaveFlags.STYLE;
			string className=this.ClassName;
			if(className!=null)
                if(className!="Normal")
				if(className.Length>0) dwFlags |= (uint)QuickSaveFlags.CLASSNAME;
			// The flag is set only when MultiLine is false, so the boolean written below is always
			// false.
			if(!this.m_multiLine) dwFlags |= (uint)QuickSaveFlags.MULTILINE;
			if(this.formatString!=null)
				if(this.formatString.Length>0) dwFlags |= (uint)QuickSaveFlags.FORMATSTRING;
			// Sum is treated as the default function and is not written.
			if(this.m_smFunc!=SummaryFunc.Sum) dwFlags |= (uint)QuickSaveFlags.SUMMARYFUNC;
			if(this.m_smGroup!=null)
				if(this.m_smGroup.Length>0) dwFlags |= (uint)QuickSaveFlags.SUMMARYGROUP;
			if(this.m_smRunning!=SummaryRunning.None) dwFlags |= (uint)QuickSaveFlags.SUMMARYRUNNING;
			if(this.m_smType!=SummaryType.None) dwFlags |= (uint)QuickSaveFlags.SUMMARYTYPE;
			binWriter.Write(dwFlags);
			if((dwFlags & (uint)QuickSaveFlags.TEXT)!=0) binWriter.Write(m_text);
			if((dwFlags & (uint)QuickSaveFlags.STYLE)!=0) binWriter.Write(style);
			if((dwFlags & (uint)QuickSaveFlags.CLASSNAME)!=0) binWriter.Write(className);
			if((dwFlags & (uint)QuickSaveFlags.MULTILINE)!=0) binWriter.Write(m_multiLine);
			if((dwFlags & (uint)QuickSaveFlags.FORMATSTRING)!=0) binWriter.Write(formatString);
			// The mask equals 0x1E00, the literal QuickLoad tests for the presence of any summary
			// data.
			uint dwComplex=(uint)QuickSaveFlags.SUMMARYFUNC |
				(uint)QuickSaveFlags.SUMMARYGROUP |
				(uint)QuickSaveFlags.SUMMARYRUNNING |
				(uint)QuickSaveFlags.SUMMARYTYPE;
			if((dwFlags & dwComplex)!=0)
			{
				if((dwFlags & (uint)QuickSaveFlags.SUMMARYFUNC)!=0)
					binWriter.Write((byte)m_smFunc);
				if((dwFlags & (uint)QuickSaveFlags.SUMMARYTYPE)!=0)
					binWriter.Write((byte)m_smType);
				if((dwFlags & (uint)QuickSaveFlags.SUMMARYRUNNING)!=0)
					binWriter.Write((byte)m_smRunning);
				if((dwFlags & (uint)QuickSaveFlags.SUMMARYGROUP)!=0)
					binWriter.Write(m_smGroup);
			}
		}

		/// <summary>
		/// Every field whose flag is absent is reset to the default that QuickSave omits. A reused
		/// instance therefore keeps no stale values from an earlier load.
		/// </summary>
		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);
			uint dwFlags=binReader.ReadUInt32();
			if((dwFlags & (uint)QuickSaveFlags.TEXT)!=0)
				m_text=binReader.ReadString();
			else
				m_text = null;

			// Style and ClassName go through their properties, so the proxy and _className are
			// both updated. A missing class restores "Normal".
			if((dwFlags & (uint)QuickSaveFlags.STYLE)!=0)
                Style = binReader.ReadString();
			else
                Style = "";
			if((dwFlags & (uint)QuickSaveFlags.CLASSNAME)!=0)
				this.ClassName = binReader.ReadString();
			else
				this.ClassName = "Normal";
			// A missing flag means MultiLine was true when saved.
			if((dwFlags & (uint)QuickSaveFlags.MULTILINE)!=0) m_multiLine = binReader.ReadBoolean();
			else m_multiLine = true;
			if((dwFlags & (uint)QuickSaveFlags.FORMATSTRING)!=0) formatString=binReader.ReadString();
			else formatString = null;
			//test for backwards compatibility
			if((dwFlags & 0x1E00)!=0)
			{
				//_complex parts saved and loaded always together

				if((dwFlags & (uint)QuickSaveFlags.SUMMARYFUNC)!=0) m_smFunc=(SummaryFunc)binReader.ReadByte();
				else m_smFunc = SummaryFunc.Sum;
				// For example, flags holding only 0x1000 give function Sum, a type read from one
				// byte, and running None.
				if((dwFlags & (uint)QuickSaveFlags.SUMMARYTYPE)!=0)
					m_smType=(SummaryType)binReader.ReadByte();
				else m_smType = SummaryType.None;
				if((dwFlags & (uint)QuickSaveFlags.SUMMARYRUNNING)!=0)
					m_smRunning=(SummaryRunning)binReader.ReadByte();
				else m_smRunning = SummaryRunning.None;
				if((dwFlags & (uint)QuickSaveFlags.SUMMARYGROUP)!=0)
					m_smGroup=binReader.ReadString();
			}
			else
			{
				// Without summary data the type becomes None, which differs from the field
				// initializer value PageCount.
				m_smType=SummaryType.None;
				m_smFunc=SummaryFunc.Sum;
				m_smRunning=SummaryRunning.None;
				m_smGroup=null;
			}
		}
		#endregion

		#region Style

		/// <summary>
		/// Gets or sets the css style of the control.
		/// </summary>
		[Category("Appearance"), Localizable(true),
		RefreshProperties(RefreshProperties.Repaint),
		DescriptionRes("Desc_ReportInfo_Style")]
		public string Style
		{
			get
			{
				// Reads the style rule's CSS text, or an empty string when there is no proxy.
				return m_style == null ? string.Empty : m_style.CSSText;
			}
			set
			{
				// Assigns only when the CSS text differs, so setting the same string does not
				// touch the proxy.
				if (m_style != null && m_style.CSSText != value)
					m_style.CSSText = value;
			}
		}

		/// <summary>
		/// Gets or sets the fore color of the control.
		/// </summary>
		/// <remarks>
		/// If <see cref="Color.Empty">Color.Empty</see> is set,
		/// a black color will be used.
		/// </remarks>
		[DefaultValue(typeof(Color),"Black"), Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor)),
		DescriptionRes("Desc_ReportInfo_ForeColor"),
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public Color ForeColor
		{
			// Colors are stored in the style rule; without a proxy the getter falls back to black
			// and the setter does nothing.
			get { return m_style == null ? Color.Black : m_style.ForeColor; }
			set
			{
				if (m_style == null) return;
				m_style.ForeColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the background color of the control.
		/// </summary>
		[DefaultValue(typeof(Color),"Transparent"), Category("Appearance"),Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DescriptionRes("Desc_ReportInfo_BackColor"),
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public Color BackColor
		{
			get { return m_style == null ? Color.Transparent : m_style.BackColor; }
			set
			{
				if (m_style == null) return;
				m_style.BackColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the font of the text.
		/// </summary>
		[
		Category("Appearance"),
		DescriptionRes("Desc_ReportInfo_Font"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Font Font
		{
			get
			{
				return m_style == null ? null : m_style.Font;
			}
			set
			{
				if (m_style == null) return;
				m_style.Font = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the text in the control will wrap to multiple lines.
		/// This property is deprecated, please use WrapMode property instead.
		/// </summary>
		[System.Obsolete("Do not use this property, use WrapMode instead"), Browsable(false), DefaultValue(true), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool WordWrap
		{
			// True maps to WordWrap and false to NoWrap. CharWrap reads back as false.
			get { return WrapMode == WrapMode.WordWrap; }
			set { WrapMode = value ? WrapMode.WordWrap : WrapMode.NoWrap; }
		}

		/// <summary>
		/// Gets or sets whether the text in the control will wrap to multiple lines.
		/// </summary>
		[Category("Appearance"),
		DefaultValue(WrapMode.WordWrap),
		DescriptionRes("Desc_ReportInfo_WrapMode"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WrapMode WrapMode
		{
			// An explicit NoWrap or CharWrap in the style wins. Inherit falls back to white-space,
			// where NoWrap means no wrapping and anything else means word wrap.
			get
			{
				if (m_style != null)
				{
					switch (m_style.WrapMode)
					{
						case TorriVia.ddWrapModeTypes.NoWrap:
							return WrapMode.NoWrap;

						case TorriVia.ddWrapModeTypes.CharWrap:
							return WrapMode.CharWrap;

						case TorriVia.ddWrapModeTypes.Inherit:
							return m_style.WhiteSpace == TorriVia.ddWhiteSpaceTypes.NoWrap ? WrapMode.NoWrap : WrapMode.WordWrap;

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
					// Both white-space and wrap mode are written, so the getter reads back the
					// same value. NoWrap sets both to NoWrap. WordWrap and unknown values set both
					// to Inherit, which the getter reports as WordWrap.
					switch (value)
					{
						case WrapMode.NoWrap:
							m_style.WhiteSpace = TorriVia.ddWhiteSpaceTypes.NoWrap;
							m_style.WrapMode = TorriVia.ddWrapModeTypes.NoWrap;
							break;
						case WrapMode.CharWrap:
							m_style.WhiteSpace = TorriVia.ddWhiteSpaceTypes.Inherit;
							m_style.WrapMode = TorriVia.ddWrapModeTypes.CharWrap;
							break;
						case WrapMode.WordWrap:
							m_style.WhiteSpace = TorriVia.ddWhiteSpaceTypes.Inherit;
							m_style.WrapMode = TorriVia.ddWrapModeTypes.Inherit;
							break;
						default:
							m_style.WhiteSpace = TorriVia.ddWhiteSpaceTypes.Inherit;
							m_style.WrapMode = TorriVia.ddWrapModeTypes.Inherit;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the vertical alignment of the control.
		/// </summary>
		[DefaultValue(VerticalTextAlignment.Top),
		Category("Appearance"),
		DescriptionRes("Desc_ReportInfo_VerticalAlignment"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VerticalTextAlignment VerticalAlignment
		{
			get
			{
				// The ARControl helpers translate between the CSS vertical-align value and the
				// canvas enum in both directions.
				return m_style == null ? VerticalTextAlignment.Top : ARControl.VAlignCSSToCanvas(m_style.VerticalAlign);
			}
			set
			{
				if (m_style == null) return;
				m_style.VerticalAlign = ARControl.VAlignCanvasToCSS(value);
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the object.
		/// </summary>
		[DescriptionRes("Desc_ReportInfo_Alignment"),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(TextAlignment.Left)]
		public TextAlignment Alignment
		{
			get
			{
				return m_style == null ? TextAlignment.Left : ARControl.AlignCSSToCanvas(m_style.TextAlign);
			}
			set
			{
				if (m_style == null) return;
				m_style.TextAlign = ARControl.AlignCanvasToCSS(value);
			}
		}

		#endregion

		#region IControlInternal
		void IControlInternal.SetStyleSheet(TorriVia.StyleSheet sheet)
		{
			// Rebinds the proxy to another style sheet, so class-based styles resolve against it
			// from then on.
			m_style.SetStyleSheet(sheet);
		}
		#endregion

		#region IControlInternal
		/// <summary>
		/// Draws onto the cache's Graphics: it fills the background in device pixels and then lays
		/// out the text in the control rectangle, shrunk by the padding.
		/// </summary>
		void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
		{
			System.Drawing.Graphics g = cache.Graphics;
			RectangleF rc = new RectangleF(m_location + new SizeF(offsetP), m_size);
			controlSite.ToDeviceF(rc);
			Rectangle rcP = controlSite.ToDevice(rc);

			if (BackColor != Color.Transparent && BackColor != Color.Empty)
			{
				using (Brush brush = new SolidBrush(BackColor))
					g.FillRectangle(brush, rcP);
			}

			// With no text the control's Name is drawn instead, and it is kept in m_text.
			if (m_text == null) m_text = this.Name;
			if (m_text != null)
			{
				RText txt = new RText(
					RText.NormalizeLineFeeds(m_text),
					Font,
					ForeColor);
				txt.Alignment = Alignment;
				txt.VertAlignment = VerticalAlignment;
				txt.MultiLine = MultiLine;
				txt.WrapMode = WrapMode;
				txt.Kinsoku = Kinsoku;
				txt.RightToLeft = this.rightToLeft;
				rc.Inflate(-(PADDING * xMultiplier), -(PADDING * yMultiplier));
				txt.FormatText(cache, rc.Width);
				// A single-line result cannot be justified, so it is drawn left-aligned. GetLines
				// may return null, which counts as zero lines.
				if ((txt.GetLines() ?? new string[0]).Length == 1 && txt.Alignment == TextAlignment.Justify)
					txt.Alignment = TextAlignment.Left;
				txt.m_bFormatted = false;
				txt.Render(cache, rc);
			}
		}
		#endregion

		#region IControlInternal
		/// <summary>
		/// Moves pos, measured from the control's top, to a position where the text can be split
		/// between pages. It returns false when no cut is possible. PADDING here shadows the base
		/// constant and already includes yMultiplier.
		/// </summary>
		bool IControlInternal.CalcCut(ref float pos)
		{
			float PADDING = yMultiplier * ARControl.PADDING;
			// Middle alignment uses GDI+ to measure where the centered text actually sits. If the
			// bottom of the first measured region plus the padding lies below pos, nothing fits
			// and false is returned. With a single measured range there is one region, so when it
			// fits the method returns true and leaves pos unchanged.
			if (VerticalAlignment == VerticalTextAlignment.Middle)
			{
				using (System.Drawing.Graphics g = SafeGraphics.CreateReferenceGraphics())
				{
					float DpiX = g.DpiX;
					float DpiY = g.DpiY;
					System.Drawing.StringFormat f = (StringFormat)StringFormat.GenericDefault.Clone();
					f.LineAlignment = StringAlignment.Center;
					Region[] regions = new Region[0];
					if (!string.IsNullOrEmpty(Text))
					{
						f.SetMeasurableCharacterRanges(new CharacterRange[]	{new CharacterRange(0, Text.Length - 1)});
						regions = g.MeasureCharacterRanges(this.Text, this.Font, RectangleF.FromLTRB(0, 0, this.Width * DpiX, this.Height * DpiY), f);
					}
					Region prev = null;
					if (regions.Length > 0)
					{
						RectangleF rect = regions[0].GetBounds(g);
						if ((rect.Bottom / DpiY) + PADDING > pos)
							return false;

						foreach (Region current in regions)
						{
							rect = current.GetBounds(g);
							if ((rect.Bottom / DpiY) + PADDING > pos)
							{
								pos = prev.GetBounds(g).Bottom / DpiY;
								return true;
							}
							prev = current;
						}
					}
					return true;
				}
			}
			// Otherwise the line height in inches is the font's line spacing over its em height,
			// times points over 72. If spacing is 1.15 times the em height at 10pt, LineSize is
			// about 0.16. With pos 0.5 and padding 0.02, (0.48/0.16) gives 3 lines, so pos becomes
			// 0.5. Zero whole lines gives pos 0.
			System.Drawing.Font f1 = this.Font;
			FontFamily ff = f1.FontFamily;
			int LineSpacing = ff.GetLineSpacing(f1.Style);
			float Size = f1.SizeInPoints;
			float LineSize = ((float)LineSpacing / (float)ff.GetEmHeight(f1.Style)) * (Size / 72);
			int nLines = (int)((pos - PADDING) / (LineSize));
			if (nLines == 0)
				pos = 0;
			else
				pos = nLines * LineSize + (PADDING);

			return true;
		}
		/// <summary>
		/// Any pos below the control's height can be cut. Otherwise pos must fall on a line
		/// boundary computed as in CalcCut, within 1e-5. For pos = 3·LineSize + padding the line
		/// count is 3 and the test value equals pos, so the result is true. A pos halfway through a
		/// line gives false.
		/// </summary>
		bool IControlInternal.CanCut(float pos)
		{
			if (pos > Height) return true;
			System.Drawing.Font f1 = Font;
			FontFamily ff = f1.FontFamily;
			int LineSpacing = ff.GetLineSpacing(f1.Style);
			float Size = f1.SizeInPoints;
			float LineSize = ((float)LineSpacing / (float)ff.GetEmHeight(f1.Style)) * (Size / 72);
			int nLines = (int)((pos - PADDING * yMultiplier) / LineSize);
			float tst;
			if (nLines == 0)
				tst = 0;
			else
				tst = nLines * LineSize + PADDING * yMultiplier;
			if (Math.Abs(tst - pos) < 0.00001)
				return true;
			else
				return false;
		}
		#endregion

		#region IControlInternal
		/// <summary>
		/// Renders one vertical slice, from startPos to endPos, of the control onto a page. It
		/// records the slice rectangle, fills its background, resolves run date tokens, and then
		/// formats the text over the whole control. Lines that fall before startPos are skipped.
		/// </summary>
		void IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos)
		{
			RectangleF rc = RectangleF.Empty;
			rc.X = m_location.X + pageOffset.X;
			rc.Y = m_location.Y + pageOffset.Y + startPos;
			rc.Width = m_size.Width;
			rc.Height = endPos - startPos;
			page.ControlInfoBegin(ControlType.ReportInfo, this.Name, rc);

			if (BackColor != Color.Transparent && BackColor != Color.Empty)
			{
				// No background is filled for a zero-height control.
				if (m_size.Height != 0)
				{
					page.BackColor = BackColor;
					page.FillRect(m_location.X + pageOffset.X,
								  m_location.Y + pageOffset.Y + startPos,
								  m_size.Width,
								  endPos - startPos);
				}
			}
			SetDateField();
			// Null or empty text becomes a single space, so the drawing block below always runs
			// and a text entry is always emitted.
			if (m_text == null) m_text = " ";
			if (m_text != null && m_text.Length == 0)
				m_text = " ";
			if (m_text != null && m_text.Length > 0)
			{
				page.TextAngle = 0;
				page.ForeColor = ForeColor;
				page.Font = Font;
				RText txt = new RText(
					RText.NormalizeLineFeeds(m_text),
					Font,
					ForeColor);
				txt.Alignment = Alignment;
				txt.VertAlignment = VerticalAlignment;
				txt.MultiLine = MultiLine;
				txt.TextAngle = 0;
				txt.WrapMode = WrapMode;
				txt.Kinsoku = Kinsoku;
				RectangleF rc2 = new RectangleF(
							 pageOffset.X + m_location.X,
							 pageOffset.Y + m_location.Y,
							 m_size.Width,
							 m_size.Height);
				rc2.Inflate(-(PADDING * xMultiplier), -(PADDING * yMultiplier));
				txt.FormatText(cache, rc2.Width);
				string[] strings = txt.GetLines();
				if (strings == null)
					strings = new string[0];
				if (startPos > 0)
				{
					System.Drawing.Font f = this.Font;
					FontFamily ff = f.FontFamily;
					int LineSpacing = ff.GetLineSpacing(f.Style);
					float Size = f.SizeInPoints;
					float LineSize = ((float)LineSpacing / (float)ff.GetEmHeight(f.Style)) * (Size / 72);
					// Counts the lines already placed on earlier pages. With startPos 0.5 and
					// LineSize 0.16 that is 3. When every line was already drawn, it returns after
					// only the background.
					int nStart = (int)((startPos) / LineSize);
					if (nStart == strings.Length)
						return;
					int nNewLen = strings.Length - nStart;
					if (nNewLen > 0)
					{
						string[] s = new string[nNewLen];
						Array.Copy(strings, nStart, s, 0, nNewLen);
						// The remaining lines start lower by the skipped lines, and the height is
						// reduced by startPos minus the padding.
						rc2.Offset(0, nStart * LineSize);
						strings = s;
					}
					rc2.Height -= startPos - PADDING * yMultiplier;
				}
				if (strings.Length == 1 && Alignment == TextAlignment.Justify)
					page.TextAlignment = TextAlignment.Left;
				else
					page.TextAlignment = Alignment;
				page.VerticalTextAlignment = VerticalAlignment;
				page.RightToLeft = rightToLeft;
				page.WrapMode = WrapMode;
				page.DrawText(strings, rc2.Left, rc2.Top, rc2.Width, rc2.Height);
			}
		}
		#endregion

		#region ControlXmlIO

		#region XML writing support
		/// <summary>
		/// Writes the Type attribute, then the base attributes, then only the values that differ
		/// from the defaults ReadXml assigns before reading. An attribute that is missing therefore
		/// restores that default.
		/// </summary>
		protected override bool WriteXml(XmlElement controlNode)
		{
			if (Name == "txtPF")
			{
				System.Console.WriteLine("");
			}
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.ReportInfo");
			if (!base.WriteXml(controlNode))
				return false;
			if (formatString != null)
			{
				ARUtils.WriteStringAttr(controlNode, "FormatString", formatString);
			}
			if (!m_multiLine)
				ARUtils.WriteBoolAttr(controlNode, "Multiline", m_multiLine);
			if (!m_bCanGrow)
				ARUtils.WriteBoolAttr(controlNode, "CanGrow", m_bCanGrow);
			if (m_bCanShrink)
				ARUtils.WriteBoolAttr(controlNode, "CanShrink", m_bCanShrink);
			if (rightToLeft)
				ARUtils.WriteBoolAttr(controlNode, "RightToLeft", rightToLeft);
			if (ClassName != "Normal")
				ARUtils.WriteStringAttr(controlNode, "ClassName", ClassName);
			string cssText = m_style.CSSText;
			if (cssText!=null && cssText.Length>0)
				ARUtils.WriteStringAttr(controlNode, "Style", cssText);
			if (m_smRunning != SummaryRunning.None)
				ARUtils.WriteI4Attr(controlNode, "SummaryRunning", (int)m_smRunning);
			// Culture is saved by its name, for example "ja-JP", and rebuilt from that name in
			// ReadXml.
			if (m_smGroup != null) ARUtils.WriteStringAttr(controlNode, "SummaryGroup", m_smGroup);
			//requirement from specification 
			if (_calendar != null) ARUtils.WriteStringAttr(controlNode, "calendar", _calendar);
			// save CultureInfo
			if (_cultureInfo != null) ARUtils.WriteStringAttr(controlNode, "culture", _cultureInfo.Name);
			return true;
		}
		#endregion

		#region XML reading support
		protected override bool ReadXml(XmlNode controlNode)
		{
			// The component-changed notification is raised even when the base read fails.
			if (!base.ReadXml(controlNode))
			{
                RaiseOnComponentChanged();
                return false;
			}
            // Each field gets its default first and is then passed by ref to the reader, so the
            // default is what remains when the reader does not assign it.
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

            int n = 0;
            m_smRunning = SummaryRunning.None;
            if (XmlNames.ReadInt32(controlNode, "SummaryRunning", ref n))
            {
                m_smRunning = (SummaryRunning)n;
            }
            // read group
            m_smGroup = null;
            XmlNames.ReadString(controlNode, "SummaryGroup", ref m_smGroup);
            // read calendar
            XmlNames.ReadString(controlNode, "calendar", ref _calendar);
            // read culture
            string cultureName = null;
            _cultureInfo = null;
            if (XmlNames.ReadString(controlNode, "culture", ref cultureName))
            {
                // The CultureInfo constructor throws for a name it does not know, and that
                // exception leaves ReadXml.
                _cultureInfo = new System.Globalization.CultureInfo(cultureName);
            }
            // read styles
            string className = null;
            XmlNames.ReadString(controlNode, "ClassName", ref className);
            string css = null;
            XmlNames.ReadString(controlNode, "Style", ref css);

            // backstyle and backcolor
            bool applyTrans = false;
            // Legacy BackStyle attribute. A value of 1 means opaque, white unless a BackColor
            // attribute is present. Any other value means transparent, and it is applied again
            // after the CSS so the style cannot override it. Without the attribute, transparent is
            // set before the CSS, so a CSS background still wins.
            if (XmlNames.ReadInt32(controlNode, "BackStyle", ref n))
            {
                if (n == 1)
                {
                    BackColor = Color.White;
                    if (XmlNames.ReadInt32(controlNode, "BackColor", ref n))
                    {
                        BackColor = ARUtils.RGBIntToColor(n);
                    }
                }
                else
                {
                    BackColor = Color.Transparent;
                    applyTrans = true;
                }
            }
            else
            {
                BackColor = Color.Transparent;
            }
            // The class is applied before the CSS text, so explicit CSS values are laid over the
            // class. A null name becomes "Normal".
            ClassName = className;
			
			if (css != null)
                m_style.CSSText = css;
			
			if (applyTrans)
				BackColor = Color.Transparent;

			// The working text starts as the raw template. With no template it stays null, and
			// Draw then shows the control's Name.
			if (formatString != null)
				m_text = formatString;
            RaiseOnComponentChanged();
			return true;
		}
		#endregion
		#endregion

		#region Additional Members needed by Report Layout
		/// <summary>
		/// Sets the page count in the text.
		/// This method is called during each page layout construction.
		/// </summary>
		internal void SetPageMValue(object value)
		{
			if (value == null)
				return;
			// Run date tokens are resolved before the page count. Unlike SetPageNValue, this does
			// not require a template, only non-null text.
			SetDateField();
			if (m_text != null)
				m_text = m_text.Replace(PAGE_M, value.ToString());
		}

		/// <summary>
		/// Replaces {PageNumber} in the working text. Because Replace works on text that may
		/// already be partly filled, the order is: this call, then SetPageMValue. "{PageNumber} of
		/// {PageCount}" becomes "3 of {PageCount}" and then "3 of 10". A replaced token has no
		/// further effect until the text is reset from the template.
		/// </summary>
		internal void SetPageNValue(object value)
		{
			if (value == null)
				return;
			if (formatString == null)
				return;
			if (m_text == null) return;
			SetDateField();
			m_text = m_text.Replace(PAGE_N, value.ToString());
		}
		#endregion

		#region internal date for serialization
		/// <summary>
		/// Gets or sets the date.
		/// </summary>
		[DescriptionRes("Desc_ReportInfo_Date"),
		Category("Data"),
		DefaultValue(typeof(DateTime))]
		internal DateTime Date
		{
			// Stores the value only; no method shown here reads it.
			get { return dateTime; }
			set { dateTime = value; }
		}
		#endregion
		/// <summary>
		/// Gets or sets string value that indicates Calendar for ReportInfo.
		/// </summary>
		[
		Localizable(true),
		DefaultValue(null),
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CalendarConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
		Category("Data"), DescriptionRes("CalendarPropertyDescription")
		]
		public string Calendar
		{
			get { return _calendar; }
			set { _calendar = value; }
		}
		/// <summary>
		/// Gets or sets string value that indicates Culture for ReportInfo.
		/// </summary>
		[
		Category("Data"), DescriptionRes("CulturePropertyDescription"),
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CultureStringConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
		Localizable(true),
		DefaultValue(null)
		]
		public System.Globalization.CultureInfo Culture
		{
			get
			{
				return _cultureInfo;
			}
			set
			{
				// A neutral culture such as "en" is rejected because it cannot format dates. Null
				// clears the setting, so GetCurrentCulture falls back to the report's culture.
				if (value != _cultureInfo)
				{
					if (value != null && value.IsNeutralCulture)
						throw new ArgumentException(Resources.ERROR_INVALID_CULTURE);
					_cultureInfo = value;
				}
			}
		}

		#region internal helpful members
		/// <summary>
		/// Checks the template, not the working text, so the result stays true after the token has
		/// been replaced.
		/// </summary>
		internal bool HasPageNString()
		{
			if (formatString == null) return false;
			if (formatString.IndexOf(PAGE_N) != -1)
				return true;
			return false;
		}
		internal bool HasPageMString()
		{
			if (formatString == null) return false;
			if (formatString.IndexOf(PAGE_M) != -1)
				return true;
			return false;
		}
		#endregion
		#region private members
		/// <summary>
		/// Sets the date field part of the value for the formatstring property
		/// </summary>
		private bool SetDateField()
		{
            // Replaces every {RunDateTime...} token with the report's run time. For
            // "{RunDateTime:yyyy}" the prefix is cut to leave ":yyyy}", every } is removed and the
            // rest trimmed, and the leading colon is stripped to give "yyyy". It returns false for
            // null text, no token, no closing brace, no SectionReport or any exception. True means
            // that at least one replacement pass ran and no token remains.
            string strDateTime = null, strFormat = null;
            do
            {
                try
                {
                    if (m_text == null) return false;
                    string text = m_text;
                    int nIndex = text.IndexOf(RUNDATETIME);

                    if (nIndex == -1)
                        return false;
                    int endBracket = -1;
                    string strText = null;
                    text.Substring(nIndex);

                    if (nIndex == -1)
                        return false;
                    endBracket = text.IndexOf("}", nIndex);

                    if (nIndex == -1 || endBracket == -1)
                        return false;

                    // The token runs from its opening brace to the first } after it, so format
                    // strings containing } are cut short.
                    strText = text.Substring(nIndex, endBracket - nIndex + 1);

                    if (strText == null) return false;

                    strDateTime = strText;
                    strText = strText.Substring(RUNDATETIME.Length);
                    strText = strText.Replace("}", "").Trim();
                    if (strText.StartsWith(":"))
                        strText = strText.Substring(1);
                    strFormat = strText;
                }
                catch (Exception)
                {
                    return false;
                }

                try
                {
                    string strDate = null;
                    // Without a SectionReport the token cannot be replaced, so the text is left as
                    // it is.
                    if (!(m_theReport is SectionReport))
                        return false;
                    if (m_text.IndexOf(RUNDATETIME) != -1 && m_theReport != null)
                    {
                        SectionReport rebind = m_theReport as SectionReport;
                        if (rebind != null)
                        {
                            // Formats with the culture from GetCurrentCulture, which may carry a
                            // custom calendar.
                            strDate = DataDynamics.JaldaFen.DDFormat.Format(rebind.RunDateTime, strFormat, GetCurrentCulture());
                            // Replace swaps every identical copy of the token at once; other
                            // differently formatted tokens are handled by later loop passes.
                            m_text = m_text.Replace(strDateTime, strDate);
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
        /// Precedence is the control's own culture, then the report's culture, then the thread's
        /// current culture. The result is passed to SetCalendar with the Calendar name.
        /// </summary>
        private System.Globalization.CultureInfo GetCurrentCulture()
        {
            System.Globalization.CultureInfo ci = _cultureInfo;
            if (ci == null && m_theReport is SectionReport)
            {
                ci = ((SectionReport)m_theReport).GetCurrentCulture();
            }
            return ((ci ?? System.Globalization.CultureInfo.CurrentCulture)
                .SetCalendar(this._calendar));
        }

		/// <summary>
		/// An explicit True or False in the style wins. Auto turns the line-breaking rules on
		/// except in CharWrap mode.
		/// </summary>
		private bool Kinsoku
		{
			get
			{
				return
					m_style.Kinsoku != TorriVia.ddKinsokuTypes.Auto ?
					m_style.Kinsoku == TorriVia.ddKinsokuTypes.True :
					   WrapMode != WrapMode.CharWrap;
			}
		}
		#endregion

		#region private Members
		/// <summary>
		/// Cleared by BeginInit and set by EndInit, so the ForeColor adjustment runs once per init
		/// pair.
		/// </summary>
		private bool initialized;
		private string _className = "Normal";
		private string m_text;
		private string formatString;
		private bool rightToLeft;
		private bool m_multiLine = true;
		private bool m_bCanGrow = true;
		private bool m_bCanShrink;
		private readonly TorriVia.StyleSheetRuleProxy m_style;
		private SummaryType m_smType = SummaryType.PageCount;
		private SummaryFunc m_smFunc;
		private string m_smGroup;
		private SummaryRunning m_smRunning;
		private const string DATE = "{Date";
		/// <summary>
		/// Tokens are matched as exact text including braces, and the match is case-sensitive.
		/// </summary>
		private const string PAGE_N = "{PageNumber}";
		private const string PAGE_M = "{PageCount}";
		/// <summary>
		/// No closing brace, so a format suffix such as ":yyyy" can follow inside the token.
		/// </summary>
		private const string RUNDATETIME = "{RunDateTime";
		#endregion

		#region NonSerialized Members
		internal bool IsDateNullAtDesignTime;
		#endregion

		#region Serialized Members
		private DateTime dateTime;
		private string _calendar;
		private System.Globalization.CultureInfo _cultureInfo;
		#endregion

		#region ISupportInitialize Members

		/// <summary>
		/// Clearing the flag makes the next EndInit run the ForeColor adjustment again.
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
			initialized = false;
		}

		void ISupportInitialize.EndInit()
		{
			// Applies the class name stored during initialization to the proxy, in case properties
			// were set before the proxy saw it.
			m_style.ClassName = _className;
			if (!initialized)
			{
				initialized = true;
				Color color = Color.FromArgb(0, 0, 0);
				// Compared with System.Drawing.Color equality, which also checks whether a color
				// is named. Only an unnamed opaque black made from ARGB values is cleared to
				// Empty.
				if (ForeColor == color)
					ForeColor = Color.Empty;
			}
		}
		#endregion
	}
}
