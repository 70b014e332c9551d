/*
 * Implements a check box control that stores its own check state, image, text and layout settings
 * and paints them itself. Property setters store the new value and, only when it differs, call
 * Refresh and often OnPreferredSizeChanged. A click or a released space bar advances the check
 * state, which updates the ButtonState flags and raises CheckStateChanged and, when the checked
 * sense flips, CheckedChanged. With Appearance set to Button, painting and sizing are handed to a
 * CheckButton snapshot built by CreateButton. Otherwise OnPaintControl and GetPreferredSize place
 * the glyph, image and text themselves, using attach alignments and spacing when Classic is true
 * and per-element alignments when it is false.
 */
using System;


using System.Diagnostics.CodeAnalysis;

using System.Drawing;

using System.Drawing.Text;

using System.Windows.Forms;

using System.Windows.Forms.Design;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;


using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    /// <summary>
    /// Keeps two layout modes side by side: Classic places glyph, image and text as attached pairs
    /// under ContentAlignment, the other mode places each element on its own by CheckAlignment,
    /// ImageAlignment and TextAlignment.
    /// </summary>
    internal class CheckBox : ButtonBase
    {
        private bool _autoEllipsis = false;
        
        private bool _autoCheck = true;
        
        /// <summary>
        /// Only consulted by the click and space-bar cycle, which visits Indeterminate only when
        /// this is true.
        /// </summary>
        private bool _threeState;
        
        /// <summary>
        /// Starts true, so the attach-alignment layout is the default until a caller turns Classic
        /// off.
        /// </summary>
        private bool _classic = true;
        
        private ContentAlignment _imageAlignment = ContentAlignment.MiddleCenter;
        
        private Image _image;
        
        /// <summary>
        /// Index into _imageList; -1 means no list entry, and the ImageList setter resets it to 0
        /// when the list is cleared.
        /// </summary>
        private int _imageIndex = 0;
        
        private ContentAlignment _textAlignment = ContentAlignment.MiddleCenter;
        
        /// <summary>
        /// Excluded from serialization, so a deserialized instance has no list and the Image getter
        /// falls back to _image alone.
        /// </summary>
        [NonSerialized]
        private ImageList _imageList = null;
        
        private ContentAlignment _checkAlignment = ContentAlignment.MiddleLeft;
        private ContentAlignment _contentAlignment = ContentAlignment.MiddleLeft;
        
        /// <summary>
        /// Decides where text sits relative to the image in Classic layout; read through the bit
        /// tests for Left and Right when the text width is reduced.
        /// </summary>
        private AttachAlignment _textAttachAlignment = AttachAlignment.Bottom;
        
        /// <summary>
        /// Decides where the glyph sits relative to the image and text in Classic layout.
        /// </summary>
        private AttachAlignment _checkAttachAlignment = AttachAlignment.Left;
        
        private int _imageTextSpace = 2;
        
        private int _checkImageTextSpace = 2;
        
        /// <summary>
        /// Not initialized, so it starts as the enum's default value, Appearance.Normal, and the
        /// control draws as a check box rather than a button.
        /// </summary>
        private Appearance _appearance;
        private bool _useMnemonic = true;
        
        /// <summary>
        /// Single source of truth for Checked, which is derived from it rather than stored
        /// separately.
        /// </summary>
        private CheckState _checkState = CheckState.Unchecked;
        
        private bool _useVisualStyleBackColor = true;
        
        private TextEffect _textEffect;
        /// <summary>
        /// Keys for the Events handler list; one static object per event lets every instance share
        /// the key while storing its own handlers.
        /// </summary>
        private static readonly object EventCheckedChanged = new object();
        private static readonly object EventCheckStateChanged = new object();
        public bool AutoEllipsis
        {
            get
            {
                return this._autoEllipsis;
            }
            set
            {
                // Repaints without raising OnPreferredSizeChanged, even though the measuring
                // format copies this flag.
                if (this._autoEllipsis != value)
                {
                    this._autoEllipsis = value;
                    this.Refresh();
                }
            }
        }
        
        /// <summary>
        /// When false, both the click path and the space-bar path leave CheckState untouched; code
        /// can still set it directly.
        /// </summary>
        public virtual bool AutoCheck
        {
            get
            {
                return this._autoCheck;
            }
            set
            {
                this._autoCheck = value;
            }
        }
        
        public virtual bool ThreeState
        {
            get
            {
                return this._threeState;
            }
            set
            {
                // Repaints only; ThreeState does not alter the current state, so an Indeterminate
                // box stays Indeterminate after this is turned off.
                if (this._threeState != value)
                {
                    this._threeState = value;
                    this.Refresh();
                }
            }
        }
        public virtual Appearance Appearance
        {
            get
            {
                return this._appearance;
            }
            set
            {
                // Switching between Normal and Button changes both the painting path and the
                // sizing path, so both size and paint are refreshed.
                if (this._appearance != value)
                {
                    this._appearance = value;
                    this.OnPreferredSizeChanged(EventArgs.Empty);
                    this.Refresh();
                }
            }
        }
        public virtual bool Checked
        {
            get
            {
                // Indeterminate counts as checked, so this reads true for both Checked and
                // Indeterminate.
                return this.CheckState != System.Windows.Forms.CheckState.Unchecked;
            }
            set
            {
                // Compares the derived value, so setting true while Indeterminate does nothing and
                // leaves the third state in place; setting false from Indeterminate moves to
                // Unchecked.
                if (this.Checked != value)
                {
                    this.CheckState = value ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
                    this.OnCheckedChanged(EventArgs.Empty);
                }
            }
        }
        public virtual CheckState CheckState
        {
            get
            {
                return this._checkState;
            }
            set
            {
                // Equal assignments are ignored, so no repaint and no events happen for a repeated
                // value.
                if (this._checkState != value)
                {
                    // Captures the old checked sense before the write so the later comparison can
                    // tell whether CheckedChanged is due; Checked to Indeterminate raises only
                    // CheckStateChanged, Indeterminate to Unchecked raises both.
                    bool flag = this.Checked;
                    this._checkState = value;
                    // Repaint comes before the events, and OnCheckStateChanged also updates
                    // ButtonState, so handlers run after the visual state already matches.
                    this.Refresh();
                    this.OnCheckStateChanged(EventArgs.Empty);
                    if (this.Checked != flag)
                    {
                        this.OnCheckedChanged(EventArgs.Empty);
                    }
                }
            }
        }
        public Image Image
        {
            get
            {
                // Falls back to the list entry only when no direct image is set; ImageIndex is
                // never below -1, so -1 is the single "no entry" marker.
                if (this._image == null && this._imageList != null && this.ImageIndex != -1)
                {
                    return this._imageList.Images[this.ImageIndex];
                }
                return this._image;
            }
            set
            {
                if (this._image != value)
                {
                    this._image = value;
                    // A non-null image takes over from the list: the list is cleared first, which
                    // resets the index to 0, and then the index is forced to -1. Assigning null
                    // leaves any list untouched.
                    if (this._image != null)
                    {
                        this.ImageList = null;
                        this.ImageIndex = -1;
                    }
                    this.OnPreferredSizeChanged(EventArgs.Empty);
                    this.Refresh();
                }
            }
        }
        public int ImageIndex
        {
            get
            {
                return this._imageIndex;
            }
            set
            {
                // Any negative value is stored as -1 without a repaint, for example -5 becomes -1.
                if (value <= -1)
                {
                    this._imageIndex = -1;
                    return;
                }
                if (this._imageIndex != value)
                {
                    if (this._imageList != null)
                    {
                        // With an empty list no index can be valid, so -1 is stored and the method
                        // returns without repainting.
                        if (this._imageList.Images.Count == 0)
                        {
                            this._imageIndex = -1;
                            return;
                        }
                        // Oversized values are clamped to the last entry: with 3 images, setting 5
                        // stores 2.
                        if (value >= this._imageList.Images.Count)
                        {
                            this._imageIndex = this._imageList.Images.Count - 1;
                        }
                        else
                        {
                            this._imageIndex = value;
                        }
                        // Size and paint are refreshed only when a list is attached, since without
                        // one the index has no image to show.
                        this.OnPreferredSizeChanged(EventArgs.Empty);
                        this.Refresh();
                        return;
                    }
                    else
                    {
                        // Without a list the value is kept as given and checked later when a list
                        // arrives.
                        this._imageIndex = value;
                        return;
                    }
                }
            }
        }
        public ImageList ImageList
        {
            get
            {
                return this._imageList;
            }
            set
            {
                if (this._imageList != value)
                {
                    this._imageList = value;
                    // Clearing the list resets the index to 0, not -1, so a later list shows its
                    // first entry by default.
                    if (this._imageList == null)
                    {
                        this._imageIndex = 0;
                    }
                    else
                    {
                        // A stored index past the new list's end is clamped to its last entry; an
                        // empty list gives Count - 1 = -1.
                        if (this._imageIndex >= this._imageList.Images.Count)
                        {
                            this._imageIndex = this._imageList.Images.Count - 1;
                        }
                    }
                    // Attaching a list drops the direct image, so direct image and list are not
                    // both set through these setters.
                    if (this._imageList != null)
                    {
                        this._image = null;
                    }
                    this.OnPreferredSizeChanged(EventArgs.Empty);
                    this.Refresh();
                }
            }
        }
        public virtual bool Classic
        {
            get
            {
                return this._classic;
            }
            set
            {
                // Classic selects a different layout in both GetPreferredSize and OnPaintControl,
                // so both size and paint are refreshed.
                if (this._classic != value)
                {
                    this._classic = value;
                    this.OnPreferredSizeChanged(EventArgs.Empty);
                    this.Refresh();
                }
            }
        }
        public virtual ContentAlignment ImageAlignment
        {
            get
            {
                return this._imageAlignment;
            }
            set
            {
                if (this._imageAlignment != value)
                {
                    this._imageAlignment = value;
                    // Only the non-Classic paint path places the image by this value, so Classic
                    // mode skips the repaint.
                    if (!Classic)
                    {
                        this.Refresh();
                    }
                }
            }
        }
        public virtual ContentAlignment TextAlignment
        {
            get
            {
                return this._textAlignment;
            }
            set
            {
                if (this._textAlignment != value)
                {
                    this._textAlignment = value;
                    // Text placement by this value applies only outside Classic mode, where the
                    // text is drawn on its own.
                    if (!Classic)
                    {
                        this.Refresh();
                    }
                }
            }
        }
        public virtual ContentAlignment CheckAlignment
        {
            get
            {
                return this._checkAlignment;
            }
            set
            {
                if (this._checkAlignment != value)
                {
                    this._checkAlignment = value;
                    // Outside Classic mode the glyph is aligned by this value and a strip beside
                    // it is reserved for image and text.
                    if (!Classic)
                    {
                        this.Refresh();
                    }
                }
            }
        }
        public virtual ContentAlignment ContentAlignment
        {
            get
            {
                return this._contentAlignment;
            }
            set
            {
                if (this._contentAlignment != value)
                {
                    this._contentAlignment = value;
                    // ContentAlignment drives the Classic layout and the Classic branch of
                    // CheckButton, so only Classic mode repaints here.
                    if (Classic)
                    {
                        this.Refresh();
                    }
                }
            }
        }
        public virtual AttachAlignment TextAttachAlignment
        {
            get
            {
                return this._textAttachAlignment;
            }
            set
            {
                if (this._textAttachAlignment != value)
                {
                    this._textAttachAlignment = value;
                    // The attach side changes which widths are subtracted before the text is
                    // measured and how the pair is arranged, so the preferred size can change in
                    // Classic mode.
                    if (Classic)
                    {
                        this.OnPreferredSizeChanged(EventArgs.Empty);
                        this.Refresh();
                    }
                }
            }
        }
        public virtual AttachAlignment CheckAttachAlignment
        {
            get
            {
                return this._checkAttachAlignment;
            }
            set
            {
                if (this._checkAttachAlignment != value)
                {
                    this._checkAttachAlignment = value;
                    // Glyph attach side alters both the text wrap width and the arrangement of
                    // glyph against content, so Classic mode refreshes size and paint.
                    if (Classic)
                    {
                        this.OnPreferredSizeChanged(EventArgs.Empty);
                        this.Refresh();
                    }
                }
            }
        }
        public virtual int ImageTextSpace
        {
            get
            {
                return this._imageTextSpace;
            }
            set
            {
                // Gap between image and text in Classic layout; it feeds both measuring and
                // painting.
                if (this._imageTextSpace != value)
                {
                    this._imageTextSpace = value;
                    if (Classic)
                    {
                        this.OnPreferredSizeChanged(EventArgs.Empty);
                        this.Refresh();
                    }
                }
            }
        }
        public virtual int CheckImageTextSpace
        {
            get
            {
                return this._checkImageTextSpace;
            }
            set
            {
                // Gap between the glyph and the image-and-text block in Classic layout.
                if (this._checkImageTextSpace != value)
                {
                    this._checkImageTextSpace = value;
                    if (Classic)
                    {
                        this.OnPreferredSizeChanged(EventArgs.Empty);
                        this.Refresh();
                    }
                }
            }
        }
        public virtual bool UseMnemonic
        {
            get
            {
                return this._useMnemonic;
            }
            set
            {
                // Switches the text format between showing the hotkey prefix and treating
                // ampersands as plain text, which can change measured width.
                if (this._useMnemonic != value)
                {
                    this._useMnemonic = value;
                    this.OnPreferredSizeChanged(EventArgs.Empty);
                    this.Refresh();
                }
            }
        }
        
        public bool UseVisualStyleBackColor
        {
            get
            {
                return this._useVisualStyleBackColor;
            }
            set
            {
                // When false, CheckButton fills the area with BackColor over the themed face under
                // a SystemTheme.
                if (this._useVisualStyleBackColor != value)
                {
                    this._useVisualStyleBackColor = value;
                    this.Refresh();
                }
            }
        }
        public TextEffect TextEffect
        {
            get
            {
                return this._textEffect;
            }
            set
            {
                // Copied into both the paint and measure formats, but here it only triggers a
                // repaint.
                if (this._textEffect != value)
                {
                    this._textEffect = value;
                    this.Refresh();
                }
            }
        }
        
        public event EventHandler CheckedChanged
        {
            // Handlers live in the inherited Events list under a static key rather than in a
            // field.
            add { this.Events.AddHandler(EventCheckedChanged, value); }
            remove { this.Events.RemoveHandler(EventCheckedChanged, value); }
        }
        
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            // Reads the combined delegate at raise time, so handlers added or removed inside a
            // handler take effect on the next raise.
            var eh = (EventHandler)this.Events[EventCheckedChanged];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        
        public event EventHandler CheckStateChanged
        {
            add { this.Events.AddHandler(EventCheckStateChanged, value); }
            remove { this.Events.RemoveHandler(EventCheckStateChanged, value); }
        }
        
        protected virtual void OnCheckStateChanged(EventArgs e)
        {
            // Clears both check-related ButtonState bits first so the branches below only add the
            // bits for the new state.
            this.ButtonState = this.ButtonState & ~(ButtonState.Checked | ButtonState.Intermediate);
            if (this.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                this.ButtonState = this.ButtonState | ButtonState.Checked;
            }
            else if (this.CheckState == System.Windows.Forms.CheckState.Unchecked)
            {
                // Redundant after the clear above; Unchecked simply leaves both bits cleared.
                this.ButtonState = this.ButtonState & ~ButtonState.Checked;
            }
            else if (this.CheckState == System.Windows.Forms.CheckState.Indeterminate)
            {
                // Indeterminate sets both bits, so code testing only the Checked bit treats it as
                // checked, matching the Checked property.
                this.ButtonState = this.ButtonState | ButtonState.Checked | ButtonState.Intermediate;
            }
            // ButtonState is brought up to date before handlers run, so handlers see flags that
            // match CheckState.
            var eh = (EventHandler)this.Events[EventCheckStateChanged];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        
        /// <summary>
        /// Builds a fresh CheckButton from the current settings on every call from GetPreferredSize
        /// and OnPaintControl; it is never kept, so anything set on it is lost after the call.
        /// </summary>
        private Button CreateButton()
        {
            var buttonControl = new CheckButton();
            buttonControl.Size = this.Size;
            buttonControl.ButtonState = this.ButtonState;
            buttonControl.CheckState = this.CheckState;
            buttonControl.BackColor = this.BackColor;
            buttonControl.BackgroundImage = this.BackgroundImage;
            buttonControl.BackgroundImageLayout = this.BackgroundImageLayout;
            // Focus is requested before the remaining properties are copied.
            if (this.Focused)
            {
                buttonControl.Focus();
            }
            buttonControl.Font = this.Font;
            buttonControl.ForeColor = this.ForeColor;
            buttonControl.BackColor = this.BackColor;
            buttonControl.Enabled = this.Enabled;
            buttonControl.FlatStyle = this.FlatStyle;
            buttonControl.Padding = this.Padding;
            buttonControl.Image = this.Image;
            buttonControl.ImageAlignment = this.ImageAlignment;
            buttonControl.ImageIndex = this.ImageIndex;
            buttonControl.ImageList = this.ImageList;
            buttonControl.ImageTextSpace = this.ImageTextSpace;
            buttonControl.Text = this.Text;
            buttonControl.TextAlignment = this.TextAlignment;
            buttonControl.ContentAlignment = this.ContentAlignment;
            buttonControl.TextAttachAlignment = this.TextAttachAlignment;
            buttonControl.UseMnemonic = this.UseMnemonic;
            buttonControl.UseVisualStyleBackColor = this.UseVisualStyleBackColor;
            buttonControl.Classic = this.Classic;
            buttonControl.UITheme = this.UITheme;
            buttonControl.AutoEllipsis = AutoEllipsis;
            buttonControl.TextEffect = this.TextEffect;
            return buttonControl;
        }
        
        /// <summary>
        /// Creates the glyph render with the current check state, mapped button state and a theme
        /// from UITheme; used both to measure the glyph and to draw it.
        /// </summary>
        private CheckBoxRender CreateRender()
        {
            var render = new CheckBoxRender();
            render.CheckState = this.CheckState;
            render.State = this.ConvertToComponentState(this.ButtonState);
            render.Theme = this.UITheme.CreateTheme(this);
            return render;
        }
        
        /// <summary>
        /// Draws the Button appearance: a push button that shows the check state through its render
        /// and reuses the check box's image, text and alignment settings.
        /// </summary>
        internal class CheckButton : Button
        {
            private CheckState _checkState = System.Windows.Forms.CheckState.Unchecked;
            internal override ButtonRender CreateRender(Theme theme)
            {
                var render = new CheckButtonRender();
                // The focus look is shown when the button has focus or is the default button.
                render.Focused = this.Focused || this.IsDefaultButton;
                render.ShowFocusRectangle = this.ShowFocusRect;
                render.Padding = this.Padding;
                render.CheckState = this.CheckState;
                render.Theme = theme;
                return render;
            }
            /// <summary>
            /// Kept separate from the outer CheckState; CreateButton copies it in, and a change
            /// here only repaints.
            /// </summary>
            public virtual CheckState CheckState
            {
                get
                {
                    return this._checkState;
                }
                set
                {
                    if (this._checkState != value)
                    {
                        this._checkState = value;
                        this.Refresh();
                    }
                }
            }
            protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
            {
                var bounds = this.ClientRectangle;
                var theme = this.UITheme.CreateTheme(this);
                var render = this.CreateRender(theme);
                // Clears the area with the Window color before the themed face is drawn, so
                // transparent parts of the face do not show older content.
                ComponentRender.FillRectangle(e.Context.GdiplusGraphics, SystemColors.Window, bounds);
                render.State = this.ConvertToComponentState(this.ButtonState);
                render.Draw(e.Context.GdiplusGraphics, bounds);
                // The BackColor fill comes after the face, so under a SystemTheme with
                // UseVisualStyleBackColor off it paints over the themed face; the exact theme type
                // is not checked here, so subclasses of SystemTheme match too.
                if (!this.UseVisualStyleBackColor && theme is SystemTheme)
                {
                    ComponentRender.FillRectangle(e.Context.GdiplusGraphics, this.BackColor, bounds);
                }
                ImageRender.Draw(e.Context.GdiplusGraphics, this.BackgroundImage, bounds, this.BackgroundImageLayout);
                bounds = Alignmentor.DeflateRectangle(bounds, this.Padding);
                // A pushed button shifts its content down and right by one pixel: bounds
                // (0,0,50,20) become (1,1,49,19).
                if ((this.ButtonState & ButtonState.Pushed) == ButtonState.Pushed && this.UseContentOffset)
                {
                    bounds.Offset(1, 1);
                    bounds.Width--;
                    bounds.Height--;
                }
                
                // Stops once padding or the push offset leaves no usable area, so image and text
                // are not drawn into an empty or negative rectangle.
                if (!ComponentRender.IsValidBounds(bounds))
                {
                    return;
                }
                Image image = this.Image;
                // A list entry with an in-range index wins over Image; an out-of-range index falls
                // back to the value of Image.
                if (this.ImageList != null && this.ImageIndex >= 0 && this.ImageIndex < this.ImageList.Images.Count)
                {
                    image = this.ImageList.Images[ImageIndex];
                }
                // Disabled controls draw a gray copy of the image instead of the original.
                if (!this.Enabled && image != null)
                {
                    image = ImageRender.GrayImage(image);
                }
                var format = CreateTextFormat();
                if (this.Classic)
                {
                    // Exact type comparison, so only ClassicTheme itself, not a subclass, draws
                    // Indeterminate text in GrayText.
                    if (theme.GetType() == typeof(ClassicTheme))
                    {
                        var color = this.CheckState == CheckState.Indeterminate ? SystemColors.GrayText : this.GetRenderedForeColor();
                        GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ImageTextRender.Draw(e.Context.GdiplusGraphics, bounds, image, this.Text, this.Font, format, color, this.ContentAlignment, this.TextAttachAlignment, this.ImageTextSpace);
                    }
                    else
                    {
                        GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ImageTextRender.Draw(e.Context.GdiplusGraphics, bounds, image, this.Text, this.Font, format, this.GetRenderedForeColor(), this.ContentAlignment, this.TextAttachAlignment, this.ImageTextSpace);
                    }
                }
                else
                {
                    // Outside Classic mode the image and text are placed independently in the same
                    // bounds and can overlap.
                    ImageRender.Draw(e.Context.GdiplusGraphics, image, bounds, this.ImageAlignment, ImageSizeMode.Normal);
                    if (theme.GetType() == typeof(ClassicTheme))
                    {
                        var color = this.CheckState == CheckState.Indeterminate ? SystemColors.GrayText : this.GetRenderedForeColor();
                        TextRender.Draw(e.Context.GdiplusGraphics, this.Text, this.Font, bounds, this.TextAlignment, format, color);
                    }
                    else
                    {
                        TextRender.Draw(e.Context.GdiplusGraphics, this.Text, this.Font, bounds, this.TextAlignment, format, this.GetRenderedForeColor());
                    }
                }
            }
            /// <summary>
            /// Maps only Inactive, Hover and Pushed; the Checked and Intermediate bits are left out
            /// because the check state reaches the render through its CheckState property.
            /// </summary>
            protected override ComponentState ConvertToComponentState(ButtonState buttonState)
            {
                var state = ComponentState.Normal;
                if ((buttonState & ButtonState.Inactive) == ButtonState.Inactive)
                {
                    state |= ComponentState.Disabled;
                }
                if ((buttonState & ButtonState.Hover) == ButtonState.Hover)
                {
                    state |= ComponentState.Hot;
                }
                if ((buttonState & ButtonState.Pushed) == ButtonState.Pushed)
                {
                    state |= ComponentState.Pressed;
                }
                return state;
            }
        }
        protected override Size GetPreferredSize(Size proposedSize)
        {
            // The Button appearance measures a throwaway CheckButton, so its size follows the
            // button layout rather than the glyph layout below.
            if (this.Appearance == Appearance.Button)
            {
                var button = this.CreateButton();
                return ((GrapeCity.Framework.Spread.InputMan.CellType.Views.IArrangedElement)button).GetPreferredSize(proposedSize);
            }
            // Picks the image the same way the paint code does, so measuring and drawing use the
            // same picture.
            Image image = this.Image;
            if (this.ImageList != null && this.ImageIndex >= 0 && this.ImageIndex < this.ImageList.Images.Count)
            {
                image = this.ImageList.Images[this.ImageIndex];
            }
            // Built with the same settings as CreateTextFormat, but separately, so an override of
            // CreateTextFormat changes drawing without changing the measured size.
            var format = TextFormat.Default;
            format.HotkeyPrefix = this.UseMnemonic ? HotkeyPrefix.Show : HotkeyPrefix.None;
            format.Multiline = true;
            format.WordWrap = true;
            format.AutoEllipsis = this.AutoEllipsis;
            format.Effect = this._textEffect;
            // A practically unbounded area, so alignment never clips and the measured pieces keep
            // their natural sizes.
            var bounds = new Rectangle(Point.Empty, new Size(int.MaxValue, int.MaxValue));
            // Glyph size is taken at Size.Empty, independent of the proposed size.
            Size checkSize = this.CreateRender().GetPreferredSize(Size.Empty);
            if (!this.Classic)
            {
                Size textSize = TextRender.Measure(this.Text, this.Font, format);
                Size imageSize = image != null ? image.Size : Size.Empty;
                // Image and text share one area outside Classic mode, so the content takes the
                // larger width and larger height: text 60x15 with a 16x16 image gives 60x16.
                Size size = new Size(textSize.Width > imageSize.Width ? textSize.Width : imageSize.Width, textSize.Height > imageSize.Height ? textSize.Height : imageSize.Height);
                Rectangle rect = new Rectangle(Point.Empty, size);
                Padding padding = Padding.Empty;
                // Reserves room on the glyph's side: a 13-wide glyph at MiddleLeft sets
                // padding.Left to 13, while MiddleCenter reserves nothing and lets the glyph share
                // space with the content.
                switch (Alignmentor.TranslateToHorizontalAlignment(CheckAlignment))
                {
                    case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right:
                        padding.Right = checkSize.Width;
                        break;
                    case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center:
                        switch (Alignmentor.TranslateToVerticalAlignment(CheckAlignment))
                        {
                            case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom:
                                padding.Bottom = checkSize.Height;
                                break;
                            case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle:
                                break;
                            case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top:
                                padding.Top = checkSize.Height;
                                break;
                        }
                        break;
                    case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left:
                        padding.Left = checkSize.Width;
                        break;
                    // Any horizontal value not matched above is treated like Left.
                    default:
                        padding.Left = checkSize.Width;
                        break;
                }
                Rectangle rect2 = Alignmentor.InflateRectangle(rect, padding);
                // The control's own Padding is added after the glyph strip, so the result covers
                // glyph, content and padding.
                Rectangle rect3 = Alignmentor.InflateRectangle(rect2, this.Padding);
                return rect3.Size;
            }
            else
            {
                // Starting position for the glyph; the Align calls below reposition it, so only
                // its size matters in most branches.
                Rectangle checkRect = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(bounds, new Rectangle(Point.Empty, checkSize), CheckAlignment);
                Rectangle textRect = new Rectangle(Point.Empty, bounds.Size);
                Rectangle imageRect = new Rectangle(Point.Empty, image == null ? Size.Empty : image.Size);
                if (image == null)
                {
                    if (this.Text != null && this.Text != string.Empty)
                    {
                        // When the glyph sits beside the text, its width is taken from the text
                        // area; the subtraction is floored at 0 so it never goes negative.
                        if ((this.CheckAttachAlignment & GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment.Left) != 0 || (this.CheckAttachAlignment & GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment.Right) != 0)
                        {
                            textRect.Width = textRect.Width - checkRect.Width;
                            if (textRect.Width < 0)
                            {
                                textRect.Width = 0;
                            }
                        }
                        // Measured without a width limit, so the preferred size reflects the text
                        // laid out on its natural lines.
                        textRect.Size = TextRender.Measure(this.Text, this.Font, format);
                        GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(bounds, ref textRect, ref checkRect, this.ContentAlignment, this.CheckAttachAlignment, this.CheckImageTextSpace);
                    }
                    else
                    {
                        // With neither image nor text, only the glyph is placed, by
                        // ContentAlignment.
                        checkRect = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(bounds, checkRect, this.ContentAlignment);
                    }
                }
                else if (this.Text == null || this.Text == string.Empty)
                {
                    // With only an image, glyph and image are placed as a pair with no gap.
                    GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(bounds, ref imageRect, ref checkRect, this.ContentAlignment, this.CheckAttachAlignment, 0);
                }
                else
                {
                    if ((this.CheckAttachAlignment & GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment.Left) != 0 || (this.CheckAttachAlignment & GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment.Right) != 0)
                    {
                        textRect.Width = textRect.Width - checkRect.Width;
                        if (textRect.Width < 0)
                        {
                            textRect.Width = 0;
                        }
                    }
                    if ((this.TextAttachAlignment & GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment.Left) != 0 || (this.TextAttachAlignment & GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment.Right) != 0)
                    {
                        textRect.Width = textRect.Width - imageRect.Width;
                        if (textRect.Width < 0)
                        {
                            textRect.Width = 0;
                        }
                    }
                    textRect.Size = TextRender.Measure(this.Text, this.Font, format);
                    // Three-step Classic layout: image and text are placed as a pair, their union
                    // is placed against the glyph, and then image and text are placed again inside
                    // the moved union so they follow it.
                    GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(bounds, ref imageRect, ref textRect, this.ContentAlignment, this.TextAttachAlignment, this.ImageTextSpace);
                    Rectangle boundingRect = Rectangle.Union(imageRect, textRect);
                    GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(bounds, ref boundingRect, ref checkRect, this.ContentAlignment, this.CheckAttachAlignment, this.CheckImageTextSpace);
                    GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(boundingRect, ref imageRect, ref textRect, this.ContentAlignment, this.TextAttachAlignment, this.ImageTextSpace);
                }
                // The preferred size is the extent of everything placed, taken as a union because
                // the pieces hold absolute positions inside the large bounds.
                Rectangle rect;
                if (image != null)
                {
                    if (!string.IsNullOrEmpty(this.Text))
                    {
                        rect = Rectangle.Union(checkRect, Rectangle.Union(textRect, imageRect));
                    }
                    else
                    {
                        rect = Rectangle.Union(checkRect, imageRect);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.Text))
                    {
                        rect = Rectangle.Union(checkRect, textRect);
                    }
                    else
                    {
                        rect = checkRect;
                    }
                }
                // Padding is added last so the returned size includes the control's inner margins.
                Rectangle rect2 = Alignmentor.InflateRectangle(rect, this.Padding);
                return rect2.Size;
            }
        }
        protected override void OnLostFocus(EventArgs e)
        {
            // Repaints before the base handler; painting draws a focus rectangle only while
            // Focused, so this redraw removes it.
            this.Refresh();
            base.OnLostFocus(e);
        }
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // New text can change the measured content, so size and paint are both refreshed.
            this.OnPreferredSizeChanged(EventArgs.Empty);
            this.Refresh();
        }
        protected override void OnClick(EventArgs e)
        {
            // The state advances before base.OnClick, so Click handlers already see the new
            // CheckState.
            this.ModifyCheckState();
            base.OnClick(e);
        }
        /// <summary>
        /// Cycle: Unchecked to Checked, Checked to Indeterminate when ThreeState is on or else to
        /// Unchecked, Indeterminate to Unchecked. With AutoCheck off nothing changes.
        /// </summary>
        protected virtual void ModifyCheckState()
        {
            if (this.AutoCheck)
            {
                switch (this.CheckState)
                {
                    case System.Windows.Forms.CheckState.Unchecked:
                        this.CheckState = System.Windows.Forms.CheckState.Checked;
                        break;
                    case System.Windows.Forms.CheckState.Checked:
                        this.CheckState = this.ThreeState ? System.Windows.Forms.CheckState.Indeterminate : System.Windows.Forms.CheckState.Unchecked;
                        break;
                    case System.Windows.Forms.CheckState.Indeterminate:
                        this.CheckState = System.Windows.Forms.CheckState.Unchecked;
                        break;
                    default:
                        break;
                }
            }
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Repeats the click cycle inline instead of calling ModifyCheckState, so an override
            // of ModifyCheckState does not change keyboard toggling.
            if (e.KeyCode == Keys.Space && this.AutoCheck)
            {
                switch (this.CheckState)
                {
                    case CheckState.Unchecked:
                        this.CheckState = CheckState.Checked;
                        break;
                    case CheckState.Checked:
                        this.CheckState = this.ThreeState ? CheckState.Indeterminate : CheckState.Unchecked;
                        break;
                    case CheckState.Indeterminate:
                        this.CheckState = CheckState.Unchecked;
                        break;
                    default:
                        break;
                }
            }
            base.OnKeyUp(e);
        }
        protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
            if (this.Appearance == Appearance.Button)
            {
                // A new CheckButton is built for every paint, so the button face always reflects
                // the current settings.
                var button = this.CreateButton();
                (button as IVisual).Paint(e.Context, e.ClipRectangle);
            }
            else
            {
                var bounds = this.ClientRectangle;
                var render = this.CreateRender();
                // The background is filled over the full client area before padding is removed, so
                // padding shows the back color and background image.
                ComponentRender.FillRectangle(e.Context.GdiplusGraphics, this.GetRenderedBackColor(), bounds);
                ImageRender.Draw(e.Context.GdiplusGraphics, this.BackgroundImage, bounds, this.BackgroundImageLayout);
                // Padding is removed after the background is drawn; glyph, image and text live
                // inside the smaller rectangle.
                bounds = Alignmentor.DeflateRectangle(bounds, this.Padding);
                if (!ComponentRender.IsValidBounds(bounds))
                {
                    return;
                }
                Image image = this.Image;
                if (this.ImageList != null && this.ImageIndex >= 0 && this.ImageIndex < this.ImageList.Images.Count)
                {
                    image = this.ImageList.Images[ImageIndex];
                }
                if (!this.Enabled && image != null)
                {
                    image = ImageRender.GrayImage(image);
                }
                var format = CreateTextFormat();
                if (!this.Classic)
                {
                    // The glyph is placed in the padded bounds by CheckAlignment, then a strip on
                    // that side is cut away so image and text do not cover it.
                    var rect = new Rectangle(Point.Empty, render.GetPreferredSize(bounds.Size));
                    rect = Alignmentor.Align(bounds, rect, this.CheckAlignment);
                    render.Draw(e.Context.GdiplusGraphics, rect);
                    Padding padding = Padding.Empty;
                    switch (Alignmentor.TranslateToHorizontalAlignment(this.CheckAlignment))
                    {
                        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right:
                            padding.Right = render.GetPreferredSize(bounds.Size).Width;
                            break;
                        // A centered glyph reserves space above or below only; MiddleCenter
                        // reserves nothing, so image and text are drawn over the glyph area.
                        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center:
                            switch (Alignmentor.TranslateToVerticalAlignment(this.CheckAlignment))
                            {
                                case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom:
                                    padding.Bottom = render.GetPreferredSize(bounds.Size).Height;
                                    break;
                                case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle:
                                    break;
                                case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top:
                                    padding.Top = render.GetPreferredSize(bounds.Size).Height;
                                    break;
                            }
                            break;
                        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left:
                            padding.Left = render.GetPreferredSize(bounds.Size).Width;
                            break;
                        default:
                            padding.Left = render.GetPreferredSize(bounds.Size).Width;
                            break;
                    }
                    // If the reserved strip uses all the room, nothing else is drawn.
                    bounds = Alignmentor.DeflateRectangle(bounds, padding);
                    if (!ComponentRender.IsValidBounds(bounds))
                    {
                        return;
                    }
                    ImageRender.Draw(e.Context.GdiplusGraphics, image, bounds, this.ImageAlignment, ImageSizeMode.Normal);
                    TextRender.Draw(e.Context.GdiplusGraphics, this.Text, this.Font, bounds, this.TextAlignment, format, this.GetRenderedForeColor());
                    // The focus rectangle wraps the measured text at its alignment, joined with
                    // the image's aligned rectangle when there is an image.
                    if (this.ShowFocusRect && Focused)
                    {
                        var r = Alignmentor.Align(bounds, new Rectangle(Point.Empty, TextRender.Measure(Text, Font, format)), TextAlignment);
                        var i = image != null ? Alignmentor.Align(bounds, new Rectangle(Point.Empty, image.Size), this.ImageAlignment) : Rectangle.Empty;
                        var focusBounds = image != null ? Rectangle.Union(r, i) : r;
                        FocusRectangleRender focusRender = new FocusRectangleRender();
                        focusRender.Draw(e.Context.GdiplusGraphics, focusBounds);
                    }
                }
                else
                {
                    // Classic painting mirrors the Classic branch of GetPreferredSize, except that
                    // the text is measured within the space left after the glyph and image.
                    Rectangle checkRect = new Rectangle(Point.Empty, render.GetPreferredSize(bounds.Size));
                    Rectangle imageRect = new Rectangle(Point.Empty, image == null ? Size.Empty : image.Size);
                    Rectangle textRect = new Rectangle(Point.Empty, bounds.Size);
                    if (image == null)
                    {
                        if (this.Text != null && this.Text != string.Empty)
                        {
                            if ((this.CheckAttachAlignment & GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment.Left) != 0 || (this.CheckAttachAlignment & GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment.Right) != 0)
                            {
                                // Text beside the glyph wraps within the remaining width: bounds
                                // 100 wide with a 13-wide glyph attached left leave 87.
                                textRect.Width = textRect.Width - checkRect.Width;
                                if (textRect.Width < 0)
                                {
                                    textRect.Width = 0;
                                }
                            }
                            // Measured within textRect.Size, so the narrowed width forces wrapping
                            // instead of overflowing into the glyph.
                            textRect.Size = TextRender.Measure(this.Text, this.Font, textRect.Size, format);
                            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(bounds, ref textRect, ref checkRect, this.ContentAlignment, this.CheckAttachAlignment, this.CheckImageTextSpace);
                        }
                        else
                        {
                            checkRect = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(bounds, checkRect, this.ContentAlignment);
                        }
                    }
                    else if (this.Text == null || this.Text == string.Empty)
                    {
                        GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(bounds, ref imageRect, ref checkRect, this.ContentAlignment, this.CheckAttachAlignment, 0);
                    }
                    else
                    {
                        if ((this.CheckAttachAlignment & GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment.Left) != 0 || (this.CheckAttachAlignment & GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment.Right) != 0)
                        {
                            textRect.Width = textRect.Width - checkRect.Width;
                            if (textRect.Width < 0)
                            {
                                textRect.Width = 0;
                            }
                        }
                        if ((this.TextAttachAlignment & GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment.Left) != 0 || (this.TextAttachAlignment & GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment.Right) != 0)
                        {
                            // Text beside the image also loses the image width: in the 100-wide
                            // example a 16-wide image attached left leaves 71 for the text.
                            textRect.Width = textRect.Width - imageRect.Width;
                            if (textRect.Width < 0)
                            {
                                textRect.Width = 0;
                            }
                        }
                        textRect.Size = TextRender.Measure(this.Text, this.Font, textRect.Size, format);
                        GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(bounds, ref imageRect, ref textRect, this.ContentAlignment, this.TextAttachAlignment, this.ImageTextSpace);
                        Rectangle boundingRect = Rectangle.Union(imageRect, textRect);
                        GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(bounds, ref boundingRect, ref checkRect, this.ContentAlignment, this.CheckAttachAlignment, this.CheckImageTextSpace);
                        // The final pair placement inside the union keeps image and text together
                        // after the union moved next to the glyph.
                        GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(boundingRect, ref imageRect, ref textRect, this.ContentAlignment, this.TextAttachAlignment, this.ImageTextSpace);
                    }
                    
                    // The current clip is saved so it can be restored after drawing is confined to
                    // the padded bounds.
                    Region clip = e.Context.GdiplusGraphics.Clip;
                    e.Context.GdiplusGraphics.IntersectClip(bounds);
                    if (image != null)
                    {
                        // The image is drawn at its natural size at the placed location, without
                        // scaling.
                        e.Context.GdiplusGraphics.DrawImage(image, imageRect.Location);
                    }
                    if (this.Text != null && this.Text != string.Empty)
                    {
                        // TopLeft is used because textRect has already been positioned by the
                        // layout above.
                        TextRender.Draw(e.Context.GdiplusGraphics, this.Text, this.Font, textRect, ContentAlignment.TopLeft, format, this.GetRenderedForeColor());
                        if (this.ShowFocusRect && Focused)
                        {
                            FocusRectangleRender focusRender = new FocusRectangleRender();
                            // Focus is shown only when there is text, around the text alone or
                            // around image and text together.
                            focusRender.Draw(e.Context.GdiplusGraphics, image != null ? Rectangle.Union(imageRect, textRect) : textRect);
                        }
                    }
                    // The glyph is drawn after the image and text, so it stays on top where they
                    // overlap.
                    render.Draw(e.Context.GdiplusGraphics, checkRect);
                    // Restoring the saved clip keeps the padding restriction from affecting later
                    // drawing on the same graphics.
                    e.Context.GdiplusGraphics.Clip = clip;
                }
            }
        }
        /// <summary>
        /// Builds the format used when painting; GetPreferredSize builds its own copy, so overrides
        /// only change drawing. Hotkey prefixes follow UseMnemonic, and text is multi-line with
        /// word wrap.
        /// </summary>
        protected virtual TextFormat CreateTextFormat()
        {
            var format = TextFormat.Default;
            format.HotkeyPrefix = this.UseMnemonic ? HotkeyPrefix.Show : HotkeyPrefix.None;
            format.Multiline = true;
            format.WordWrap = true;
            format.AutoEllipsis = AutoEllipsis;
            format.Effect = this._textEffect;
            return format;
        }
    }
}
