/*
 * A sealed report label control that keeps most of its appearance (colors, font, alignment,
 * wrapping, vertical text, shrink-to-fit) in a style rule proxy and the rest in its own fields.
 * Render lays the text out through TextLayout, either shrinking the font to fit or computing a
 * horizontal condense scale. It then pushes spacing, scale and padding onto the DrawCanvas, draws,
 * and puts the canvas values back. CanCut and CalcCut snap a page break position to a text line
 * boundary. The control persists itself as a flag-guarded binary block or as XML attributes, and
 * EndInit reapplies the class name and any deferred character spacing after loading.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.ComponentModel;
using MivoVia;
using DataDynamics.Utility;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Controls;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    ///  Summary description for Label.
    /// </summary>
    [DefaultSize(1.0F, 0.2F)]
    [DefaultProperty("Text")]
    [ToolboxItem(false)]
    [ToolboxBitmap(typeof(Resources), "Resources.Label.bmp")]
    [DescriptionRes("Desc_Label")]
    [Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.TextEditDesigner, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.ComponentModel.Design.IDesigner))]
    [DisplayNameFromResource("LabelDisplayName")]
    public sealed class Label : ARControl, IControlInternal, ISupportInitialize
    {
        #region QuickSave

        /// <summary>
        /// Bits of the single uint that QuickSave writes ahead of the optional values; a set bit
        /// means its value follows. The stream order is fixed by QuickSave, not by bit value: text,
        /// angle, class name, style, hyperlink, character spacing, min condense rate, line spacing,
        /// padding.
        /// </summary>
        [Flags]
        private enum QuickSaveFlags : uint
        {
            TEXT             = 0x00000001,
            ANGLE            = 0x00000002,
            CLASSNAME        = 0x00000004,
            HYPERLINK        = 0x00000008,
            MULTILINE        = 0x00000010,
            STYLE            = 0x00000020,
            CHARACTERSPACING = 0x00000040,
            LINESPACING      = 0x00000080,
            PADDING          = 0x00000100,
            MINCONDENSERATE  = 0x00000200,
        }

        #endregion

        #region fields
        /// <summary>
        /// Cleared by BeginInit and set by the first EndInit, so the fix-ups in EndInit run once
        /// per BeginInit/EndInit cycle.
        /// </summary>
        private bool initialized = false;
        private const bool ShrinkToFitDefault = false;
        /// <summary>
        /// A rate of 100 means no condensing; any other value makes Render skip rotation, vertical
        /// text and shrink-to-fit and compute a horizontal scale instead.
        /// </summary>
        private const int MinCondenseRateDefault = 100;
        /// <summary>
        /// Kept apart from the proxy so the class can be applied again after the proxy gets a new
        /// style sheet (SetStyleSheet, EndInit); a null assignment is stored as "Normal".
        /// </summary>
        private string _className = "Normal";
        /// <summary>
        /// -1 marks "nothing pending". The CharacterSpacing setter parks a non-negative value here
        /// when it is wider than the current bounds, and EndInit tries it again once the bounds are
        /// loaded.
        /// </summary>
        private float tempCharacterSpacing = -1f;
        // CharacterSpacing & LineSpacing
        private float characterSpacing = 0F;
        /// <summary>
        /// Both spacings are kept in points; Render and the canvas use them divided by 72, e.g. 36
        /// becomes 0.5.
        /// </summary>
        private float lineSpacing = 0F;
        private object m_value = null;
        // Private members
        private string m_text = null;
        private string m_hyperLink = null;
        private bool m_multiLine = true;
        /// <summary>
        /// In tenths of a degree: 900 is 90 degrees. Render reduces it to 0..3599 before use.
        /// </summary>
        private int m_angle = 0;
        // Implement padding property
        private PaddingEx _padding = PaddingEx.Empty;
        /// <summary>
        /// Created once in the constructor; every style-backed property below (colors, font,
        /// alignment, wrap, vertical text, shrink-to-fit) reads and writes through it.
        /// </summary>
        private readonly StyleSheetRuleProxy m_style;
        // fix=gc-5804.
        private int minCondenseRate = 100;
        //TextReadingOrderTypes
        private bool rightToLeft = false;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Label"/> class.
        /// </summary>
        public Label()
        {
            // Bound to the global style sheet at construction so class rules resolve before a
            // report-specific sheet is handed over through SetStyleSheet.
            m_style = new StyleSheetRuleProxy();
            //fix for gc-3131.
            m_style.SetStyleSheet(SectionReport.GlobalStyleSheet);
            // Matches the DefaultSize attribute on the class (1.0 by 0.2).
            m_size = new SizeF(1.0F, 0.2F);
        }

        protected override GrapeCity.QuaveRen.Document.Section.ControlType ControlType
        {
            get
            {
                return GrapeCity.QuaveRen.Document.Section.ControlType.Label;
            }
        }

        /// <summary>
        /// Returns the rectangle of the slice between startPos and endPos rather than of the whole
        /// control. Example: location Y 0.5, page offset Y 1, startPos 0.2, endPos 0.6 gives Y 1.7
        /// and height 0.4, with the control's own width.
        /// </summary>
        protected override RectangleF GetControlBounds(PointF pageOffset, float startPos, float endPos)
        {
            RectangleF rect = RectangleF.Empty;
            rect.X = m_location.X + pageOffset.X;
            rect.Y = m_location.Y + pageOffset.Y + startPos;
            rect.Width = m_size.Width;
            rect.Height = endPos - startPos;
            return rect;
        }

        /// <summary>
        /// Draws the slice of the label between startPos and endPos. It fills the background,
        /// builds layout parameters from the control's properties, lays the text out by shrinking
        /// or by condensing, and sets alignment. It then applies spacing, scale and padding to the
        /// canvas only where they differ, draws, and restores the changed canvas values together
        /// with angle, vertical text and render hint.
        /// </summary>
        void IControlInternal.Render(DrawCanvas page, PointF pageOffset, float startPos, float endPos)
        {
            // The background covers only the slice being drawn, and is skipped for transparent or
            // empty colors or a zero-height control.
            if (this.BackColor != Color.Transparent &&
                this.BackColor != Color.Empty &&
                m_size.Height != 0)
            {
                page.BackColor = this.BackColor;
                page.FillRect(m_location.X + pageOffset.X, m_location.Y + pageOffset.Y + startPos, m_size.Width, endPos - startPos);
            }

            // After this a null caption reads back as an empty string through Text as well.
            if (m_text == null) m_text = String.Empty;

            page.ForeColor = this.ForeColor;
            TextLayoutParams lp = new TextLayoutParams();
            lp.HorizontalAlignment = this.Alignment;
            lp.TextJustify = this.TextJustify;
            lp.MultiLine = this.MultiLine;
            lp.WrapMode = this.WrapMode;
            lp.EnableKinsoku = this.Kinsoku;
            lp.IsRtl = this.rightToLeft;
            lp.VerticalAlignment = this.VerticalAlignment;
            // Points to the canvas unit: 72 points per unit, so a spacing of 18 becomes 0.25.
            lp.CharacterSpacing = this.characterSpacing / 72f;
            lp.LineSpacing = this.lineSpacing / 72f;

            // TextAngle must be 0-3600
            int angle = this.m_angle % 3600;
            // The second modulo folds negative angles into range: -900 % 3600 is -900, plus 3600
            // is 2700; 4500 becomes 900 after the first step.
            angle = (angle + 3600) % 3600;

            // Rotation and vertical text are set only when no condensing is asked for. The canvas
            // angle is the negated value in tenths, while the layout gets whole degrees, e.g. 900
            // gives -900 on the page and 90 in lp.
            if (MinCondenseRate == MinCondenseRateDefault)
            {
                page.TextAngle = (-angle);
                lp.TextAngle = angle / 10;

                page.VerticalText = this.VerticalText;
                lp.IsVertical = this.VerticalText;
            }

            RectangleF controlRect = new RectangleF(pageOffset.X + m_location.X, pageOffset.Y + m_location.Y, m_size.Width, m_size.Height);
            // Shrinks the drawing rectangle on each side by xMultiplier and yMultiplier divided by
            // 72; layout and drawing both use this inner rectangle.
            controlRect.Inflate(-(this.xMultiplier / 72f), -(this.yMultiplier / 72f));

            // fix=gc-5749_gc-5750.
            var scaleX = 1f;
            var originalFont = Font;
            var originalRenderHint = page.TextRenderHint;
            var text = NormalizeLineFeeds(this.Text);
            TextLayoutResult layout;
            // Shrink-to-fit runs only for horizontal, unrotated text with the default condense
            // rate. This same condition later decides whether the render hint is put back.
            if (ShrinkToFit && !VerticalText && angle == 0 && MinCondenseRate == MinCondenseRateDefault)
            {
                lp.Padding = Padding;
                page.TextRenderHint |= TextRenderHint.Autoshrink;
                // The layout reports the font size it fitted. A new Font is built only when that
                // size differs, so the canvas draws with the shrunk size.
                layout = TextLayout.LayoutShrinkToFit(text, Font, controlRect.Width, controlRect.Height, lp, out var fontSize);
                if (fontSize != originalFont.Size)
                {
                    // Don't use font.SizeInPoints
                    originalFont = new Font(originalFont.OriginalFontName, fontSize, originalFont.Style, originalFont.Unit, originalFont.GdiCharSet, originalFont.GdiVerticalFont);
                }
            }
            else
            { // fix=gc-6218.
                // Condense path: the scale is computed from the width left after horizontal
                // padding (points divided by 72) and the minimum condense rate.
                scaleX = TextControlHelper.CalcScaleX(TextLayout, text, Font, controlRect.Width - Padding.Horizontal / 72f, lp, MinCondenseRate);
                var width = controlRect.Width;
                // For 90 and 270 degrees the text runs along the control's height, so the height
                // is used as layout width and padding is left unscaled. Otherwise width and side
                // padding are divided by the scale, so layout happens in unscaled space: scale 0.8
                // and width 2 give a layout width of 2.5.
                if (angle != 900 && angle != 2700)
                {
                    lp.Padding = new PaddingEx((int)(Padding.Left / scaleX), Padding.Top, (int)(Padding.Right / scaleX), Padding.Bottom);
                    width /= scaleX;
                }
                else
                {
                    lp.Padding = Padding;
                    width = controlRect.Height;
                }
                layout = TextLayout.Layout(text, Font, width, lp);
            }
            // The canvas font is either the original or the shrunk copy built above.
            page.Font = originalFont;
            string[] strs = layout.Strings;
            // When the layout produces no lines, nothing is drawn. Rotation, vertical text and the
            // render hint are put back here; spacing, scale and padding have not yet been changed
            // on the page.
            if (strs == null)
            {
                page.VerticalText = false;
                page.TextAngle = 0;
                if (ShrinkToFit && !VerticalText && angle == 0 && MinCondenseRate == MinCondenseRateDefault)
                {
                    page.TextRenderHint = originalRenderHint;
                }

                return;
            }
            // A justified label that lays out to a single line is drawn left-aligned unless
            // DistributeAllLines is chosen. Otherwise the control's alignment is used, and the
            // justify mode is passed only for Justify.
            if (strs.Length == 1 && Alignment == TextAlignment.Justify && TextJustify != TextJustify.DistributeAllLines)
            {
                page.TextAlignment = TextAlignment.Left;
            }
            else
            {
                page.TextAlignment = Alignment;
                if (Alignment == TextAlignment.Justify)
                {
                    page.TextJustify = TextJustify;
                }
            }

            // TextBoundsRange for setting highlight front picking
            if (strs.Length > 1) page.SetTextBoundsRange(startPos, endPos);

            string[] strsLeft = null;
            // For justified drawing the wrapped lines go in as strsLeft and strs becomes the
            // logical strings when the layout has them, else the same wrapped lines.
            if (page.TextAlignment == TextAlignment.Justify)
            {
                strsLeft = strs;
                strs = layout.LogicalStrings ?? layout.Strings;
            }
            page.VerticalTextAlignment = VerticalAlignment; //#DOI-18420

            page.RightToLeft = this.rightToLeft;
            page.WrapMode = this.WrapMode;

            // Canvas values are saved so that only what this label changes is set now and restored
            // after drawing.
            var originalCharacterSpacing = page.CharacterSpacing;
            var originalLineSpacing = page.LineSpacing;
            var originalScale = page.ScaleX;
            // Same conversion as the layout parameters above, so layout and drawing agree on
            // spacing.
            var newCharacterSpacingInPoints = CharacterSpacing / 72f;
            var newLineSpacingInPoints = LineSpacing / 72f;
            var originalPadding = page.Padding;
            if (originalCharacterSpacing != newCharacterSpacingInPoints)
            {
                page.CharacterSpacing = newCharacterSpacingInPoints;
            }
            if (originalLineSpacing != newLineSpacingInPoints)
            {
                page.LineSpacing = newLineSpacingInPoints;
            }
            if (originalScale != scaleX)
            {
                page.ScaleX = scaleX;
            }
            if (originalPadding != Padding)
            {
                page.Padding = Padding;
            }
            // The overload with a link is used only for a non-empty hyperlink; otherwise the plain
            // overload draws the same lines.
            if (!string.IsNullOrEmpty(m_hyperLink))
            {
                // Changed the render function to a function that can handle horizontal text.
                page.DrawTextFallback(strs, controlRect.Left, controlRect.Top, controlRect.Width, controlRect.Height, m_hyperLink, strsLeft);
            }
            else
            {
                // #DOI-23587.
                page.DrawTextFallback(strs, controlRect.Left, controlRect.Top, controlRect.Width, controlRect.Height, strsLeft);
            }

            // Spacing and line spacing are compared with the canvas's current values, while scale
            // and padding are compared with the values this method applied.
            if (originalCharacterSpacing != page.CharacterSpacing)
            {
                page.CharacterSpacing = originalCharacterSpacing;
            }
            if (originalScale != scaleX)
            {
                page.ScaleX = originalScale;
            }
            // should restore LineSpacing also (Windows side supports it).
            if (originalLineSpacing != page.LineSpacing)
            {
                page.LineSpacing = originalLineSpacing;
            }
            if (originalPadding != Padding)
            {
                page.Padding = originalPadding;
            }

            // text angle must be 0.
            page.VerticalText = false;
            page.TextAngle = 0;
            // The render hint is put back only under the same condition that added Autoshrink
            // above.
            if (ShrinkToFit && !VerticalText && angle == 0 && MinCondenseRate == MinCondenseRateDefault)
            {
                page.TextRenderHint = originalRenderHint;
            }
        }

        #region IControlInternal Members
        bool IControlInternal.CanCut(float pos)
        {
            if (pos > this.Height) return true;

            float lineHeight = ARControl.CalcLineHeight(Font, LineSpacing);
            // Top margin is yMultiplier plus top padding, both in points, divided by 72.
            float topMargin = (yMultiplier + this.Padding.Top) / 72f;
            int line = (int)((pos - topMargin) / lineHeight);

            float top;
            if (line == 0) top = 0;
            else top = line * lineHeight + topMargin;

            // A small tolerance absorbs float rounding in the boundary match.
            if (Math.Abs(top - pos) < .00001) return true;

            return false;
        }

        bool IControlInternal.CalcCut(ref float pos)
        {
            float lineHeight = ARControl.CalcLineHeight(this.Font, this.LineSpacing);
            float topMargin = (yMultiplier + this.Padding.Top) / 72f;
            int line = (int)((pos - topMargin) / lineHeight);
            if (line == 0) pos = 0;
            else pos = line * lineHeight + topMargin;
            return true;
        }
        #endregion

        // CharacterSpacing & LineSpacing
        [DefaultValue(0F)]
        [DescriptionRes("Desc_Label_CharacterSpacing")]
        [Category("Appearance")]
        public float CharacterSpacing
        {
            get { return this.characterSpacing; }
            set
            {
                // The upper limit is the control width in points, so a width of 1 allows 0..72.
                float width = this.Bounds.Width * 72f;

                // Values in range are applied at once. A larger non-negative value is parked in
                // tempCharacterSpacing for EndInit, because bounds may not be loaded yet. Negative
                // values are ignored.
                if ((value >= 0f) && (value <= width))
                {
                    this.characterSpacing = value;
                }
                else if (value >= 0f)
                {
                    tempCharacterSpacing = value;
                }
            }
        }

        [DefaultValue(0F)]
        [DescriptionRes("Desc_Label_LineSpacing")]
        [Category("Appearance")]
        public float LineSpacing
        {
            get { return this.lineSpacing; }
            set
            {
                // Limited to 0..height in points; values outside are dropped silently, with no
                // deferral as for character spacing.
                float height = this.Bounds.Height * 72f;

                if (value >= 0f && value <= height)
                {
                    this.lineSpacing = value;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DescriptionRes("Desc_Label_Value")]
        [Category("Data")]
        public object Value
        {
            get { return m_value; }
            // The raw object is kept, and Text mirrors its ToString result; a null value also
            // clears Text.
            set
            {
                m_value = value;
                if (value == null)
                {
                    this.Text = null;
                }
                else
                    this.Text = value.ToString();
            }
        }

        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DescriptionRes("Desc_Label_VerticalText")]
        [Category("Appearance")]
        public bool VerticalText
        {
            // Stored in the style proxy as its vertical font setting, so style sheet rules apply
            // to it too.
            get { return m_style.DdVerticalFont == ddVerticalFontStyles.True; }
            set { m_style.DdVerticalFont = value ? ddVerticalFontStyles.True : ddVerticalFontStyles.False; }
        }

        /// <summary>
        /// set a value of control when it is bound for the first time.
        /// </summary>
        void IControlInternal.SetDefaultBoundValue(object val)
        {
            // Sets the fields directly rather than through Value or Text. DBNull is treated like
            // null and clears both value and caption.
            m_value = val;

            if (val == null || val is System.DBNull)
            {
                m_text = null;
                m_value = null;
            }
            else
            {
                m_text = val.ToString();
            }
        }

        /// <summary>
        /// Writes the base data, then the flag word, then each flagged value in a fixed order that
        /// QuickLoad reads back the same way. Properties at their defaults are left out and
        /// restored as defaults on load.
        /// </summary>
        protected override void QuickSave(BinaryWriter binWriter)
        {
            base.QuickSave(binWriter);
            uint flags = 0;

            // Empty text is not flagged, so it loads back as null.
            if (m_text != null && m_text.Length != 0)
                flags |= (uint)QuickSaveFlags.TEXT;
            if (m_angle != 0)
                flags |= (uint)QuickSaveFlags.ANGLE;
            if (m_hyperLink != null && m_hyperLink.Length != 0)
                flags |= (uint)QuickSaveFlags.HYPERLINK;

            string className = this.ClassName;
            string style = m_style.CSSText;
            // "Normal", null and empty class names are not written; QuickLoad restores "Normal"
            // when the bit is absent.
            if (className != null && className != "Normal" &&
                className.Length != 0) flags |= (uint)QuickSaveFlags.CLASSNAME;
            if (style.Length != 0) flags |= (uint)QuickSaveFlags.STYLE;

            // CharacterSpacing & LineSpacing
            if (this.CharacterSpacing != 0f)
                flags |= (uint)QuickSaveFlags.CHARACTERSPACING;
            // fix=gc-5804.
            if (this.MinCondenseRate != MinCondenseRateDefault)
                flags |= (uint)QuickSaveFlags.MINCONDENSERATE;

            if (this.LineSpacing != 0f)
                flags |= (uint)QuickSaveFlags.LINESPACING;

            if (this.Padding != PaddingEx.Empty)
                flags |= (uint)QuickSaveFlags.PADDING;

            // The flag word must come before the values because QuickLoad reads it first to know
            // which values follow.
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
                TextControlHelper.WritePaddingBinary(binWriter, this.Padding);
        }

        /// <summary>
        /// Reads the flag word and then each flagged value in QuickSave's order; each value whose
        /// bit is clear is reset to its default.
        /// </summary>
        protected override void QuickLoad(BinaryReader binReader)
        {
            base.QuickLoad(binReader);
            uint flags = binReader.ReadUInt32();
            // Shortcut for a block holding only text: angle, style and hyperlink are reset and the
            // method returns. Class name, spacings, condense rate and padding keep their current
            // values.
            if ((QuickSaveFlags)flags == QuickSaveFlags.TEXT)
            {
                m_text = binReader.ReadString();
                m_angle = 0;
                this.Style = "";
                m_hyperLink = null;
                return; // early return
            }

            if ((flags & (uint)QuickSaveFlags.TEXT) != 0)
                m_text = binReader.ReadString();
            else
                m_text = null;

            if ((flags & (uint)QuickSaveFlags.ANGLE) != 0)
                m_angle = binReader.ReadInt32();
            else
                m_angle = 0;

            if ((flags & (uint)QuickSaveFlags.CLASSNAME) != 0)
                this.ClassName = binReader.ReadString();
            else
                this.ClassName = "Normal";

            if ((flags & (uint)QuickSaveFlags.STYLE) != 0)
            {
                string style = binReader.ReadString();
                // The CSS text is assigned only when it differs from what the proxy already holds.
                if (m_style.CSSText != style)
                {
                    m_style.CSSText = style;
                }
            }
            else
            {
                this.Style = "";
            }

            if ((flags & (uint)QuickSaveFlags.HYPERLINK) != 0)
                m_hyperLink = binReader.ReadString();
            else
                m_hyperLink = null;

            if ((flags & (uint)QuickSaveFlags.CHARACTERSPACING) != 0)
                this.characterSpacing = binReader.ReadSingle();
            else
                this.characterSpacing = 0f;

            if ((flags & (uint)QuickSaveFlags.MINCONDENSERATE) != 0)
                this.minCondenseRate = binReader.ReadInt32();
            else
                this.minCondenseRate = MinCondenseRateDefault;

            if ((flags & (uint)QuickSaveFlags.LINESPACING) != 0)
                this.lineSpacing = binReader.ReadSingle();
            else
                this.lineSpacing = 0f;

            // Goes through the Padding property, so negative sides are clamped to zero.
            this.Padding = (flags & (uint)QuickSaveFlags.PADDING) != 0
                               ? TextControlHelper.ReadPadding(binReader)
                               : PaddingEx.Empty;
        }

        /// <summary>
        ///  Gets or sets the padding of text
        /// </summary>
        [DescriptionRes("Desc_Label_Padding")]
        [Category("Layout")]
        [DefaultValue(typeof(PaddingEx), "0, 0, 0, 0")]
        [TypeConverter(typeof(PaddingEx.PaddingExConverter))]
        public PaddingEx Padding
        {
            get
            {
                return this._padding;
            }
            set
            {
                // Negative sides are clamped to zero; an assignment equal to the current padding
                // is skipped.
                if (this._padding != value)
                {
                    this._padding = LayoutUtils.ClampNegativePaddingToZero(value);
                }
            }
        }

        [Localizable(true)]
        [DescriptionRes("Desc_Label_Text")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [Category("Data")]
        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        [Localizable(true)]
        [DescriptionRes("Desc_Label_HyperLink")]
        [Category("Data")]
        public string HyperLink
        {
            get { return m_hyperLink; }
            set { m_hyperLink = value; }
        }

        [DefaultValue(true)]
        [DescriptionRes("Desc_Label_MultiLine")]
        [Category("Behavior")]
        public bool MultiLine
        {
            get { return m_multiLine; }
            set { m_multiLine = value; }
        }

        [DefaultValue(0)]
        [DescriptionRes("Desc_Label_Angle")]
        [Category("Behavior")]
        public int Angle
        {
            get { return m_angle; }
            set
            {
                m_angle = value;
            }
        }

        [Localizable(true)]
        [DefaultValue("Normal")]
        [DescriptionRes("Desc_Label_ClassName")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportClassNameConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [Category("Appearance")]
        public string ClassName
        {
            get { return m_style.ClassName; }
            set 
            { 
                // A null name is stored as "Normal". The field is set even when the proxy is
                // missing, so EndInit and SetStyleSheet can apply it later.
                _className = value ?? "Normal";
                if (m_style != null)
                {
                    m_style.ClassName = _className;
                }
            }
        }

        /// <summary>
        /// Refreshes class style rules.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RefreshStyles()
        {
            // Setting an empty name and then the saved name makes the proxy see a class change
            // even though the name ends up the same, so the class is applied again.
            var className = ClassName;
            ClassName = string.Empty;
            ClassName = className;
        }

        [Localizable(true)]
        [DescriptionRes("Desc_Label_Style")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Appearance")]
        public string Style
        {
            get { return (m_style == null ? String.Empty : m_style.CSSText); }
            set
            {
                if (m_style != null)
                    m_style.CSSText = value;
            }
        }

        [DefaultValue(typeof(Color), "Black")]
        [Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DescriptionRes("Desc_Label_ForeColor")]
        [Category("Appearance")]
        public Color ForeColor
        {
            get { return (m_style == null ? Color.Black : m_style.ForeColor); }
            set
            {
                if (m_style == null) return;
                m_style.ForeColor = value;
            }
        }

        [DefaultValue(typeof(Color), "Transparent")]
        [Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DescriptionRes("Desc_Label_BackColor")]
        [Category("Appearance")]
        public Color BackColor
        {
            get { return (m_style == null ? Color.Transparent : m_style.BackColor); }
            set
            {
                if (m_style == null) return;
                m_style.BackColor = value;
            }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DescriptionRes("Desc_Label_Font")]
        [Category("Appearance")]
        public Font Font
        {
            get { return (m_style == null ? null : m_style.Font); }
            set
            {
                if (m_style == null) return;
                m_style.Font = value;
            }
        }

        // テキストの性質表記に伴い、混乱を避けるためシリアライズされないように
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        [Obsolete("Do not use this property, use WrapMode instead")]
        public bool WordWrap
        {
            // Obsolete bridge to WrapMode: true maps to WordWrap and false to NoWrap. CharWrap
            // reads back as false.
            get { return WrapMode == WrapMode.WordWrap; }
            set { this.WrapMode = (value ? WrapMode.WordWrap : WrapMode.NoWrap); }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(WrapMode.WordWrap)]
        [DescriptionRes("Desc_Label_WrapMode")]
        [Category("Appearance")]
        public WrapMode WrapMode
        {
            // Explicit NoWrap or CharWrap in the style are returned as they are. Inherit falls
            // back to white-space, where only NoWrap means no wrapping. Any other value, or no
            // proxy, reads as WordWrap.
            get
            {
                if (m_style != null)
                {
                    switch (m_style.WrapMode)
                    {
                        case ddWrapModeTypes.NoWrap: return WrapMode.NoWrap;
                        case ddWrapModeTypes.CharWrap: return WrapMode.CharWrap;
                        case ddWrapModeTypes.Inherit: return (m_style.WhiteSpace != ddWhiteSpaceTypes.NoWrap)
                            ? WrapMode.WordWrap : WrapMode.NoWrap;
                    }
                }
                return WrapMode.WordWrap;
            }
            set
            {
                if (m_style != null)
                {
                    // Both style values are written so the getter round-trips: WordWrap stores
                    // Inherit/Inherit, which the getter reads as WordWrap because white-space is
                    // not NoWrap.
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
                        default:
                            m_style.WhiteSpace = ddWhiteSpaceTypes.Inherit;
                            m_style.WrapMode = ddWrapModeTypes.Inherit;
                            break;
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(VerticalTextAlignment.Top)]
        [DescriptionRes("Desc_Label_VerticalAlignment")]
        [Category("Appearance")]
        public VerticalTextAlignment VerticalAlignment
        {
            // The proxy holds CSS values; the helpers convert between them and the canvas enums in
            // both directions.
            get { return (m_style == null ? VerticalTextAlignment.Top : VAlignCSSToCanvas(m_style.VerticalAlign)); }
            set
            {
                if (m_style == null) return;
                m_style.VerticalAlign = VAlignCanvasToCSS(value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(TextAlignment.Left)]
        [DescriptionRes("Desc_Label_Alignment")]
        [Category("Appearance")]
        public TextAlignment Alignment
        {
            get { return (m_style == null ? TextAlignment.Left : AlignCSSToCanvas(m_style.TextAlign)); }
            set
            {
                if (m_style == null) return;
                m_style.TextAlign = AlignCanvasToCSS(value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(TextJustify.Auto)]
        [DescriptionRes("Desc_Label_Justify")]
        [Category("Appearance")]
        public TextJustify TextJustify
        {
            get { return (m_style == null ? TextJustify.Auto : JustifyCSSToCanvas(m_style.TextJustify)); }
            set
            {
                if (m_style == null) return;
                m_style.TextJustify = JustifyCanvasToCSS(value);
            }
        }


        [DefaultValue(false)]
        [DescriptionRes("Desc_Label_RightToLeft")]
        [Category("Behavior")]
        public bool RightToLeft
        {
            get { return this.rightToLeft; }
            set { this.rightToLeft = value; }
        }

        [DefaultValue(ShrinkToFitDefault)]
        [DescriptionRes("Desc_Label_ShrinkToFit")]
        [Category("Behavior")]
        public bool ShrinkToFit
        {
            get { return m_style.ShrinkToFit == ddShrinkToFitTypes.True; }
            set { m_style.ShrinkToFit = value ? ddShrinkToFitTypes.True : ddShrinkToFitTypes.False; }
        }

        // fix=gc-5804.
        [DefaultValue(MinCondenseRateDefault)]
        [DescriptionRes("Desc_MinCondenseRate")]
        [Category("Behavior")]
        public int MinCondenseRate
        {
            get { return this.minCondenseRate; }
            set
            {
                // Only 10..100 is accepted; anything else throws. QuickLoad and ReadXml write the
                // field directly and do not pass through this check.
                if (value < 10 || value > MinCondenseRateDefault)
                {
                    throw new Exception(Resources.MinCondenseRate_ValidationError);
                }

                this.minCondenseRate = value;
            }
        }

        /// <summary>
        /// After the proxy is bound to the new sheet, the stored class name is applied again so its
        /// rules come from that sheet.
        /// </summary>
        void IControlInternal.SetStyleSheet(StyleSheet sheet)
        {
            m_style.SetStyleSheet(sheet);
            ClassName = _className;
        }

        /// <summary>
        /// The type attribute is written before the base data. If the base write fails, nothing
        /// more is written. Other attributes appear only when they differ from their defaults,
        /// while padding is always handed to the helper.
        /// </summary>
        protected override bool WriteXml(System.Xml.XmlElement controlNode)
        {
            ARUtils.WriteStringAttr(controlNode, "Type", "AR.Label");

            if (!base.WriteXml(controlNode))
                return false;

            // Caption
            if (m_text != null)
                ARUtils.WriteStringAttr(controlNode, "Caption", m_text);

            // HyperLink
            if (m_hyperLink != null)
                ARUtils.WriteStringAttr(controlNode, "HyperLink", m_hyperLink);

            // ClassName
            if (ClassName != "Normal")
                ARUtils.WriteStringAttr(controlNode, "ClassName", ClassName);
            string style = m_style.CSSText;
            if (style != null && style.Length != 0)
                ARUtils.WriteStringAttr(controlNode, "Style", style);

            // MultiLine
            if (!m_multiLine)
                ARUtils.WriteBoolAttr(controlNode, "Multiline", m_multiLine);

            // Angle
            if (m_angle != 0)
                ARUtils.WriteI4Attr(controlNode, "Angle", m_angle);

            // RightToLeft
            if (rightToLeft)
                ARUtils.WriteBoolAttr(controlNode, "RightToLeft", rightToLeft);

            // Character・LineSpacing
            if (this.characterSpacing != 0f)
                ARUtils.WriteSingleAttr(controlNode, "CharacterSpacing", this.characterSpacing);

            //fix=gc-5804
            if (this.minCondenseRate != MinCondenseRateDefault)
                ARUtils.WriteI4Attr(controlNode, "MinCondenseRate", this.minCondenseRate);

            if (this.lineSpacing != 0f)
                ARUtils.WriteSingleAttr(controlNode, "LineSpacing", this.lineSpacing);

            //Padding
            TextControlHelper.WritePaddingXml(controlNode, this.Padding);
            return true;
        }

        /// <summary>
        /// Each field is reset to its default before reading, so a missing attribute yields the
        /// default. The component-changed event is raised on both the failure and the success path.
        /// </summary>
        protected override bool ReadXml(System.Xml.XmlNode controlNode)
        {
            if (!base.ReadXml(controlNode))
            {
                RaiseOnComponentChanged();
                return false;
            }

            // Caption
            m_text = null;
            XmlNames.ReadString(controlNode, "Caption", ref m_text);

            // HyperLink
            m_hyperLink = null;
            XmlNames.ReadString(controlNode, "HyperLink", ref m_hyperLink);

            // ClassName
            string className = null;
            XmlNames.ReadString(controlNode, "ClassName", ref className);
            string style = null;
            XmlNames.ReadString(controlNode, "Style", ref style);
            // The class is applied before the style text read above, which is applied later, after
            // the back color.
            ClassName = className;

            // BackColor
            int i4 = 0;
            // BackStyle 1 makes the background opaque: white unless a BackColor integer is also
            // present. Any other or missing BackStyle leaves it transparent.
            BackColor = Color.Transparent;
            if (XmlNames.ReadInt32(controlNode, "BackStyle", ref i4) && i4 == 1)
            {
                BackColor = Color.White;
                if (XmlNames.ReadInt32(controlNode, "BackColor", ref i4))
                    BackColor = ARUtils.RGBIntToColor(i4);
            }

            // MultiLine
            m_multiLine = true;
            XmlNames.ReadBool(controlNode, "Multiline", ref m_multiLine);

            // Angle
            m_angle = 0;
            XmlNames.ReadInt32(controlNode, "Angle", ref m_angle);

            // RightToLeft
            rightToLeft = false;
            XmlNames.ReadBool(controlNode, "RightToLeft", ref rightToLeft);

            if (style != null)
            {
                m_style.CSSText = style;
            }

            // Character・LineSpacing
            XmlNames.ReadSingle(controlNode, "CharacterSpacing", ref this.characterSpacing);

            //fix=gc-5804.
            XmlNames.ReadInt32(controlNode, "MinCondenseRate", ref this.minCondenseRate);
            XmlNames.ReadSingle(controlNode, "LineSpacing", ref this.lineSpacing);

            // Padding is set through the property, so negative sides are clamped to zero.
            this.Padding = TextControlHelper.ReadPadding(controlNode);

            RaiseOnComponentChanged();
            return true;
        }

        #region ISupportInitialize Members

        /// <summary>
        /// Clearing the flag here lets EndInit run its one-time fix-ups again on each load cycle.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            //[gc buf 575] this value is clear every time at the second loading. so set false again.
            initialized = false;
        }

        void ISupportInitialize.EndInit()
        {
            // The class name is applied to the proxy on every EndInit, even when the one-time
            // block is skipped.
            m_style.ClassName = _className;

            if (!initialized)
            {
                //[gc buf 575] we can't distinguish the value between set default and set null on designer, so designer check this.
                initialized = true;
                // A fore color equal to Color.FromArgb(0, 0, 0) is replaced by Color.Empty.
                Color newValue = Color.FromArgb(0, 0, 0);
                if (this.ForeColor == newValue)
                {
                    this.ForeColor = Color.Empty;
                }
                // The deferred value goes through the setter again, now against the loaded width.
                // If it is still too wide, the setter parks it once more and the next line clears
                // it, so it is dropped.
                if (tempCharacterSpacing != -1f)
                {
                    this.CharacterSpacing = tempCharacterSpacing;
                    tempCharacterSpacing = -1f;
                }
            }
        }

        #endregion

        // Shrink&WordWrapの挙動問題解決のため、Kinsokuを導入。WrapModeがWordWrapのとき、KinsokuもTrueにするよう実装
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Kinsoku
        {
            // An explicit True or False in the style wins. With Auto, line-break rules are on
            // except in CharWrap mode.
            get { return (m_style.Kinsoku != ddKinsokuTypes.Auto) ? m_style.Kinsoku == ddKinsokuTypes.True : (WrapMode != WrapMode.CharWrap); }
        }
    }
}
