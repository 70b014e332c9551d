/*
 * Defines a sealed report label control that keeps text, angle, spacing, padding and condense
 * settings in its own fields, and routes colors, font, alignment and wrapping through a style-rule
 * proxy created in the constructor. Two output paths share the same text setup: Draw lays out an
 * RText and paints onto a Graphics through a control site, while Render hands formatted lines,
 * font and spacing to a Page and restores the page state it changed. CanCut and CalcCut snap a
 * vertical split position to whole line heights for page breaks. Settings persist through a
 * flag-prefixed binary format and XML attributes, and EndInit from ISupportInitialize reapplies
 * the class name and any deferred character spacing.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using Hints = GrapeCity.QuaveRen.Document.Section.TextRenderHint;
using Page = GrapeCity.QuaveRen.Document.Section.Page;
using ControlType = GrapeCity.QuaveRen.Document.Section.ControlType;
using RText = GrapeCity.QuaveRen.Drawing.Gdi.RText;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	[DefaultProperty("Text")]
	[DefaultSize(1, 0.2f)]
	[DisplayNameFromResource("LabelDisplayName")]
	[DescriptionRes("Desc_Label")]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.TextEditDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(Resources), "Resources.Label.bmp")]
	public sealed class Label : ARControl, IControlInternal, ISupportInitialize
	{
		#region IControlInternal Members

		/// <summary>
		/// Set to true by the first EndInit after a BeginInit, so the default-color and
		/// deferred-spacing fix-up in EndInit runs once per initialization pair.
		/// </summary>
		private bool initialized;

		/// <summary>
		/// Uses the same RText settings as Render but paints straight onto cache.Graphics; layout
		/// sizes are in inches, so point values are divided by 72 before use.
		/// </summary>
		void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
		{
			Graphics gr = cache.Graphics;
			
			// The control rectangle in report units is shifted by offsetP; the integer device
			// rectangle from ToDevice is used only for the background fill, while the text is laid
			// out in rct.
			RectangleF rct = new RectangleF(m_location, m_size);
			rct.Offset(offsetP);
			controlSite.ToDeviceF(rct);
			var irct = controlSite.ToDevice(rct);

			var backColor = BackColor;
			// Transparent and Empty both mean no background, so nothing is filled.
			if (backColor != Color.Transparent && backColor != Color.Empty)
			{
				gr.FillRectangle(new SolidBrush(backColor), irct);
			}

			// A null text draws only the background.
			if (m_text != null)
			{
				RText txt = new RText(RText.NormalizeLineFeeds(m_text), Font, ForeColor);
				txt.Padding = Padding.ToGdiPadding();
				txt.Alignment = Alignment;
				txt.TextJustify = TextJustify;
				txt.MultiLine = MultiLine;
				// With a condense rate other than the default 100, vertical text and rotation are
				// not applied. Angle is in tenths of a degree, and the integer division turns 900
				// into 90.
				if (MinCondenseRate == MinCondenseRateDefault)
				{
					txt.VerticalText = VerticalText;
					txt.TextAngle = (m_angle/10);
				}
				txt.WrapMode = WrapMode;
				txt.Kinsoku = Kinsoku;
				txt.RightToLeft = rightToLeft;
				txt.CharacterSpacing = (CharacterSpacing/72f);
				txt.LineSpacing = (lineSpacing/72f);
				txt.VertAlignment = VerticalAlignment;
				// Shrinks the layout rectangle on each side by xMultiplier and yMultiplier
				// (divided by 72) before formatting to its width.
				rct.Inflate(-xMultiplier/72f, -yMultiplier/72f);
				txt.FormatText(cache, rct.Width);
				string[] lines = txt.GetLines();
				if (lines == null)
					lines = new string[] {};
				// When formatting yields one line and the mode is Justify without
				// DistributeAllLines, the line is drawn left-aligned instead; Render applies the
				// same rule to the page.
				if (lines.Length == 1 && (Alignment == TextAlignment.Justify && TextJustify != TextJustify.DistributeAllLines))
				{
					txt.Alignment = TextAlignment.Left;
				}
				// The formatted flag is cleared after the alignment may have changed and before
				// Render is called with the layout rectangle.
				txt.m_bFormatted = false;
				txt.Render(cache, rct);
			}
		}

		/// <summary>
		/// Emits the label onto a Page for the vertical slice from startPos to endPos of the
		/// control. Character spacing, line spacing, ScaleX and padding are restored afterwards,
		/// and vertical text, angle and the render hint are reset; TextAlignment, TextJustify,
		/// VerticalTextAlignment, RightToLeft, WrapMode, Font and the colors are left as set here.
		/// </summary>
		void IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos)
		{
			RectangleF bounds = RectangleF.Empty;
			// Example: location Y 1.0, page offset Y 0.5, startPos 0.2 and endPos 0.6 give a slice
			// at Y 1.7 with height 0.4.
			bounds.X = m_location.X + pageOffset.X;
			bounds.Y = m_location.Y + pageOffset.Y + startPos;
			bounds.Width = m_size.Width;
			bounds.Height = endPos - startPos;
			page.ControlInfoBegin(ControlType.Label, Name, bounds);

			var backColor = BackColor;
			// A zero-height control gets no background even when a color is set.
			if (backColor != Color.Transparent && backColor != Color.Empty && m_size.Height != 0f)
			{
				page.BackColor = backColor;
				page.FillRect(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			}

			// Null text is replaced in the field itself, so after a render Text reads as empty
			// rather than null.
			if (m_text == null)
				m_text = string.Empty;

			page.ForeColor = ForeColor;
			RText txt = new RText(RText.NormalizeLineFeeds(m_text), Font, ForeColor);
			// The page takes the negated angle in tenths of a degree, while RText gets whole
			// degrees; both are skipped when condensing is active.
			if (MinCondenseRate == MinCondenseRateDefault)
			{
				page.TextAngle = -m_angle;
				txt.TextAngle = Angle / 10;
				page.VerticalText = VerticalText;
			}
			txt.Padding = Padding.ToGdiPadding();
			txt.Alignment = Alignment;
			txt.TextJustify = TextJustify;
			txt.MultiLine = MultiLine;
			txt.WrapMode = WrapMode;
			txt.Kinsoku = Kinsoku;
			txt.RightToLeft = rightToLeft;
			txt.VertAlignment = VerticalAlignment;
			txt.CharacterSpacing = characterSpacing / 72f;
			txt.LineSpacing = lineSpacing / 72f;

			// Unlike bounds, the text rectangle uses the full control height, not the startPos to
			// endPos slice.
			RectangleF textRect = new RectangleF(pageOffset.X + m_location.X, pageOffset.Y + m_location.Y, m_size.Width, m_size.Height);
			textRect.Inflate(-xMultiplier / 72f, -yMultiplier / 72f);
			// scaleX comes from TextControlHelper.CalcScaleX for the width left after horizontal
			// padding, which is in points and divided by 72.
			float scaleX = TextControlHelper.CalcScaleX(cache, txt, textRect.Width - Padding.Horizontal / 72f, MinCondenseRate);
			Font font = Font;
			Hints savedHints = page.TextRenderHint;
			// Shrink-to-fit is honored only for horizontal, unrotated text without condensing; the
			// saved render hint is restored only on this path because only this path adds
			// Autoshrink.
			bool shrinkToFit = ShrinkToFit && !VerticalText && Angle == 0 && MinCondenseRate == MinCondenseRateDefault;

			// At 90 and 270 degrees the text runs along the height, so lines are formatted to
			// textRect.Height. Example: Angle 900 gives TextAngle 90.
			if (txt.TextAngle == 90f || txt.TextAngle == 270f)
			{
				txt.FormatText(cache, textRect.Height);
			}
			else if (shrinkToFit)
			{
				page.TextRenderHint |= Hints.Autoshrink;
				// The font returned by FormatTextShrinkToFit becomes both the RText font and,
				// below, the page font.
				font = txt.FormatTextShrinkToFit(cache, txt.Font, textRect.Width, textRect.Height);
				txt.Font = font;
			}
			else
			{
				// Dividing the width and the horizontal padding by scaleX lays the text out for a
				// wider box, and page.ScaleX is later set to scaleX for drawing. Example: width 2
				// and scaleX 0.8 format to 2.5; the original padding is put back right after.
				var gdiPadding = txt.Padding;
				txt.Padding = new PaddingEx((int)(gdiPadding.Left / scaleX), gdiPadding.Top, (int)(gdiPadding.Right / scaleX), gdiPadding.Bottom).ToGdiPadding();
				txt.FormatText(cache, textRect.Width / scaleX);
				txt.Padding = gdiPadding;
			}
			page.Font = font;

			// No lines means nothing to draw: vertical text, angle and the render hint are reset
			// before returning, while spacing, scale and padding have not been changed yet.
			string[] lines = txt.GetLines();
			if (lines == null)
			{
				page.VerticalText = false;
				page.TextAngle = 0;
				if (shrinkToFit)
					page.TextRenderHint = savedHints;
				return;
			}

			if (lines.Length == 1 && Alignment == TextAlignment.Justify && TextJustify != TextJustify.DistributeAllLines)
			{
				page.TextAlignment = TextAlignment.Left;
			}
			else
			{
				page.TextAlignment = Alignment;
				if (Alignment == TextAlignment.Justify)
					page.TextJustify = TextJustify;
			}

			// Three or more lines also register the startPos to endPos range on the page.
			if (lines.Length > 2)
				page.SetTextBoundsRange(startPos, endPos);

			string[] justifiedLines = null;
			// For justified output the formatted lines are passed separately as justifiedLines,
			// and lines becomes the logical lines from GetLogicalLines(0).
			if (page.TextAlignment == TextAlignment.Justify)
			{
				justifiedLines = lines;
				lines = txt.GetLogicalLines(0);
			}

			page.VerticalTextAlignment = VerticalAlignment;
			page.RightToLeft = rightToLeft;
			page.WrapMode = WrapMode;

			// The page's spacing, scale and padding are saved for restoring after drawing; each is
			// written only when it differs.
			float oldCharacterSpacing = page.CharacterSpacing;
			float oldLineSpacing = page.LineSpacing;
			float oldScaleX = page.ScaleX;
			float newCharacterSpacing = CharacterSpacing / 72f;
			float newLineSpacing = LineSpacing / 72f;
			PaddingEx oldPadding = page.Padding;

			if (oldCharacterSpacing != newCharacterSpacing)
				page.CharacterSpacing = newCharacterSpacing;
			if (oldLineSpacing != newLineSpacing)
				page.LineSpacing = newLineSpacing;
			if (oldScaleX != scaleX)
				page.ScaleX = scaleX;
			if (oldPadding != Padding)
				page.Padding = Padding;

			// The hyperlink overload is used only for a non-empty link.
			if (!string.IsNullOrEmpty(m_hyperLink))
				page.DrawTextFallback(lines, textRect.Left, textRect.Top, textRect.Width, textRect.Height, m_hyperLink, justifiedLines);
			else
				page.DrawTextFallback(lines, textRect.Left, textRect.Top, textRect.Width, textRect.Height, justifiedLines);

			// Saved values are put back only where they were changed; ScaleX is compared with
			// scaleX because the page holds that value whenever it was changed.
			if (oldCharacterSpacing != page.CharacterSpacing)
				page.CharacterSpacing = oldCharacterSpacing;
			if (oldScaleX != scaleX)
				page.ScaleX = oldScaleX;
			if (oldLineSpacing != page.LineSpacing)
				page.LineSpacing = oldLineSpacing;
			if (oldPadding != Padding)
				page.Padding = oldPadding;

			// Vertical text and angle go back to false and 0 rather than to saved values.
			page.VerticalText = false;
			page.TextAngle = 0;
			if (shrinkToFit)
				page.TextRenderHint = savedHints;
		}

		/// <summary>
		/// Accepts a position below the control's Height, or one already on a line boundary as
		/// CalcCut computes it, within 0.00001. Example: with zero yMultiplier and top padding and
		/// a line height of 0.25, pos 0.5 gives i = 2 and cutPos 0.5, so true; pos 0.6 gives cutPos
		/// 0.5, so false.
		/// </summary>
		bool IControlInternal.CanCut(float pos)
		{
			if (pos > Height)
				return true;
			float lineHeight = CalcLineHeight(Font);
			// i counts whole lines between the top offset (yMultiplier plus top padding, divided
			// by 72) and pos; a position inside the first line maps to 0, which snaps to the very
			// top.
			int i = (int)((pos - (yMultiplier + Padding.Top) / 72f) / lineHeight);
			float cutPos;
			if (i == 0)
				cutPos = 0f;
			else
				cutPos = i * lineHeight + (yMultiplier + Padding.Top) / 72f;
			return Math.Abs(cutPos - pos) < 0.00001;
		}

		/// <summary>
		/// Snaps pos back to the last line boundary not past it, or to 0 inside the first line, and
		/// always returns true. Example: line height 0.25, zero offset, pos 0.6 becomes 0.5.
		/// </summary>
		bool IControlInternal.CalcCut(ref float pos)
		{
			float lineHeight = CalcLineHeight(Font);
			int i = (int)((pos - (yMultiplier + Padding.Top) / 72f) / lineHeight);
			if (i == 0)
			{
				pos = 0f;
				return true;
			}
			pos = i * lineHeight + (yMultiplier + Padding.Top) / 72f;
			return true;
		}

		#region Properties

		private float characterSpacing;

		/// <summary>
		/// Gets or sets the amount of space that a character requires in addition to the normal character space (in point).
		/// </summary>
		[Category("Appearance")]
		[DescriptionRes("Desc_Label_CharacterSpacing")]
		[DefaultValue(0f)]
		public float CharacterSpacing
		{
			get { return characterSpacing; }
			set
			{
				// Bounds is in inches, so the limit in points is the width times 72: a 1-inch-wide
				// label accepts 0 to 72. A larger non-negative value is parked in
				// tempCharacterSpacing for EndInit; negative values are ignored.
				float width = Bounds.Width * 72f;
				if (value >= 0 && value <= width)
				{
					characterSpacing = value;
				}
				else if (value >= 0)
				{
					tempCharacterSpacing = value;
				}
			}
		}

		private float lineSpacing;

		/// <summary>
		/// Gets or sets the space between each line (in point).
		/// </summary>
		[DefaultValue(0f)]
		[Category("Appearance")]
		[DescriptionRes("Desc_Label_LineSpacing")]
		public float LineSpacing
		{
			get { return lineSpacing; }
			set
			{
				// Same check against the height, with no deferral: a 0.2-inch-tall label accepts 0
				// to 14.4 points, and other values are dropped.
				float height = Bounds.Height * 72f;
				if (value >= 0 && value <= height)
				{
					lineSpacing = value;
				}
			}
		}

        /// <summary>
        /// Last assigned or bound value; Text is derived from it.
        /// </summary>
        private object m_value;

        [DescriptionRes("Desc_Label_Value")]
		[Browsable(false)]
        [Category("Data")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get { return m_value; }
            set
            {
                // Text follows every assignment: null clears it, anything else becomes its
                // ToString result.
                m_value = value;
                if (Value == null)
                    Text = null;
                else
                    Text = Value.ToString();
            }
        }


        [DescriptionRes("Desc_Label_VerticalText")]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public bool VerticalText
        {
            // Stored in the style proxy rather than in a field.
            get { return (m_style.DdVerticalFont == MivoVia.ddVerticalFontStyles.True); }
            set { m_style.DdVerticalFont = value ? MivoVia.ddVerticalFontStyles.True : MivoVia.ddVerticalFontStyles.False; }
        }

		/// <summary>
		/// Binding path: DBNull is treated like null and clears both the text and the stored value.
		/// </summary>
		void IControlInternal.SetDefaultBoundValue(object val)
		{
			m_value = val;
			if (val == null || val is DBNull)
			{
				Text = null;
				m_value = null;
				return;
			}
			Text = val.ToString();
		}

		#endregion

        #region Serialization

		/// <summary>
		/// Bit flags written first by QuickSave; a set bit means its value follows. The stream
		/// order is fixed by the write sequence, not the bit values: text, angle, class name,
		/// style, hyperlink, character spacing, condense rate, line spacing, padding.
		/// </summary>
		private enum QuickSaveFlags : uint
		{
			TEXT                 = 0x0001,
            ANGLE                = 0x0002,
            CLASSNAME            = 0x0004,
            HYPERLINK            = 0x0008,
            MULTILINE            = 0x0010,
            STYLE                = 0x0020,
            CHARACTERSPACING     = 0x0040,
			LINESPACING          = 0x0080,
			PADDING              = 0x0100,
			MINCONDENSERATE      = 0x0200,
		}

		/// <summary>
		/// Writes the base data, then the flags, then only the flagged values, so QuickLoad must
		/// read them in exactly this order. Example: text "A" and Angle 900 with everything else at
		/// defaults and an empty style writes flags 0x0003, the string, then the Int32 900.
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

            // Normal and empty class names count as the default and are not written.
            string className = ClassName;
            string style = m_style.CSSText;

            if (className != null && className != "Normal" && className.Length > 0)
                flags |= (uint)QuickSaveFlags.CLASSNAME;
            if (style.Length > 0)
                flags |= (uint)QuickSaveFlags.STYLE;
            if (CharacterSpacing != 0)
                flags |= (uint)QuickSaveFlags.CHARACTERSPACING;
            if (MinCondenseRate != MinCondenseRateDefault)
				flags |= (uint)QuickSaveFlags.MINCONDENSERATE;
            if (LineSpacing != 0)
                flags |= (uint)QuickSaveFlags.LINESPACING;
            if (Padding != PaddingEx.Empty)
                flags |= (uint)QuickSaveFlags.PADDING;

            binWriter.Write(flags);
            if ((flags & (uint)QuickSaveFlags.TEXT) != 0)
                binWriter.Write(m_text);
			if ((flags & (uint)QuickSaveFlags.ANGLE) != 0)
				binWriter.Write(m_angle);
            if ((flags & (uint)QuickSaveFlags.CLASSNAME) != 0)
                binWriter.Write(className);
            if ((flags & (uint)QuickSaveFlags.STYLE) != 0)
                binWriter.Write(style);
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
        /// Reads what QuickSave wrote in the same order; each absent value is reset to its default
        /// instead of keeping earlier state.
        /// </summary>
        protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);

			uint flags = binReader.ReadUInt32();

			// Fast path when text is the only flag: reads the text and resets angle, style and
			// hyperlink; class name, spacing, condense rate and padding are not touched.
			if (flags == (uint)QuickSaveFlags.TEXT)
			{
				m_text = binReader.ReadString();
                m_angle = 0;
                this.Style = "";
                m_hyperLink = null;
            }
			else
			{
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
                // The CSS text is assigned only when it differs from the current value.
                if ((flags & (uint)QuickSaveFlags.STYLE) != 0)
                {
                    string val = binReader.ReadString();
                    if (m_style.CSSText != val)
                        m_style.CSSText = val;
                }
                else
                    this.Style = "";
                if ((flags & (uint)QuickSaveFlags.HYPERLINK) != 0)
                    m_hyperLink = binReader.ReadString();
                else
                    m_hyperLink = null;
                if ((flags & (uint)QuickSaveFlags.CHARACTERSPACING) != 0)
                    characterSpacing = binReader.ReadSingle();
                else
                    characterSpacing = 0;
				// The field is assigned directly, so the 10 to 100 check in MinCondenseRate is not
				// applied to loaded data.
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
        }

		#endregion

        /// <summary>
        /// Padding in points; Render and the cut methods divide it by 72.
        /// </summary>
        PaddingEx _padding = PaddingEx.Empty;

        [Category("Layout")]
        [TypeConverter(typeof(PaddingEx.PaddingExConverter))]
        [DescriptionRes("Desc_Label_Padding")]
        [DefaultValue(typeof(PaddingEx), "0, 0, 0, 0")]
        public PaddingEx Padding
        {
            get { return _padding; }
            set
            {
                // Only a changed value is stored, passed through ClampNegativePaddingToZero.
                if (_padding != value)
                    _padding = DataDynamics.Utility.LayoutUtils.ClampNegativePaddingToZero(value);
            }
        }

		/// <summary>
		/// May be null or empty; Render turns null into empty, and QuickSave writes no text for
		/// either.
		/// </summary>
		private string m_text;

		[Localizable(true)]
		[Category("Data")]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[DescriptionRes("Desc_Label_Text")]
		public string Text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		private string m_hyperLink;

		[DescriptionRes("Desc_Label_HyperLink")]
		[Localizable(true)]
		[Category("Data")]
		public string HyperLink
		{
			get { return m_hyperLink; }
			set { m_hyperLink = value; }
		}

		private bool m_multiLine = true;

		/// <summary>
		/// Gets or sets a value indicating whether set text can use multiline.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(true)]
		[DescriptionRes("Desc_Label_MultiLine")]
		public bool MultiLine
		{
			get { return m_multiLine; }
			set { m_multiLine = value; }
		}

		private int m_angle;

		/// <summary>
		/// Gets or sets the rotation angle in tenths of a degree.
		/// </summary>
		[DescriptionRes("Desc_Label_Angle")]
		[Category("Behavior")]
		[DefaultValue(0)]
		public int Angle
		{
			get { return m_angle; }
			set { m_angle = value; }
		}

		/// <summary>
		/// _className keeps the requested class name so it can be reapplied to m_style after a
		/// style sheet change or in EndInit; tempCharacterSpacing holds a deferred spacing, with -1
		/// meaning none.
		/// </summary>
		private string _className = "Normal";
		private float tempCharacterSpacing = -1;

		[DescriptionRes("Desc_Label_ClassName")]
		[Category("Appearance")]
		[Localizable(true)]
		[DefaultValue("Normal")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportClassNameConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public string ClassName
		{
			// The getter reads from the proxy, so it can differ from _className.
			get { return m_style.ClassName; }
			set
			{
				// Null becomes Normal; the proxy is updated only if it exists.
				_className = value ?? "Normal";
				if (m_style != null)
					m_style.ClassName = _className;
			}
		}

		/// <summary>
		/// Assigns an empty class name and then the previous one, so the proxy receives the class
		/// name anew.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void RefreshStyles()
		{
			string name = ClassName;
			ClassName = String.Empty;
			ClassName = name;
		}

		#region Members made non-browsable

		[Category("Appearance")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Localizable(true)]
		[DescriptionRes("Desc_Label_Style")]
		public string Style
		{
			get
			{
				// Style is the proxy's CSS text; the color, font, alignment and wrap properties
				// below also read and write the proxy.
				return m_style != null ? m_style.CSSText : string.Empty;
			}
			set
			{
				if (m_style != null)
					m_style.CSSText = value;
			}
		}

		[Category("Appearance")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[DefaultValue(typeof(Color), "Black")]
		[DescriptionRes("Desc_Label_ForeColor")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color ForeColor
		{
			// Without a proxy the getter returns Black and the setter does nothing; BackColor and
			// Font follow the same pattern with Transparent and null.
			get
			{
				return m_style != null ? m_style.ForeColor : Color.Black;
			}
			set
			{
				if (m_style == null)
					return;
				m_style.ForeColor = value;
			}
		}

		[Category("Appearance")]
		[DescriptionRes("Desc_Label_BackColor")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[DefaultValue(typeof(Color), "Transparent")]
		public Color BackColor
		{
			get
			{
				return m_style != null ? m_style.BackColor : Color.Transparent;
			}
			set
			{
				if (m_style == null)
					return;
				m_style.BackColor = value;
			}
		}

		[Category("Appearance")]
		[DescriptionRes("Desc_Label_Font")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Font Font
		{
			get
			{
				return (m_style != null) ? m_style.Font : null;
			}
			set
			{
				if (m_style == null)
					return;
				m_style.Font = value;
			}
		}

		#endregion

		#region Behaviors

		/// <summary>
		/// This property is obsolete and it should not be used. Use <see cref="WrapMode"/> instead.
		/// </summary>
		[Obsolete("Do not use this property, use WrapMode instead")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public bool WordWrap
		{
			// CharWrap reads as false here, the same as NoWrap; writing false always selects
			// NoWrap.
			get { return WrapMode == WrapMode.WordWrap; }
			set { WrapMode = value ? WrapMode.WordWrap : WrapMode.NoWrap; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Appearance")]
		[DefaultValue(WrapMode.WordWrap)]
		[DescriptionRes("Desc_Label_WrapMode")]
		public WrapMode WrapMode
		{
			// Inherit in the proxy means word wrap unless WhiteSpace is NoWrap. Example: the
			// setter stores WordWrap as Inherit plus WhiteSpace Inherit, which reads back as
			// WordWrap.
			get
			{
				if (m_style == null)
					return WrapMode.WordWrap;
				switch (m_style.WrapMode)
				{
					case MivoVia.ddWrapModeTypes.NoWrap:
						return WrapMode.NoWrap;
					case MivoVia.ddWrapModeTypes.CharWrap:
						return WrapMode.CharWrap;
					case MivoVia.ddWrapModeTypes.Inherit:
						return (m_style.WhiteSpace == MivoVia.ddWhiteSpaceTypes.NoWrap) ? WrapMode.NoWrap : WrapMode.WordWrap;
					default:
						return WrapMode.WordWrap;
				}
			}
			set
			{
				if (m_style == null)
					return;
				// Both WhiteSpace and WrapMode are written so the getter reads the same mode back;
				// unknown values fall back to word wrap.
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

		[DescriptionRes("Desc_Label_VerticalAlignment")]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(VerticalTextAlignment.Top)]
		public VerticalTextAlignment VerticalAlignment
		{
			// Converted between the proxy's CSS value and the canvas enum by ARControl helpers,
			// with Top when there is no proxy.
			get { return (m_style != null) ? ARControl.VAlignCSSToCanvas(m_style.VerticalAlign) : VerticalTextAlignment.Top; }
			set
			{
				if (m_style == null)
					return;
				m_style.VerticalAlign = ARControl.VAlignCanvasToCSS(value);
			}
		}

		[DescriptionRes("Desc_Label_Alignment")]
		[DefaultValue(TextAlignment.Left)]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextAlignment Alignment
		{
			get { return (m_style != null) ? ARControl.AlignCSSToCanvas(m_style.TextAlign) : TextAlignment.Left; }
			set
			{
				if (m_style == null)
					return;
				m_style.TextAlign = ARControl.AlignCanvasToCSS(value);
			}
		}

		[DescriptionRes("Desc_Label_Justify")]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(TextJustify.Auto)]
		public TextJustify TextJustify
		{
			get { return (m_style != null) ? ARControl.JustifyCSSToCanvas(m_style.TextJustify) : TextJustify.Auto; }
			set
			{
				if (m_style == null)
					return;
				m_style.TextJustify = ARControl.JustifyCanvasToCSS(value);
			}
		}

		private bool rightToLeft;

		[Category("Behavior")]
		[DescriptionRes("Desc_Label_RightToLeft")]
		[DefaultValue(false)]
		public bool RightToLeft
		{
			get { return rightToLeft; }
			set { rightToLeft = value; }
		}

		[DescriptionRes("Desc_Label_ShrinkToFit")]
		[Category("Behavior")]
		[DefaultValue(ShrinkToFitDefault)]
		public bool ShrinkToFit
		{
			// Render honors this only without rotation, vertical text or condensing.
			get { return m_style.ShrinkToFit == MivoVia.ddShrinkToFitTypes.True; }
			set { m_style.ShrinkToFit = value ? MivoVia.ddShrinkToFitTypes.True : MivoVia.ddShrinkToFitTypes.False; }
		}

		private const bool ShrinkToFitDefault = false;
		/// <summary>
		/// Condense rate between 10 and 100; any value other than 100 makes Draw and Render skip
		/// vertical text and rotation.
		/// </summary>
		private int minCondenseRate = MinCondenseRateDefault;
		private const int MinCondenseRateDefault = 100;

		[Category("Behavior")]
		[DefaultValue(MinCondenseRateDefault)]
		[DescriptionRes("Desc_MinCondenseRate")]
		public int MinCondenseRate
		{
			get { return minCondenseRate; }
			set
			{
				// Values outside 10 to 100 inclusive throw; 100 is both the default and the
				// maximum.
				if (value < 10 || value > MinCondenseRateDefault)
				{
					throw new Exception(Resources.MinCondenseRate_ValidationError);
				}
				minCondenseRate = value;
			}
		}

		#endregion

		void IControlInternal.SetStyleSheet(MivoVia.StyleSheet sheet)
		{
			// After switching sheets, the stored class name is reapplied to the proxy.
			m_style.SetStyleSheet(sheet);
			ClassName = _className;
		}

		#region ctor

		private readonly MivoVia.StyleSheetRuleProxy m_style;

		public Label()
		{
			// The proxy starts on the global style sheet, and the size of 1 by 0.2 matches the
			// DefaultSize attribute.
			m_style = new MivoVia.StyleSheetRuleProxy();
			m_style.SetStyleSheet(SectionReport.GlobalStyleSheet);
			m_size = new SizeF(1f, .2f);
		}

		#endregion

		#region xml import/export

		/// <summary>
		/// Writes the type attribute before the base data and returns false if the base fails;
		/// afterwards only non-default values are written, with Multiline written only when false
		/// and padding left to TextControlHelper.
		/// </summary>
		protected override bool WriteXml(System.Xml.XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.Label");

			if (!base.WriteXml(controlNode))
				return false;

			if (m_text != null)
				ARUtils.WriteStringAttr(controlNode, "Caption", m_text);

			if (m_hyperLink != null)
				ARUtils.WriteStringAttr(controlNode, "HyperLink", m_hyperLink);

            if (ClassName != "Normal")
                ARUtils.WriteStringAttr(controlNode, "ClassName", ClassName);

            string style = m_style.CSSText;

            if (style != null && style.Length > 0)
                ARUtils.WriteStringAttr(controlNode, "Style", style);
			
			if (!m_multiLine)
				ARUtils.WriteBoolAttr(controlNode, "Multiline", m_multiLine);

			if (m_angle != 0)
				ARUtils.WriteI4Attr(controlNode, "Angle", m_angle);

			if (rightToLeft)
				ARUtils.WriteBoolAttr(controlNode, "RightToLeft", rightToLeft);

            if (characterSpacing != 0)
                ARUtils.WriteSingleAttr(controlNode, "CharacterSpacing", characterSpacing);

            if (minCondenseRate != MinCondenseRateDefault)
                ARUtils.WriteI4Attr(controlNode, "MinCondenseRate", minCondenseRate);

            if (lineSpacing != 0)
                ARUtils.WriteSingleAttr(controlNode, "LineSpacing", lineSpacing);

            TextControlHelper.WritePaddingXml(controlNode, Padding);

            return true;
		}

		/// <summary>
		/// Raises the component-changed notification on both failure and success. Most fields are
		/// reset to their defaults before their read, so the default remains unless the read
		/// assigns a value.
		/// </summary>
		protected override bool ReadXml(System.Xml.XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				this.RaiseOnComponentChanged();
				return false;
			}

			m_text = null;
            XmlNames.ReadString(controlNode, "Caption", ref m_text);

			m_hyperLink = null;
			XmlNames.ReadString(controlNode, "HyperLink", ref m_hyperLink);

            string className = null;
            XmlNames.ReadString(controlNode, "ClassName", ref className);

            string style = null;
            XmlNames.ReadString(controlNode, "Style", ref style);

            // The class name is applied first, and the CSS text read from the node is set on top
            // of it further down.
            ClassName = className;

			// BackStyle 1 means an opaque background: White unless a BackColor integer is present,
			// converted by RGBIntToColor; any other or missing BackStyle leaves Transparent. The
			// same variable is reused for the color read.
			int backStyle = 0;
            BackColor = Color.Transparent;
            if (XmlNames.ReadInt32(controlNode, "BackStyle", ref backStyle) && backStyle == 1)
			{
				BackColor = Color.White;
				if (XmlNames.ReadInt32(controlNode, "BackColor", ref backStyle) == true)
					BackColor = ARUtils.RGBIntToColor(backStyle);
			}

			m_multiLine = true;
			XmlNames.ReadBool(controlNode, "Multiline", ref m_multiLine);

			m_angle = 0;
			XmlNames.ReadInt32(controlNode, "Angle", ref m_angle);

			rightToLeft = false;
			XmlNames.ReadBool(controlNode, "RightToLeft", ref rightToLeft);

            if (style != null)
                m_style.CSSText = style;

            // Unlike the fields above, these are not reset before the read, and minCondenseRate is
            // assigned without the 10 to 100 check.
            XmlNames.ReadSingle(controlNode, "CharacterSpacing", ref characterSpacing);
            XmlNames.ReadInt32(controlNode, "MinCondenseRate", ref minCondenseRate);
            XmlNames.ReadSingle(controlNode, "LineSpacing", ref lineSpacing);
            Padding = TextControlHelper.ReadPadding(controlNode);

            this.RaiseOnComponentChanged();

			return true;
		}
		#endregion

		#region ISupportInitialize Members

		void ISupportInitialize.BeginInit()
		{
			// Clears the flag so the next EndInit runs its one-time fix-up.
			initialized = false;
		}

		void ISupportInitialize.EndInit()
		{
			// The class name is pushed to the proxy on every EndInit, even when the fix-up below
			// has already run.
			m_style.ClassName = _className;
			// We set the default color here instead of in the constructor.
			// This is one way that we can tell the difference between the default color
			// and a color the user sets.
			if (!initialized)
			{
				initialized = true;

				// Color.FromArgb(0, 0, 0) is opaque black built from components; Color's == also
				// compares known-color identity, so a named Color.Black does not match it.
				Color unsetForeColor = Color.FromArgb(0, 0, 0);
				if (ForeColor == unsetForeColor)
				{
					ForeColor = Color.Empty;
				}

				// A spacing parked by the CharacterSpacing setter is passed through the setter
				// again against the current Bounds, then the sentinel is set back to -1.
				if (tempCharacterSpacing != -1f)
				{
					CharacterSpacing = tempCharacterSpacing;
					tempCharacterSpacing = -1;
				}
			}
		}

		/// <summary>
		/// Line height in inches: the family's line spacing over its em height, times the font size
		/// in inches, plus LineSpacing in inches. Example: line spacing 2400 over em height 2000 at
		/// 12 pt gives 1.2 × 0.1667 = 0.2, and LineSpacing 7.2 adds 0.1 for 0.3.
		/// </summary>
		private float CalcLineHeight(Font f)
		{
			Font myFont = f;
			FontFamily family = myFont.FontFamily;
			float spacing = family.GetLineSpacing(myFont.Style);
			float size = myFont.SizeInPoints;
			float ems = family.GetEmHeight(myFont.Style);
			float retVal =(spacing/ems) * (size/72f) + lineSpacing/72f;
			return retVal;
		}

		#endregion

		bool Kinsoku
		{
			get
			{
				// An explicit True or False in the proxy wins; Auto turns it on for every wrap
				// mode except CharWrap.
				if (m_style.Kinsoku != MivoVia.ddKinsokuTypes.Auto)
					return (m_style.Kinsoku == MivoVia.ddKinsokuTypes.True);
				return WrapMode != WrapMode.CharWrap;
			}
		}

		#endregion  IControlInternal Members
	} // class Label
} // namespace
