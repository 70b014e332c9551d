using System;
using System.Drawing;
using System.Diagnostics.Contracts;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Win.Views.Drawing;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Base for a read-only text segment inside a DisplayFieldPanel. An unset font, fore colour or
    /// prompt char falls back to the panel, and layout changes are passed up to it.
    /// </summary>
    [Serializable]
    internal abstract class DisplayField : Visual, IArrangedElement, ICloneable, IField
    {
        Font _font;
        char _promptChar;

        /// <summary>
        /// Initializes a new instance of the  <see cref="DisplayField"/> class.
        /// </summary>
        public DisplayField()
        {
        }

        #region Properties

        /// <summary>
        /// Gets the text of the display field.
        /// </summary>
        public abstract string Text { get; }

        internal abstract bool IsInputable { get; }

        /// <summary>
        /// Null when the field is not parented by a DisplayFieldPanel. Every caller below checks
        /// for that before using the panel.
        /// </summary>
        internal DisplayFieldPanel Owner => this.Parent as DisplayFieldPanel;

        Color _backColor = Color.Empty;
        /// <summary>
        /// Gets or sets the background color for the display field.
        /// </summary>
        public Color BackColor
        {
            // Color.Empty means "not set". Reading it gives Transparent so the fill draws nothing,
            // while the field still reports nothing to serialize.
            get
            {
                if (_backColor == Color.Empty)
                {
                    return Color.Transparent;
                }
                else
                {
                    return _backColor;
                }
            }
            set
            {
                if (_backColor != value)
                {
                    _backColor = value;
                    // A repaint is needed only while the panel is shown. A hidden panel picks the
                    // change up on its next paint.
                    if (Owner != null && Owner.IsShow)
                    {
                        Owner.Refresh();
                    }
                }
            }
        }

        Color _foreColor = Color.Empty;
        /// <summary>
        /// Gets or sets the foreground color of the display field.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                // An unset colour follows the panel's ForeColor, and with no panel it uses the
                // control default. Setting Color.Empty restores this.
                if (_foreColor == Color.Empty)
                {
                    if (Owner != null)
                    {
                        return Owner.ForeColor;
                    }
                    return Control.DefaultForeColor;
                }
                return _foreColor;
            }
            set
            {
                if (_foreColor != value)
                {
                    _foreColor = value;
                    if (Owner != null && Owner.IsShow)
                    {
                        Owner.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the font of the text displayed by the display field.
        /// </summary>
        public Font Font
        {
            get
            {
                // A null font means "inherit". The panel passes its font changes down through
                // OnParentFontChanged only while _font stays null.
                if (_font == null)
                {
                    if (Owner != null)
                    {
                        return Owner.Font;
                    }
                    return Control.DefaultFont;
                }
                else
                {
                    return _font;
                }
            }
            set
            {
                if (_font != value)
                {
                    _font = value;
                    OnFontChanged(EventArgs.Empty);
                }
            }
        }

        Padding _margin = Padding.Empty;
        /// <summary>
        /// Gets or sets the space between the Display Field Item and surrounding controls.
        /// </summary>
        public Padding Margin
        {
            get { return _margin; }
            set
            {
                // Negative sides are clamped to zero before the compare, so setting -1 on a side
                // has the same effect as setting 0.
                value = CharMaskEditor.ClampNegativePaddingToZero(value);
                if (_margin != value)
                {
                    _margin = value;
                    // Margin changes this field's arranged bounds, so its own layout runs, and
                    // that forwards up to the panel.
                    PerformLayout();
                }
            }
        }

        Padding _padding = Padding.Empty;
        /// <summary>
        /// Gets or sets the interior spacing of the Display Field Item.
        /// </summary>
        public Padding Padding
        {
            get { return _padding; }
            set
            {
                value = CharMaskEditor.ClampNegativePaddingToZero(value);
                if (_padding != value)
                {
                    _padding = value;
                    if (Owner != null)
                    {
                        // Padding changes the preferred size, so the panel has to rearrange all
                        // its fields.
                        Owner.PerformLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the inner rectangle of the display field instance.
        /// </summary>
        protected virtual Rectangle InnerRectangle
        {
            get
            {
                Rectangle bounds = Alignmentor.DeflateRectangle(ClientRectangle, this.Padding);

                // Padding larger than the field can make the deflated size negative. It is floored
                // at 0, for example 10 wide with 6+6 padding gives 0, not -2.
                bounds.Width = Math.Max(0, bounds.Width);
                bounds.Height = Math.Max(0, bounds.Height);
                return bounds; 
            }
        }

        /// <summary>
        /// Gets the rectangle represents the bounds of the item's drawing area.
        /// </summary>
        public virtual Rectangle ClientRectangle
        {
            get { return new Rectangle(Point.Empty, this.Size); }
        }

        /// <summary>
        /// Gets the size of the display field.
        /// </summary>
        internal virtual Size MeasuredTextSize
        {
            get { return MeasuredTextSizeCache.Size; }
        }

        /// <summary>
        /// A new cache object is built on each read from the current text and font. Measurement
        /// therefore always follows text or font changes.
        /// </summary>
        internal MeasuredTextSizeCache MeasuredTextSizeCache
        {
            get
            {
                return new MeasuredTextSizeCache(MeasuredText, this.Font);
            }
        }

        internal virtual string MeasuredText
        {
            get 
            {
                return DisplayText;
            }
        }

        /// <summary>
        /// Gets the text displayed by the display field.
        /// </summary>
        public virtual string DisplayText 
        {
            get 
            {
                return Text;
            } 
        } 

        /// <summary>
        /// Gets or sets the character used to represent a position in the control's input string.
        /// </summary>
        public char PromptChar
        {
            get
            {
                char c = _promptChar;
                // '\0' means "not set". A parented field takes the prompt char of the panel's own
                // owner, and an orphan field uses '_'.
                if (c == '\0')
                {
                    if (Owner != null)
                    {
                        // Owner.Owner is assumed non-null whenever the panel is set.
                        c = Owner.Owner.PromptChar;
                    }
                    else
                    {
                        c = '_';
                    }
                }
                return c;
            }
            set
            {
                if (_promptChar != value)
                {
                    _promptChar = value;
                    PerformLayout();
                }
            }
        }

        #endregion

        #region Methods

        protected override void OnLayout(EventArgs e)
        {
            base.OnLayout(e);

            // The field's size feeds the panel layout, so a shown panel must lay out again.
            if (Owner != null && Owner.IsShow)
            {
                Owner.PerformLayout();
            }
        }

        /// <summary>
        /// Gets the preferred size of the display field, including its padding.
        /// </summary>
        /// <returns>The preferred size of the display field, including its padding.</returns>
        protected virtual Size GetPreferredSize()
        {
            // Preferred size is the measured text plus padding. For example, text 40x12 with
            // padding 2 on every side gives 44x16.
            Rectangle bounds = Alignmentor.InflateRectangle(new Rectangle(Point.Empty, GetPreferredInnerRectangleSize()), this.Padding);

            return bounds.Size;
        }

        /// <summary>
        /// <para>Gets the preferred size of the inner rectangle of this DisplayField.</para>
        /// </summary>
        /// <returns><para>Returns the preferred size of the inner rectangle of this DisplayField.</para></returns>
        protected virtual Size GetPreferredInnerRectangleSize()
        {
            return MeasuredTextSize;
        }

        /// <summary>
        /// Convert a container-based mouse position to a display field-based mouse position.
        /// </summary>
        /// <param name="point">A System.Drawing.Point that represents the container-based mouse position.</param>
        /// <returns>A System.Drawing.Point that represents the converted display field-based mouse position.</returns>
        public Point PointContainerToField(Point point)
        {
            // Outside a shown panel, or in simple mode, no field-relative coordinates exist, so
            // Point.Empty is returned rather than a mapped point.
            if (Owner != null && Owner.IsShow)
            {
                if (!Owner.IsSimpleMode)
                {
                    return this.PointContainerToVisual(point);
                }
            }
            return Point.Empty;
        }

        /// <summary>
        /// Converts a display field-based mouse position to a container-based mouse position.
        /// </summary>
        /// <param name="point">A System.Drawing.Point that represents a display field-based mouse position.</param>
        /// <returns>A System.Drawing.Point that represents the converted container-based mouse position.</returns>
        public Point PointFieldToContainer(Point point)
        {
            if (Owner != null && Owner.IsShow)
            {
                if (!Owner.IsSimpleMode)
                {
                    return this.PointVisualToContainer(point);
                }
            }
            return Point.Empty;
        }

        protected override void OnPaint(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
            Rectangle fieldBounds = this.ClientRectangle;
            // The fill is limited to the part of the field inside the clip rectangle.
            fieldBounds.Intersect(e.ClipRectangle);

            ComponentRender.FillRectangle(e.Context.GdiplusGraphics, GetRenderedBackColor(), fieldBounds);
            
            DrawText(e.Context);
            
            base.OnPaint(e);
        }

        internal virtual void DrawText(PaintContext paintContext)
        {
            string text = this.DisplayText;
            // Empty text skips the GDI font and colour setup entirely.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            var deviceContext = paintContext.GdiGraphics.DeviceContext;
            var fontHandle = new SafeFontHandle(this.Font);

            // The previous font, colour and background mode are saved here so they can be restored
            // in reverse order below. The device context is shared with other painting.
            IntPtr oldFont = deviceContext.SelectObject(fontHandle.Handle);
            System.Drawing.Color oldForeColor = deviceContext.SetForegroundColor(GetRenderedForeColor());
            // Transparent mode keeps GDI from painting a text background over the fill drawn in
            // OnPaint.
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.BackgroundMode oldBackMode = deviceContext.SetBackgroundMode(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.BackgroundMode.Transparent);
            TextRenderHelper.DrawStringSingleLine(
                text, deviceContext,
                this.InnerRectangle.Location, 0, 0,
                false, false,
                new TabSizeInPixelCache(Font).TabSizeInPixel, MeasuredTextSize.Height);
            deviceContext.SetBackgroundMode(oldBackMode);
            deviceContext.SetForegroundColor(oldForeColor);
            deviceContext.SelectObject(oldFont);

            // The GDI font handle is released only after the old font is selected back, so it is
            // never freed while it is still selected.
            fontHandle.Dispose();
        }

        /// <summary>
        /// <para>Gets the rendered background color of the display field.</para>
        /// </summary>
        /// <returns><para>Returns the rendered background color of the display field.</para></returns>
        protected virtual Color GetRenderedBackColor()
        {
            return this.BackColor;
        }

        /// <summary>
        /// <para>Gets the rendered fore color of the display field.</para>
        /// </summary>
        /// <returns><para>Returns the rendered fore color of the display field.</para></returns>
        protected virtual Color GetRenderedForeColor()
        {
            Color renderdForeColor = this.ForeColor;
            if (Owner != null)
            {
                // Disabled wins over everything else. The active and read-only colours apply only
                // when the field has no explicit fore colour of its own.
                if (!Owner.Enabled)
                {
                    renderdForeColor = Owner.DisabledForeColor;
                }
                else if (!ShouldSerializeForeColor())
                {
                    if (Owner.ContainsFocus && Owner.ActiveForeColor != Color.Empty)
                    {
                        renderdForeColor = Owner.ActiveForeColor;
                    }
                    else if (Owner.ReadOnly && Owner.ReadOnlyForeColor != Color.Empty)
                    {
                        renderdForeColor = Owner.ReadOnlyForeColor;
                    }
                }
            }
            // GDI cannot draw a transparent text colour. A round trip through Win32 drops the
            // alpha channel, giving an opaque colour GDI can use.
            if (renderdForeColor == Color.Transparent)
            {
                return ColorTranslator.FromWin32(ColorTranslator.ToWin32(renderdForeColor));
            }
            return renderdForeColor;
        }

        #endregion

        #region Raise Events

        /// <summary>
        /// A parent font change matters only when this field inherits its font. An explicitly set
        /// font is left alone.
        /// </summary>
        internal void OnParentFontChanged(EventArgs e)
        {
            if (_font == null)
            {
                OnFontChanged(e);
            }
        }

        /// <summary>
        /// Called when the font of the display field changes.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnFontChanged(EventArgs e)
        {
            this.PerformLayout();
        }

        #endregion

        #region Serialization

        #region Font

        internal bool ShouldSerializeFont()
        {
            return (_font != null);
        }

        internal void ResetFont()
        {
            this.Font = null;
        }

        #endregion

        #region ForeColor

        internal bool ShouldSerializeForeColor()
        {
            return _foreColor != Color.Empty;
        }

        internal void ResetForeColor()
        {
            this.ForeColor = Color.Empty;
        }

        #endregion

        #region PromptChar

        internal bool ShouldSerializePromptChar()
        {
            return (_promptChar != '\0');
        }

        internal void ResetPromptChar()
        {
            this.PromptChar = '\0';
        }

        #endregion

        #endregion

        #region ICloneable 成员

        public object Clone()
        {
            // Shallow copy: the clone shares the font object and its Parent reference with the
            // original.
            return this.MemberwiseClone();
        }

        #endregion

        #region IArrangedElement 成员

        Rectangle IArrangedElement.Bounds
        {
            get
            {
                // Bounds reports the preferred size including the margin, not the current Size.
                return new Rectangle(this.Location, ((IArrangedElement)this).GetPreferredSize(Size.Empty));
            }
            set
            {
                // Layout hands in the margin box. The margin is removed and the size floored at 0
                // before it becomes Location and Size.
                value = Alignmentor.DeflateRectangle(value, this.Margin);
                
                value.Width = Math.Max(0, value.Width);
                value.Height = Math.Max(0, value.Height);

                this.Location = value.Location;
                this.Size = value.Size;
            }
        }

        Size IArrangedElement.GetPreferredSize(Size proposedSize)
        {
            // Location is only used to build the rectangle; just the inflated size is returned.
            // proposedSize is ignored.
            return Alignmentor.InflateRectangle(new Rectangle(this.Location, GetPreferredSize()), Margin).Size;
        }

        #endregion

        #region IField 成员

        bool IField.IsInputableField
        {
            get { return this.IsInputable; }
        }

        #region Text

        string IField.Text
        {
            get
            {
                return this.Text;
            }
            // The text is read-only, so values set through IField are discarded.
            set
            {
            }
        }

        #endregion

        #region MinimumLength

        int IField.MinimumLength
        {
            get
            {
                // The text is fixed, so minimum and maximum length are both the current text
                // length.
                return this.Text.Length;
            }
        }

        #endregion

        #region MaximumLength

        int IField.MaximumLength
        {
            get
            {
                return this.Text.Length;
            }
        }

        #endregion

        #region PromptChar

        char IField.PromptChar
        {
            get
            {
                return this.PromptChar;
            }
            set
            {
                this.PromptChar = value;
            }
        }

        #endregion

        #endregion
    }
}
