/*
 * A report label control that holds text and its formatting, draws a preview onto a GDI graphics
 * cache, renders into a slice of a report page, and works out where its text can be split between
 * pages. Fonts, colours, alignment, wrapping, vertical text and shrink-to-fit live in a
 * style-sheet rule proxy rather than in fields, so those getters and setters read and write its
 * values. Draw and Render build a text layout from the same property set, then differ in how they
 * scale, justify and hand lines on. The control saves and loads itself both as a flag-prefixed
 * binary stream and as XML attributes. Class name and character spacing are applied again in
 * EndInit, after initialization has finished.
 */
#region Using Directives

using DataDynamics;
using DataDynamics.Utility;
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml;

using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Document.Section;

using System.Runtime.Versioning;

#endregion

using Resources = GrapeCity.QuaveRen.Resources;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <include file='doc\Label.uex' path='docs/doc[@for="Label"]/*' />
	[
	ToolboxBitmap(typeof(Resources), "Resources.Label.bmp"),
	DefaultSize(1.0f, 0.2f),
	DefaultProperty("Text"),
	DisplayNameFromResource("LabelDisplayName"),
    System.ComponentModel.ToolboxItem(false),
	DescriptionRes("Desc_Label"),
	System.ComponentModel.Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.TextEditDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))
	]
	public sealed class Label : ARControl, IControlInternal, System.ComponentModel.ISupportInitialize
	{ 
	#region Fields

		/// <summary>
		/// One bit per optional value in the binary stream. QuickSave writes a bit only when its
		/// value differs from the default, and QuickLoad reads the values in the same fixed order
		/// the writer uses.
		/// </summary>
		private enum QuickSaveFlags : uint
		{
			TEXT				= 0x0001,
			ANGLE				= 0x0002,
			CLASSNAME			= 0x0004,
			HYPERLINK			= 0x0008,
			MULTILINE			= 0x0010,
			STYLE				= 0x0020,
			CHARACTERSPACING	= 0x0040,
			LINESPACING			= 0x0080,
			PADDING				= 0x0100,
			MINCONDENSERATE		= 0x0200,
		}

		// determines whether the control has been initialized
		private bool initialized = false;

		/// <summary>
		/// Kept apart from the style proxy so that SetStyleSheet and EndInit can apply the class
		/// name again once a sheet is attached.
		/// </summary>
		private string _className = "Normal";

		private const bool ShrinkToFitDefault = false;
		/// <summary>
		/// 100 means no horizontal condensing. Any other value turns off angle and vertical text in
		/// Draw and Render, and turns off shrink-to-fit in Render.
		/// </summary>
		private const int MinCondenseRateDefault = 100;

		/// <summary>
		/// Character spacing and line spacing are held in points and divided by 72 whenever they
		/// are passed to the text layout or the page.
		/// </summary>
		private float				characterSpacing;
		private float				lineSpacing;
		private object				m_value;
		private string				m_text;
		private string				m_hyperLink;
		/// <summary>
		/// Angle is stored in tenths of a degree for the text layout: 900 becomes a TextAngle of
		/// 90.
		/// </summary>
		private int					m_angle;
		/// <summary>
		/// Holds most of the appearance state. It is created once in the constructor, and every
		/// appearance property goes through it.
		/// </summary>
		private readonly MivoVia.StyleSheetRuleProxy m_style;
		private bool				m_multiLine = true;
		private PaddingEx _padding = PaddingEx.Empty;
		private bool				rightToLeft = false;
		private int minCondenseRate = MinCondenseRateDefault;
		/// <summary>
		/// -1 means nothing is pending. Otherwise it holds a non-negative spacing that was rejected
		/// as too wide for the bounds at that moment, and EndInit tries it again.
		/// </summary>
		private float tempCharacterSpacing = -1;
	#endregion

	#region Public Constructors

		public Label() 
		{
			// The proxy is attached to the global style sheet straight away, so class-based styles
			// resolve before any report sheet is assigned.
			m_style = new MivoVia.StyleSheetRuleProxy();
			m_style.SetStyleSheet(SectionReport.GlobalStyleSheet);
			// Starts at 1 by 0.2, the same size the DefaultSize attribute declares.
			this.m_size = new SizeF(1.0f, 0.2f);
		}

	#endregion

	#region Public Methods

		/// <summary>
		/// Draws a design-time preview. It maps the bounds to device pixels for the background,
		/// then formats and renders the text inside the bounds, inset by the x and y multipliers
		/// divided by 72.
		/// </summary>
		void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
		{
			Graphics g = cache.Graphics;

			RectangleF boundsF = new RectangleF(m_location, m_size);
			boundsF.Offset(offsetP);
			controlSite.ToDeviceF(boundsF); 
			Rectangle b = controlSite.ToDevice(boundsF);

			// Both Transparent and Empty mean no background, so nothing is filled for either.
			if (BackColor != Color.Transparent && BackColor != Color.Empty)
            {
				g.FillRectangle(new SolidBrush(BackColor), b);
            }

			if (m_text != null)
			{
				RText t = new RText(RText.NormalizeLineFeeds(m_text), this.Font, this.ForeColor);
				t.Padding = Padding.ToGdiPadding();
				t.Alignment = this.Alignment;
				t.TextJustify = this.TextJustify;
				t.MultiLine = this.MultiLine;
				// Angle and vertical text are applied only when condensing is off, so a condensed
				// label always draws horizontally.
				if (MinCondenseRate == MinCondenseRateDefault)
				{
					t.VerticalText = this.VerticalText;
					t.TextAngle = m_angle / 10;
				}
				t.WrapMode = this.WrapMode;
				t.Kinsoku = this.Kinsoku;
				t.RightToLeft = this.rightToLeft;
				t.CharacterSpacing = this.CharacterSpacing / 72.0f;
				t.LineSpacing = this.lineSpacing / 72.0f;

				// The inset is taken before FormatText, so lines wrap to the width that is
				// actually available.
				boundsF.Inflate(-xMultiplier / 72.0f, -yMultiplier / 72.0f);
				t.VertAlignment = this.VerticalAlignment;
				t.FormatText(cache, boundsF.Width);
				string[] lines = t.GetLines();
				if (lines == null)
					lines = new string[0];
				// A single line cannot be stretched between both edges, so justified text falls
				// back to left alignment unless DistributeAllLines is set.
				if (lines.Length == 1 && this.Alignment == TextAlignment.Justify && this.TextJustify != TextJustify.DistributeAllLines)
				{
					t.Alignment = TextAlignment.Left;
				}
				t.m_bFormatted = false;
				t.Render(cache, boundsF);
			}
		}

		/// <summary>
		/// Renders the part of the label that lies between startPos and endPos of a page. It
		/// temporarily changes the page's spacing, scale and padding, and sets the text angle,
		/// vertical text and render hint; afterwards the angle and vertical text are always
		/// cleared, and the other values are put back when they were changed.
		/// </summary>
		void IControlInternal.Render(GraphicsCache cache, GrapeCity.QuaveRen.Document.Section.Page page, 
			PointF pageOffset, float startPos, float endPos)
		{
			RectangleF newlocation = RectangleF.Empty;

			newlocation.X = m_location.X + pageOffset.X;
			newlocation.Y = m_location.Y + pageOffset.Y + startPos;
			newlocation.Width = m_size.Width;
			// The control-info rectangle and the background fill cover only the slice height,
			// endPos minus startPos, not the full control height.
			newlocation.Height = endPos - startPos;

			page.ControlInfoBegin(ControlType.Label, this.Name, newlocation);

			if (this.BackColor != Color.Transparent && this.BackColor != Color.Empty && m_size.Height != 0)
			{
				page.BackColor = BackColor;
				page.FillRect(m_location.X + pageOffset.X, m_location.Y + pageOffset.Y + startPos, m_size.Width, endPos - startPos);
			}
			// Null text is turned into an empty string here, so this method also leaves m_text
			// non-null.
			if(m_text == null)
				m_text = string.Empty;

			//Presetting values
			page.ForeColor = ForeColor;
			RText t = new RText(RText.NormalizeLineFeeds(m_text), this.Font, this.ForeColor);
            if (MinCondenseRate == MinCondenseRateDefault)
            {
                // The page receives the raw angle with its sign flipped, while the layout receives
                // it in degrees (Angle / 10).
                page.TextAngle = -m_angle;
                t.TextAngle = Angle / 10;
                page.VerticalText = VerticalText;
            }
            t.Padding = Padding.ToGdiPadding();
			t.Alignment = this.Alignment;
			t.TextJustify = this.TextJustify;
			t.MultiLine = this.MultiLine;
			t.WrapMode = this.WrapMode;
			t.Kinsoku = this.Kinsoku;
			t.RightToLeft = this.rightToLeft;
			t.VertAlignment = this.VerticalAlignment;
			t.CharacterSpacing = this.characterSpacing / 72.0f;
			t.LineSpacing = this.lineSpacing / 72.0f;

			RectangleF newbounds = new RectangleF(pageOffset.X + m_location.X, pageOffset.Y + m_location.Y,
				m_size.Width, m_size.Height);

			newbounds.Inflate(-xMultiplier / 72.0f, -yMultiplier / 72.0f);

			// The horizontal scale is worked out against the inner width less horizontal padding
			// (points divided by 72), using the condense rate.
			float xScale = TextControlHelper.CalcScaleX(cache, t, newbounds.Width - Padding.Horizontal / 72f, MinCondenseRate);

			Font oldFont = Font;
			TextRenderHint textRenderHint = page.TextRenderHint;

			// Text rotated by 90 or 270 degrees runs along the height, so it wraps against the
			// height instead of the width.
			if (t.TextAngle == 90 || t.TextAngle == 270)
				t.FormatText(cache, newbounds.Height);
			else if(ShrinkToFit && !VerticalText && Angle == 0 && MinCondenseRate == MinCondenseRateDefault)
			{
				// Shrink-to-fit applies only to horizontal, unrotated, uncondensed text. The
				// Autoshrink hint is added here and removed on both exits below, and the font
				// returned by the shrink pass becomes the page font.
				page.TextRenderHint |= TextRenderHint.Autoshrink;
				oldFont = t.FormatTextShrinkToFit(cache, t.Font, newbounds.Width, newbounds.Height);
				t.Font = oldFont;
			}
			else
			{
				var padd = t.Padding;
				// The layout is done in unscaled space: both width and side padding are divided by
				// xScale, then the padding is put back. Example: a width of 2 and an xScale of 0.8
				// format at 2.5, and a left padding of 8 becomes 10.
				t.Padding = new PaddingEx((int)(padd.Left / xScale), padd.Top, (int)(padd.Right / xScale), padd.Bottom).ToGdiPadding();
				t.FormatText(cache, newbounds.Width / xScale);
				t.Padding = padd;
			}
			page.Font = oldFont;
				
			string[] lines = t.GetLines();

			// When nothing was laid out, only the page state changed so far is reset before
			// returning.
			if(lines == null)
			{
				page.VerticalText = false;
				page.TextAngle = 0;
				if(ShrinkToFit && !VerticalText && Angle == 0 && MinCondenseRate == MinCondenseRateDefault)
					page.TextRenderHint = textRenderHint;
				return;
			}

			string[] logicLines = null;

			if (lines.Length == 1 && this.Alignment == TextAlignment.Justify && this.TextJustify != TextJustify.DistributeAllLines)
			{
				page.TextAlignment = TextAlignment.Left;
			}
			else
			{
				page.TextAlignment = this.Alignment;
				if (this.Alignment == TextAlignment.Justify)
					page.TextJustify = this.TextJustify;
			}

			// Text bounds are limited to this page slice when there is more than one line.
			if (lines.Length > 1)
				page.SetTextBoundsRange(startPos, endPos);

			// For justified text the page receives the logical lines, and the wrapped lines go
			// along as logicLines, so it can tell where each visual line breaks.
			if (page.TextAlignment == TextAlignment.Justify)
			{
				logicLines = lines;
				lines = t.GetLogicalLines(0);
			}

			page.VerticalTextAlignment = this.VerticalAlignment;
			page.RightToLeft = this.rightToLeft;
			page.WrapMode = this.WrapMode;

			// The page values are saved here and set only when they differ, so other controls see
			// the page as it was.
			float oldCharacterSpacing = page.CharacterSpacing;
			float oldLineSpacing = page.LineSpacing;
			float oldXScale = page.ScaleX;
			float newCharacterSpacing = CharacterSpacing / 72.0f;
			float newLineSpacing = LineSpacing / 72.0f;
			PaddingEx oldPadding = page.Padding;

			if (oldCharacterSpacing != newCharacterSpacing)
				page.CharacterSpacing = newCharacterSpacing;
			if (oldLineSpacing != newLineSpacing)
				page.LineSpacing = newLineSpacing;
			if (oldXScale != xScale)
				page.ScaleX = xScale;
			if (oldPadding != this.Padding)
				page.Padding = this.Padding;

			// A non-empty hyperlink selects the overload that attaches the link to the drawn text.
			if (!string.IsNullOrEmpty(this.m_hyperLink))
				page.DrawTextFallback(lines, newbounds.Left, newbounds.Top, newbounds.Width, newbounds.Height, this.m_hyperLink, logicLines);
			else
				page.DrawTextFallback(lines, newbounds.Left, newbounds.Top, newbounds.Width, newbounds.Height, logicLines);

			if (oldCharacterSpacing != page.CharacterSpacing) 
				page.CharacterSpacing = oldCharacterSpacing;
			if (oldXScale != xScale) 
				page.ScaleX  = oldXScale;
			if (oldLineSpacing != page.LineSpacing) 
				page.LineSpacing = oldLineSpacing;
			if (oldPadding != this.Padding) 
				page.Padding = oldPadding;

            page.VerticalText = false;
            page.TextAngle = 0;
			if(ShrinkToFit && !VerticalText && Angle == 0 && MinCondenseRate == MinCondenseRateDefault)
				page.TextRenderHint = textRenderHint;
		}

		/// <summary>
		/// Reports whether pos falls exactly on a line boundary: the top inset plus a whole number
		/// of line heights, to within 0.00001. Example: line height 0.25 and inset 0.125 accept a
		/// pos of 0.625 (two lines) and reject 0.7.
		/// </summary>
		bool IControlInternal.CanCut(float pos)
		{
			//If pos greater than height, just return true.
			if (pos > Height)
				return true;

			float lineHeight = CalcLineHeight(this.Font);
			float accuracyY = (this.yMultiplier + Padding.Top) / 72f;
			int lineCount = (int)((pos - accuracyY) / lineHeight);
			float height;

			// Fewer than one whole line gives a boundary of 0, so in that case only a pos of 0
			// matches.
			if (lineCount == 0)
                height = 0;
			else
                height = lineCount * lineHeight + accuracyY;

			if (Math.Abs(height - pos) < 0.00001f)
				return true;

			return false;
		}

		/// <summary>
		/// Moves pos up to the last line boundary that does not lie below it, and always reports
		/// success. With line height 0.25 and inset 0.125, a pos of 0.7 becomes 0.625 and a pos of
		/// 0.2 becomes 0.
		/// </summary>
		bool IControlInternal.CalcCut(ref float pos)
		{
			float lineHeight = CalcLineHeight(this.Font);
			float accuracyY = (this.yMultiplier + Padding.Top) / 72f;

			// The cast truncates toward zero, so partial lines are dropped. A pos above the inset
			// by less than one line height also yields zero lines.
			int lineCount = (int)((pos - accuracyY) / lineHeight);
			if (lineCount == 0)
                pos = 0;
			else
				pos = lineCount * lineHeight + accuracyY;

			return true;
		}

	#endregion

	#region Public Properties

		[DefaultValue(0f), Category("Appearance"), DescriptionRes("Desc_Label_CharacterSpacing")]
		public float CharacterSpacing
		{
			get
			{
				return characterSpacing;
			}
			// Accepts values from 0 to the bounds width in points (Bounds.Width times 72). A
			// larger non-negative value is parked in tempCharacterSpacing and tried again in
			// EndInit, so a value that is set before the final bounds are known is not lost.
			// Negative values are ignored.
			set
			{
				var controlWidth = Bounds.Width * 72;
				if (value >= 0 && value <= controlWidth)
				{
					characterSpacing = value;
				}
				else
				{
					if (value >= 0)
						tempCharacterSpacing = value;
				}
			}
		}

		[DefaultValue(0f), Category("Appearance"), DescriptionRes("Desc_Label_LineSpacing")]
		public float LineSpacing
		{
			get
			{
				return lineSpacing;
			}
			// Values from 0 to the bounds height in points are stored. Any other value is dropped
			// silently, and the earlier spacing stays.
			set
			{
				var controlHeight = Bounds.Height * 72;
				if (value >= 0 && value <= controlHeight)
				{
					lineSpacing = value;
				}
			}
		}

		[Browsable(false)]
		[Category("Data")]
		[DescriptionRes("Desc_Label_Value")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Object Value
		{
			get
			{
				return this.m_value;
			}
			// Assigning a value also replaces Text with its string form, and null clears the text.
			set
			{
				m_value = value;
				if (value == null)
					this.Text = null;
				else
					this.Text	= value.ToString();
			}
		}

        [DefaultValue(false), Category("Appearance"), DescriptionRes("Desc_Label_VerticalText")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool VerticalText
        {
            get
            {
                // Stored in the style proxy as an enum: only True counts as vertical.
                return m_style.DdVerticalFont == MivoVia.ddVerticalFontStyles.True;
            }
            set
            {
                m_style.DdVerticalFont = value ? MivoVia.ddVerticalFontStyles.True : MivoVia.ddVerticalFontStyles.False;
            }
        }

		/// <summary>
		/// Binds a data value: null and DBNull both clear the text and the stored value, and
		/// anything else is shown through ToString.
		/// </summary>
		void IControlInternal.SetDefaultBoundValue(object val)
		{
			this.m_value = val;
			if (val == null || val is System.DBNull)
			{
				Text		= null;
				m_value		= null;
			}
			else
			{
				Text	= val.ToString();
			}
		}

	#endregion

	#region Protected Methods

		/// <summary>
		/// Writes the base state, then a flags word, then only the values whose bits are set. Empty
		/// text, empty hyperlink, the "Normal" class, an empty style, zero spacing, the default
		/// condense rate and empty padding all cost no bytes.
		/// </summary>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			base.QuickSave(binWriter);
			uint flags = 0;

			if (m_text != null && m_text.Length > 0)
				flags |= (uint)QuickSaveFlags.TEXT;
			if (m_angle != 0)
				flags |= (uint)QuickSaveFlags.ANGLE;
			if (m_hyperLink != null && m_hyperLink.Length > 0)
				flags |= (uint)QuickSaveFlags.HYPERLINK;

			string className = this.ClassName;
			string styleText = m_style.CSSText;

			if (className != null && className != "Normal" && className.Length > 0)
				flags |= (uint)QuickSaveFlags.CLASSNAME;
			if (styleText.Length > 0)
				flags |= (uint)QuickSaveFlags.STYLE;
			if (CharacterSpacing != 0)
				flags |= (uint)QuickSaveFlags.CHARACTERSPACING;
			if (MinCondenseRate != MinCondenseRateDefault)
				flags |= (uint)QuickSaveFlags.MINCONDENSERATE;
			if (LineSpacing != 0)
				flags |= (uint)QuickSaveFlags.LINESPACING;
			if (Padding != PaddingEx.Empty)
				flags |= (uint)QuickSaveFlags.PADDING;

			// now write
			binWriter.Write(flags);

			// This write order must match the read order in QuickLoad exactly: text, angle, class
			// name, style, hyperlink, character spacing, condense rate, line spacing, padding.
			if ((flags & (uint)QuickSaveFlags.TEXT) != 0)
				binWriter.Write(m_text);
			if ((flags & (uint)QuickSaveFlags.ANGLE) != 0)
				binWriter.Write(m_angle);
			if ((flags & (uint)QuickSaveFlags.CLASSNAME) != 0)
				binWriter.Write(className);
			if ((flags & (uint)QuickSaveFlags.STYLE) != 0)
				binWriter.Write(styleText);
			if ((flags & (uint)QuickSaveFlags.HYPERLINK) != 0)
				binWriter.Write(m_hyperLink);
			if ((flags & (uint)QuickSaveFlags.CHARACTERSPACING) != 0)
				binWriter.Write(characterSpacing);
			if ((flags & (uint)QuickSaveFlags.MINCONDENSERATE) != 0)
				binWriter.Write(minCondenseRate);
			if ((flags & (uint)QuickSaveFlags.LINESPACING) != 0)
				binWriter.Write(lineSpacing);
			if ((flags & (uint)QuickSaveFlags.PADDING) != 0)
				TextControlHelper.WritePaddingBinary(binWriter, Padding);
		}

		/// <summary>
		/// Every field whose flag is missing is reset to its default, so a reused instance carries
		/// no earlier values.
		/// </summary>
		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);
			uint flags = binReader.ReadUInt32();

			// compatibility #1
			if (flags == 0x0001)
			{
				m_text	= binReader.ReadString();
				m_angle	= 0;
				Style	= "";
				m_hyperLink	= null;
				return;
			}

			// normal case
			if ((flags & (uint)QuickSaveFlags.TEXT) != 0)
				m_text = binReader.ReadString();
			else
				m_text = null;

			if ((flags & (uint)QuickSaveFlags.ANGLE) != 0)
				m_angle = binReader.ReadInt32();
			else
				m_angle = 0;

			if ((flags & (uint)QuickSaveFlags.CLASSNAME) != 0)
				ClassName = binReader.ReadString();
			else
				ClassName = "Normal";

			if ((flags & (uint)QuickSaveFlags.STYLE) != 0)
			{
				string styleText = binReader.ReadString();
				// The CSS text is assigned only when it differs from the current text.
				if (m_style.CSSText != styleText)
					m_style.CSSText = styleText;
			}
			else
				Style = "";

			if ((flags & (uint)QuickSaveFlags.HYPERLINK) != 0)
				m_hyperLink = binReader.ReadString();
			else
				m_hyperLink = null;

			if ((flags & (uint)QuickSaveFlags.CHARACTERSPACING) != 0)
				characterSpacing = binReader.ReadSingle();
			else
				characterSpacing = 0;

			if ((flags & (uint)QuickSaveFlags.MINCONDENSERATE) != 0)
				minCondenseRate = binReader.ReadInt32();
			else
				minCondenseRate = MinCondenseRateDefault;

			if ((flags & (uint)QuickSaveFlags.LINESPACING) != 0)
				lineSpacing = binReader.ReadSingle();
			else
				lineSpacing = 0;

			if ((flags & (uint)QuickSaveFlags.PADDING) != 0)
				Padding = TextControlHelper.ReadPadding(binReader);
			else
				Padding = PaddingEx.Empty;
		}

	#endregion

	#region Public Properties

		/// <include file='doc\Label.uex' path='docs/doc[@for="Label.Padding"]/*' />
		[
		TypeConverter(typeof(PaddingEx.PaddingExConverter)),
		DescriptionRes("Desc_Label_Padding"),
		Category("Layout"),
		DefaultValue(typeof(PaddingEx), "0, 0, 0, 0")
		]
		public PaddingEx Padding
		{
            get
            {
                return _padding;
            }
			set
            {
                // Negative sides are clamped to zero, and the value is stored only when it differs
                // from the current one.
                if (_padding != value)
                {
                    _padding = LayoutUtils.ClampNegativePaddingToZero(value);
                }
            }
		}

		[
		Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor)),
		DescriptionRes("Desc_Label_Text"), Category("Data"),
		Localizable(true)
		]
		public string Text
		{
			get
			{
				return m_text;
			}
			set
			{
				m_text = value;
			}
		}

		[DescriptionRes("Desc_Label_HyperLink"), Localizable(true), Category("Data")]
		public string HyperLink
		{
			get
			{
				return m_hyperLink;
			}
			set
			{
				m_hyperLink = value;
			}
		}

		[DefaultValue(true), Category("Behavior"), DescriptionRes("Desc_Label_MultiLine")]
		public bool MultiLine
		{
			get
			{
				return this.m_multiLine;
			}
			set
			{
				this.m_multiLine = value;
			}
		}

		[DefaultValue(0), Category("Behavior"), DescriptionRes("Desc_Label_Angle")]
		public int Angle
		{
			get
			{
				return this.m_angle;
			}
			set
			{
				m_angle = value;
			}
		}

		/// <include file='doc\Label.uex' path='docs/doc[@for="Label.ClassName"]/*' />

		[
        TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportClassNameConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
		Category("Appearance"),
		DescriptionRes("Desc_Label_ClassName"),
		Localizable(true),
		DefaultValue("Normal")
		]
		public string ClassName
		{
			// The getter reads from the style proxy, while the setter also keeps _className so the
			// class can be applied again later. Null is stored as "Normal".
			get { return m_style.ClassName; }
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
		/// Sets the class to "" and then back, so the second assignment is a change and the proxy
		/// resolves the class styles again.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void RefreshStyles()
		{
			string currentClass = this.ClassName;
			this.ClassName = "";
			// refresh
			this.ClassName = currentClass;
		}

		/// <include file='doc\Label.uex' path='docs/doc[@for="Label.Style"]/*' />
		[
		Category("Appearance"),
		DescriptionRes("Desc_Label_Style"),
		Localizable(true),
		RefreshProperties(RefreshProperties.Repaint)
		]
        public string Style
		{
			get
			{
                if (m_style != null)
				    return this.m_style.CSSText;
                return string.Empty;
			}
			set
			{
                if (m_style != null)
				    this.m_style.CSSText = value;
			}
		}

		/// <include file='doc\Label.uex' path='docs/doc[@for="Label.TextAlign"]/*' />
		[
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
		DescriptionRes("Desc_Label_ForeColor"),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(typeof(Color), "Black"),
		Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))
		]
		public Color ForeColor
		{
			get
			{
                if (m_style != null)
				    return this.m_style.ForeColor;
                return Color.Black;
			}
			set
			{
                if (m_style == null)
                    return;
				m_style.ForeColor = value;
			}
		}

		/// <include file='doc\Label.uex' path='docs/doc[@for="Label.BackgroundColor"]/*' />
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DescriptionRes("Desc_Label_BackColor"),
		Category("Appearance"),
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
		DefaultValue(typeof(Color), "Transparent"),
		Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))
		]
		public Color BackColor
		{
			get
			{
				if (m_style != null)
					return this.m_style.BackColor;
				return Color.Transparent;
			}
			set
			{
                if (m_style == null)
                    return;
				m_style.BackColor = value;
			}
		}

		/// <include file='doc\Label.uex' path='docs/doc[@for="Label.Font"]/*' />
		[
		DescriptionRes("Desc_Label_Font"),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Font Font
		{
			get
			{
                if (m_style != null)
				    return this.m_style.Font;
                return null;
			}
			set
			{
                if (m_style == null)
                    return;
				m_style.Font = value;
			}
		}

		/// <include file='doc\Label.uex' path='docs/doc[@for="Label.WordWrap"]/*' />
		[
		EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(true),
		Obsolete("Do not use this property, use WrapMode instead")
		]
		public bool WordWrap
		{
			get
            {
                // Maps onto WrapMode: true means WordWrap and false means NoWrap, so reading back
                // after CharWrap gives false.
                return WrapMode == QuaveRen.Drawing.WrapMode.WordWrap;
            }
			set
            {
                WrapMode = value
                    ? QuaveRen.Drawing.WrapMode.WordWrap
                    : QuaveRen.Drawing.WrapMode.NoWrap;
            }
		}

		/// <include file='doc\Label.uex' path='docs/doc[@for="Label.WrapMode"]/*' />
		[
		DefaultValue(WrapMode.WordWrap),
		DescriptionRes("Desc_Label_WrapMode"),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public WrapMode WrapMode
		{
			// Converts the style proxy's wrap and white-space settings to a WrapMode. Inherit
			// counts as word wrap unless white-space is NoWrap, and unknown values also fall back
			// to word wrap.
			get
			{
				if (m_style != null)
				{
					switch (m_style.WrapMode)
					{
						case MivoVia.ddWrapModeTypes.CharWrap:
							return WrapMode.CharWrap;
						case MivoVia.ddWrapModeTypes.NoWrap:
							return WrapMode.NoWrap;
						case MivoVia.ddWrapModeTypes.Inherit:
							return m_style.WhiteSpace != MivoVia.ddWhiteSpaceTypes.NoWrap 
								? WrapMode.WordWrap 
								: WrapMode.NoWrap;
						default:
							return WrapMode.WordWrap;
					}
				}
				else
				{
					return WrapMode.WordWrap;
				}
			}
			set
			{
				if (m_style != null)
				{
					// Each mode sets both style values, so the getter maps it back the same way:
					// WordWrap is stored as Inherit/Inherit, which the getter reads as WordWrap.
					switch (value)
					{
						case WrapMode.CharWrap:
							m_style.WhiteSpace = MivoVia.ddWhiteSpaceTypes.Inherit;
							m_style.WrapMode = MivoVia.ddWrapModeTypes.CharWrap;
							break;
						case WrapMode.NoWrap:
							m_style.WhiteSpace = MivoVia.ddWhiteSpaceTypes.NoWrap;
							m_style.WrapMode = MivoVia.ddWrapModeTypes.NoWrap;
							break;
						case WrapMode.WordWrap:
							m_style.WhiteSpace = MivoVia.ddWhiteSpaceTypes.Inherit;
							m_style.WrapMode = MivoVia.ddWrapModeTypes.Inherit;
							break;
						default:
							m_style.WhiteSpace = MivoVia.ddWhiteSpaceTypes.Inherit;
							m_style.WrapMode = MivoVia.ddWrapModeTypes.Inherit;
							break;
					}
				}
			}
		}

		/// <include file='doc\Label.uex' path='docs/doc[@for="Label.VerticalAlignment"]/*' />
		[
		DefaultValue(VerticalTextAlignment.Top),
		DescriptionRes("Desc_Label_VerticalAlignment"),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public VerticalTextAlignment VerticalAlignment
		{
			get
			{
				if (m_style != null)
					return VAlignCSSToCanvas(m_style.VerticalAlign);
				else
					return VerticalTextAlignment.Top;
			}
			set
			{
                if (m_style == null)
                    return;
				m_style.VerticalAlign = VAlignCanvasToCSS(value);
			}
		}

		/// <include file='doc\Label.uex' path='docs/doc[@for="Label.Align"]/*' />
		[
		DefaultValue(TextAlignment.Left),
		Category("Appearance"),
		DescriptionRes("Desc_Label_Alignment"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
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

		/// <include file='doc\Label.uex' path='docs/doc[@for="Label.Justify"]/*' />
		[
		DefaultValue(TextJustify.Auto),
		Category("Appearance"),
		DescriptionRes("Desc_Label_Justify"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public TextJustify TextJustify
		{
			get
			{
				if (m_style != null)
					return JustifyCSSToCanvas(m_style.TextJustify);
				return TextJustify.Auto;
			}
			set
			{
				if (m_style == null)
					return;
				m_style.TextJustify = JustifyCanvasToCSS(value);
			}
		}

		[
		DefaultValue(false),
		Category("Behavior"),
		DescriptionRes("Desc_Label_RightToLeft")
		]
		public bool RightToLeft
		{
			get { return rightToLeft; }
			set { rightToLeft = value; }
		}

		/// <include file="doc\Label.uex" path="docs/doc[@for=&quot;Label.ShrinkToFit&quot;]/*" />
		[
		Category("Behavior"),
		DefaultValue(false),
		DescriptionRes("Desc_Label_ShrinkToFit")
		]
		public bool ShrinkToFit
		{
			get
			{
				return m_style.ShrinkToFit == MivoVia.ddShrinkToFitTypes.True;
			}
			set
			{
				m_style.ShrinkToFit = value ? MivoVia.ddShrinkToFitTypes.True : MivoVia.ddShrinkToFitTypes.False;
			}
		}

		/// <include file="doc\Label.uex" path="docs/doc[@for=&quot;Label.MinCondenseRate&quot;]/*" />
		[DefaultValue(MinCondenseRateDefault), DescriptionRes("Desc_MinCondenseRate"), Category("Behavior")]
		public int MinCondenseRate
		{
			// Only 10 to 100 is accepted. Anything else throws, and the stored rate stays as it
			// was.
			get { return minCondenseRate; }
			set {
				if (value < 10 || value > 100)
				{
					throw new Exception(Resources.MinCondenseRate_ValidationError);
				}
				minCondenseRate = value;
			}
		}

		/// <include file='doc\Label.uex' path='docs/doc[@for="Label.SetStyleSheet"]/*' />
		void IControlInternal.SetStyleSheet(MivoVia.StyleSheet sheet)
		{
			// The class name is applied again after the new sheet is attached, so its rules
			// resolve against that sheet.
			m_style.SetStyleSheet(sheet);
			ClassName = this._className;
		}

		/// <include file='doc\Label.uex' path='docs/doc[@for="Label.WriteXml"]/*' />
		protected override bool WriteXml(XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.Label");
			if (!base.WriteXml(controlNode))
				return false;

			if (m_text != null)
				ARUtils.WriteStringAttr(controlNode, "Caption", m_text);
			if (m_hyperLink != null)
				ARUtils.WriteStringAttr(controlNode, "HyperLink", m_hyperLink);
			if(ClassName != "Normal")
				ARUtils.WriteStringAttr(controlNode, "ClassName", ClassName);
			string s = m_style.CSSText;
			if (s != null && s.Length > 0)
				ARUtils.WriteStringAttr(controlNode, "Style", s);

			if (!this.m_multiLine)
				ARUtils.WriteBoolAttr(controlNode, "Multiline", this.m_multiLine);

			if (this.m_angle != 0)
				ARUtils.WriteI4Attr(controlNode, "Angle", this.m_angle);
			if (this.rightToLeft)
				ARUtils.WriteBoolAttr(controlNode, "RightToLeft", this.rightToLeft);
			if (this.characterSpacing != 0)
				ARUtils.WriteSingleAttr(controlNode, "CharacterSpacing", this.characterSpacing);
			if (this.minCondenseRate != MinCondenseRateDefault)
				ARUtils.WriteI4Attr(controlNode, "MinCondenseRate", this.minCondenseRate);
			if (this.lineSpacing != 0)
				ARUtils.WriteSingleAttr(controlNode, "LineSpacing", this.lineSpacing);

			TextControlHelper.WritePaddingXml(controlNode, Padding);

			return true;
		}

		/// <include file='doc\Label.uex' path='docs/doc[@for="Label.ReadXml"]/*' />
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
                RaiseOnComponentChanged();
				return false;
			}

			m_text = null;
			XmlNames.ReadString(controlNode, "Caption", ref m_text);
			m_hyperLink = null;
			XmlNames.ReadString(controlNode, "HyperLink", ref m_hyperLink);
			string className = null;
			XmlNames.ReadString(controlNode, "ClassName", ref className);
			string tempStyle = null;
			XmlNames.ReadString(controlNode, "Style", ref tempStyle);

			// The class name is applied before the style text, so an explicit style is set after
			// the class has been applied.
			ClassName = className;
			int backStyle = 0;
			BackColor = Color.Transparent;
			// Legacy background: BackStyle 1 means white unless a BackColor integer is also
			// present. Any other value leaves the background transparent.
			if (XmlNames.ReadInt32(controlNode, "BackStyle", ref backStyle) && backStyle == 1)
			{
				BackColor = Color.White;
				int bkcolor = 0;
				if (XmlNames.ReadInt32(controlNode, "BackColor", ref bkcolor))
				{
					BackColor = ARUtils.RGBIntToColor(bkcolor);
				}
			}

			this.m_multiLine = true;
			XmlNames.ReadBool(controlNode, "Multiline", ref this.m_multiLine);

			this.m_angle = 0;
			XmlNames.ReadInt32(controlNode, "Angle", ref this.m_angle);

			this.rightToLeft = false;
			XmlNames.ReadBool(controlNode, "RightToLeft", ref this.rightToLeft);

			if (tempStyle != null)
				this.m_style.CSSText = tempStyle;

			// These three are read straight into the fields, so the property range checks do not
			// apply, and absent attributes leave the current values in place.
			XmlNames.ReadSingle(controlNode, "CharacterSpacing", ref this.characterSpacing);
			XmlNames.ReadInt32(controlNode, "MinCondenseRate", ref this.minCondenseRate);
			XmlNames.ReadSingle(controlNode, "LineSpacing", ref this.lineSpacing);

			Padding = TextControlHelper.ReadPadding(controlNode);

			RaiseOnComponentChanged();
			return true;
		}

		/// <summary>
		/// Marks initialization as pending, so the next EndInit runs its one-time fix-ups.
		/// </summary>
		void System.ComponentModel.ISupportInitialize.BeginInit()
		{
			initialized = false;
		}

		/// <summary>
		/// The class name is always pushed into the style proxy. The colour and spacing fix-ups run
		/// only once per BeginInit/EndInit pair.
		/// </summary>
		void System.ComponentModel.ISupportInitialize.EndInit()
		{
			m_style.ClassName = this._className;

			if (!initialized)
			{
				initialized = true;
				Color defaultColor = Color.FromArgb(0, 0, 0);

				//Restore Empty Color.
				if (this.ForeColor == defaultColor)
				{
					// An opaque black built from RGB 0,0,0 is turned back into Color.Empty, so the
					// foreground stays unset instead of fixed to that black.
					this.ForeColor = Color.Empty;
				}
				if(this.tempCharacterSpacing != -1)
				{
					// The spacing is tried again through the setter now that the bounds are set.
					// If it is still wider than the control, the setter parks it once more and the
					// field then goes back to -1.
					this.CharacterSpacing = tempCharacterSpacing;
					tempCharacterSpacing = -1;
				}
			}
		}

	#endregion

	#region Private Methods

		/// <summary>
		/// Calculate Line Height for Cut Label.
		/// </summary>
		/// <param name="f">Font</param>
		/// <returns>Line Height (inch)</returns>
		private float CalcLineHeight(Font f)
		{
			// Font line spacing divided by em height gives line height per em. This is multiplied
			// by the font size in inches, and the extra line spacing in inches is added. Example:
			// a ratio of 1.15 at 12pt gives 0.1917, and 6pt of spacing adds 0.0833, for a total of
			// 0.275.
			Font font = f;
			FontFamily fonty = font.FontFamily;
			int lineSpace = fonty.GetLineSpacing(font.Style);
			float fSize = font.SizeInPoints;
			return lineSpace / (float)fonty.GetEmHeight(font.Style) * (fSize / 72f) + this.lineSpacing / 72f;
		}

		private bool Kinsoku
		{
			// An explicit True or False in the style wins. Auto enables line-break rules for every
			// wrap mode except CharWrap.
			get
			{
				if (m_style.Kinsoku != MivoVia.ddKinsokuTypes.Auto)
					return m_style.Kinsoku == MivoVia.ddKinsokuTypes.True;
				return this.WrapMode != WrapMode.CharWrap;
			}
		}

	#endregion
	}
}
