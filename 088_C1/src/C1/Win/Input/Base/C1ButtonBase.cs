/*
 * Provides a themed button base in which the Visual panel does the drawing, layout, text and
 * alignment, while an IconHolder2 keeps the image, image list and icon settings and pushes icon
 * changes to the panel. The constructor wires those holder events, makes Visual the root Element
 * and applies the current theme, so Visual must be ready before any derived constructor body runs.
 * Keyboard and mouse handlers drive the panel's IsPressed state: Enter clicks at once, Space
 * presses on key down and clicks on key up, and Escape releases without clicking. When AutoSize is
 * on, GetPreferredSize measures the panel and caches the result until the element turns dirty or
 * the control is resized. The color setters also write into the current theme object.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using C1.Framework;
using C1.Win.Input.UIAutomation;
using C1.Win.Input.Utils;
using C1.Win.Input.Styles;
using C1.Util.Win;
using System.Drawing.Text;


using C1.Win.Input.Localization;

using FocusElement = C1.Framework.Element;

namespace C1.Win.Input.Base
{
    /// <summary>
    /// Button base that draws and lays out through the element returned by Visual. Image and
    /// icon state is held in _imageSupport, and mnemonic underlining follows the window's UI state.
    /// </summary>
    [ToolboxItem(false)]
    internal abstract class C1ButtonBase : C1InputControl, IButtonBaseHost
    {
        #region Fields
        /// <summary>
        /// Holds Image, ImageIndex, ImageKey, ImageList, Icon and DefaultIconSize; its events are
        /// hooked in the constructor and it is disposed together with the control.
        /// </summary>
        readonly IconHolder2 _imageSupport;
        /// <summary>
        /// Starts false, so the constructor's UseMnemonic = true passes the change check and sets
        /// the panel prefix to Hide.
        /// </summary>
        bool _useMnemonic;
        /// <summary>
        /// Element size from the last autofit pass; GetPreferredSize remeasures when the control's
        /// Size no longer equals it.
        /// </summary>
        Size _prevSizeCache = Size.Empty;
        #endregion

        /// <summary>
        /// Panel that renders this button. The base constructor reads it before any derived
        /// constructor body runs, so an override must return a usable instance from that point on.
        /// Element, Dispose and every forwarding property use it, so the code relies on it
        /// returning the same panel each time.
        /// </summary>
        internal abstract StyledInputPanel Visual { get; }

        #region Constructor
        protected C1ButtonBase(Themes.BaseThemeProvider provider)
            : base(provider)
        {
            // ResizeRedraw repaints on every resize; StandardClick lets Windows Forms raise Click
            // from mouse input, which C1ButtonControl turns off again so it can raise clicks
            // itself.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.StandardClick | ControlStyles.UserPaint, true);
            this._imageSupport = new IconHolder2();
            // Image changes only repaint; icon changes are copied into the panel by OnIconChanged.
            this._imageSupport.Invalidated += new EventHandler(OnImageChanged);
            this._imageSupport.IconChanged += new EventHandler<IconHolder>(OnIconChanged);
            ImageAlign = ContentAlignment.MiddleCenter;
            TextAlign = ContentAlignment.MiddleCenter;
            UseMnemonic = true;
            // Makes the panel the root element, which autofit layout and initial focus in
            // OnGotFocus work on.
            Element = Visual;
            ApplyStyle();
        }
        #endregion

        #region OverrideMethods
        protected override void Dispose(bool disposing)
        {
            // Guards against a second Dispose call, which would otherwise dispose Visual and the
            // image holder again.
            if (IsDisposed)
                return;

            // must clean up correctly
            if (disposing)
            {
                // The panel and image holder are released only on explicit disposal, not on the
                // finalizer path.
                Visual.Dispose();
                this._imageSupport.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        protected override void ApplyStyle()
        {
            // Styles the panel from the current theme before the base applies its own styling.
            Visual.ApplyStyle(ThemeProvider.CurrentTheme);
            base.ApplyStyle();
        }

        private void OnIconChanged(object sender, IconHolder e)
        {
            // Copies the holder's new icon into the panel so it is drawn on the next paint.
            Visual.Icon = e.Icon;
        }

        private void OnImageChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Default-button state is stored as the panel's AllowStyling flag; NotifyDefault in
        /// C1ButtonControl sets it.
        /// </summary>
        protected bool IsDefault
        {
            get { return Visual.AllowStyling; }
            set { Visual.AllowStyling = value; }
        }

        #region Color

        /// <summary>
        /// Gets or sets the foreground color of the control.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        override public Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                // Besides the control's own color, the value is written into the current theme
                // object. A button theme gets it on its Default style and returns early. A check
                // box theme gets it on both the text part and the button part. Any other theme
                // keeps its own colors.
                base.ForeColor = value;
                ButtonBaseStyles theme = ThemeProvider.CurrentTheme as ButtonBaseStyles;

                if (theme != null)
                {
                    theme.Default.ForeColor = value;
                    return;
                }

                CheckBoxBaseStyles checkTheme = ThemeProvider.CurrentTheme as CheckBoxBaseStyles;
                if (checkTheme != null)
                {
                    checkTheme.Normal.Text.Default.ForeColor = value;
                    checkTheme.Button.Default.ForeColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color of the control.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        override public Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // Mirrors ForeColor: the color also goes into the matching styles of the current
                // theme, so applying that theme again keeps it.
                base.BackColor = value;
                ButtonBaseStyles theme = ThemeProvider.CurrentTheme as ButtonBaseStyles;

                if (theme != null)
                {
                    theme.Default.BackColor = value;
                    return;
                }

                CheckBoxBaseStyles checkTheme = ThemeProvider.CurrentTheme as CheckBoxBaseStyles;
                if (checkTheme != null)
                {
                    checkTheme.Normal.Text.Default.BackColor = value;
                    checkTheme.Button.Default.BackColor = value;
                }
            }
        }

        #endregion

        #region SizeAutofit

        /// <summary>
        /// Set while GetPreferredSize runs ApplyStyle, so a nested call made during styling skips a
        /// second ApplyStyle instead of recursing.
        /// </summary>
        bool _autofitBusy;
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (AutoSize)
            {
                // Remeasures only when the element is dirty or the control's Size differs from the
                // last measured size. For example, after a measure gave 75x23 and the control is
                // resized to 100x30, the next call remeasures, while repeated calls at 75x23
                // return the cached size.
                if (Element.IsDirty || (!_prevSizeCache.Equals(Size)))
                {
                    // Starts from MinimumSize so that an earlier, larger size does not carry over
                    // into the new measurement.
                    Element.Size = MinimumSize;
                    if (!_autofitBusy)
                    {
                        _autofitBusy = true;
                        ApplyStyle();
                        _autofitBusy = false;
                    }
                    // The first layout runs at the fixed size with fresh styling. After AutoHeight
                    // and AutoWidth are enabled, the element is marked dirty again, and a second
                    // layout grows it to fit its content.
                    Element.SetDirty(true, false);
                    Element.Layout();
                    Element.AutoHeight = true;
                    Element.AutoWidth = true;
                    Element.SetDirty(true, false);
                    Element.Layout();
                    // The measured size is what the control is given, so the next call compares
                    // the control's Size against it.
                    _prevSizeCache = Element.Size;
                }
                // When no remeasure was needed, this is the size from the last layout.
                return Element.Size;
            }
            else
                return base.GetPreferredSize(proposedSize);
        }

        #endregion

        protected override ImeMode DefaultImeMode
        {
            get
            {
                // Keeps the input method editor off while the button has focus.
                return ImeMode.Disable;
            }
        }

        protected override Size DefaultSize
        {
            get
            {
                // Size a new button has before layout or AutoSize changes it.
                return ButtonDefaults.ButtonSize;
            }
        }

        #region WndProc
        /// <summary>
        /// Flag in the high word of WM_UPDATEUISTATE that controls keyboard accelerator underlines.
        /// </summary>
        private const int UISF_HIDEACCEL = 0x2;

        protected override void WndProc(ref Message m)
        {
            // The low word of WParam is the action and the high word holds the flags. Clearing the
            // hide-accelerator flag shows the mnemonic underlines, while any UIS_SET action hides
            // them. Nothing changes while UseMnemonic is off, because the prefix is then None. The
            // message is always passed on to the base.
            if (m.Msg == Win32.WM_UPDATEUISTATE)
            {
                if (UseMnemonic)
                {
                    if (Win32.LOWORDU(m.WParam) == Win32.UIS_CLEAR && Win32.HIWORDU(m.WParam) == UISF_HIDEACCEL)
                    {
                        Visual.Prefix = HotkeyPrefix.Show;
                    }
                    if (Win32.LOWORDU(m.WParam) == Win32.UIS_SET)
                    {
                        Visual.Prefix = HotkeyPrefix.Hide;
                    }
                }
            }
            base.WndProc(ref m);
        }
        #endregion

        #region Properties

        #region Layout

        /// <summary>
        /// Gets or sets a value indicating how text that extends beyond the bounds of the control is trimmed.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.Trimming", "A value indicating how to trim characters that do not fit in the space available."),
        DefaultValue(StringTrimming.None)
        ]
        public StringTrimming Trimming
        {
            get
            {
                return Visual.Trimming;
            }
            set
            {
                // Turning AutoSize on resets this to None.
                Visual.Trimming = value;
            }
        }

        #endregion

        #region Appearance
        /// <summary>
        /// Gets or sets the caption for the control.
        /// </summary>
        [

        C1Category("Appearance"),
        C1Description("C1ButtonBase.Text", "The text associated with this control."),
        DefaultValue(""),
        Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design.Core", typeof(UITypeEditor)),
        SettingsBindable(true)
        ]
        override public string Text
        {
            get
            {
                // The text is stored in the panel rather than in the Control base, so both the
                // getter and the setter go through Visual.
                return Visual.Text;
            }
            set
            {
                // Assigning the same string raises no TextChanged and triggers no layout.
                if (Visual.Text != value)
                {
                    Visual.Text = value;
                    OnTextChanged(EventArgs.Empty);
                    // New text can change the content size, so layout is rerun and asks
                    // GetPreferredSize for the new size.
                    if (AutoSize)
                        PerformLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the first character that is preceded by an ampersand (&) is used as the mnemonic key of the control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.UseMnemonic", "A value indicating whether the first character that is preceded by an ampersand (&) is used as the mnemonic key of the control."),
        DefaultValue(true)
        ]
        public bool UseMnemonic
        {
            get { return this._useMnemonic; }
            set
            {
                if (this._useMnemonic != value)
                {
                    this._useMnemonic = value;
                    // Hide processes ampersands but leaves the underlines off until
                    // WM_UPDATEUISTATE shows them; None draws ampersands as plain characters.
                    Visual.Prefix = value ? HotkeyPrefix.Hide : HotkeyPrefix.None;
                }
            }
        }

        /// <summary>
        /// Gets or sets the icon that is displayed on a button control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.Icon", "The C1Icon that is displayed on a button control."),
        DefaultValue(null)
        ]
        public C1Icon Icon
        {
            get
            {
                return this._imageSupport.Icon;
            }
            set
            {
                // The holder raises IconChanged, and OnIconChanged then copies the icon into the
                // panel.
                this._imageSupport.Icon = value;
            }
        }

        /// <summary>
        /// Gets or sets a default icon size of control
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.DefaultIconSize", "The default icon size of control."),
        DefaultValue(typeof(Size), "16, 16")
        ]
        public Size DefaultIconSize
        {
            get
            {
                // Stored in the image holder; the designer default is 16x16.
                return this._imageSupport.IconSize;
            }
            set
            {
                this._imageSupport.IconSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the position of text and image relative to each other.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.TextImageRelation", "The position of text and image relative to each other."),
        DefaultValue(TextImageRelation.Overlay)
        ]
        public TextImageRelation TextImageRelation
        {
            get
            {
                // The panel arranges text and image by this value; Overlay draws both in the same
                // area.
                return Visual.ImageRelation;
            }
            set
            {
                Visual.ImageRelation = value;
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the text on the button control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.TextAlign", "The alignment of the text on the button control."),
        DefaultValue(ContentAlignment.MiddleCenter)
        ]
        virtual public ContentAlignment TextAlign
        {
            get
            {
                return Visual.TextAlign;
            }
            set
            {
                Visual.TextAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the image on the button control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.ImageAlign", "The alignment of the image on the button control."),
        DefaultValue(ContentAlignment.MiddleCenter)
        ]
        public ContentAlignment ImageAlign
        {
            get
            {
                return Visual.ImageAlign;
            }
            set
            {
                Visual.ImageAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets the image that is displayed on a button control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.Image", "The image that is displayed on a button control."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DefaultValue(null)
        ]
        public Image Image
        {
            get
            {
                return this._imageSupport.Image;
            }
            set
            {
                // Image changes that the holder reports through Invalidated repaint the control.
                this._imageSupport.Image = value;
            }
        }

        /// <summary>
        /// Gets or sets the image list index value of the image displayed on the button control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.Image", "The image list index value of the image displayed on the button control."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        RefreshProperties(RefreshProperties.Repaint),
        TypeConverter(typeof(ImageIndexConverter)),
        DefaultValue(-1),
        Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(UITypeEditor))
        ]

        public int ImageIndex
        {
            get
            {
                return this._imageSupport.ImageIndex;
            }
            set
            {
                this._imageSupport.ImageIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the key accessor for the image in the ImageList.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.ImageKey", "The key accessor for the image in the ImageList property."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        RefreshProperties(RefreshProperties.Repaint),
        TypeConverter(typeof(ImageKeyConverter)),
        DefaultValue(""),
        Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(UITypeEditor))
        ]
        public string ImageKey
        {
            get
            {
                return this._imageSupport.ImageKey;
            }
            set
            {
                this._imageSupport.ImageKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the ImageList that contains the Imagedisplayed on a button control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.ImageList", "The ImageList that contains the Imagedisplayed on a button control."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        RefreshProperties(RefreshProperties.Repaint),
        DefaultValue(null)
        ]
        public ImageList ImageList
        {
            get
            {
                return this._imageSupport.ImageList;
            }
            set
            {
                this._imageSupport.ImageList = value;
            }
        }

#endregion

        #region Layout

        /// <summary>
        /// Specifies whether the control should attempt to size itself automatically based on its contents.
        /// </summary>
        [
            C1Category("Layout"),
            C1Description("C1ButtonBase.AutoSize", "A value that indicates whether the control resizes based on its contents."),
            Browsable(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            EditorBrowsable(EditorBrowsableState.Always),
            DefaultValue(false)
        ]
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                // The panel is switched before base.AutoSize changes, so a layout started by the
                // base already measures with the new panel setting. Turning AutoSize on also
                // resets Trimming to None, while turning it off leaves Trimming unchanged.
                if (base.AutoSize != value)
                {
                    Visual.AutoSize = value;
                    if (value)
                        this.Trimming = StringTrimming.None;

                    base.AutoSize = value;
                }
            }
        }

        /// <summary>
        /// Occurs when the value of the AutoSize property changes.
        /// </summary>
        [
            C1Category("Property Changed"),
            C1Description("C1ButtonBase.AutoSizeChanged", "Occurs when the AutoSize property changes."),
            Browsable(true),
            EditorBrowsable(EditorBrowsableState.Always)
        ]
        new public event EventHandler AutoSizeChanged
        {
            add
            {
                // The redeclaration only adds the attributes above; handlers are stored on the
                // base event.
                base.AutoSizeChanged += value;
            }
            remove
            {
                base.AutoSizeChanged -= value;
            }
        }

        #endregion

        #endregion

        #region Protected Methods

        /// <summary>
        /// Raises the KeyDown event.
        /// </summary>
        /// <param name="e">A KeyEventArgs that contains the event data. </param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter clicks at once on key down and is marked handled, so the Space check below and
            // any later handler skip it.
            if (e.KeyCode == Keys.Enter && !e.Handled)
            {
                this.OnClick(EventArgs.Empty);
                e.Handled = true;
            }

            // Space only presses the panel. The click follows in OnKeyUp, and an Escape before
            // that releases the press without clicking.
            if (e.KeyCode == Keys.Space && !e.Handled)
            {
                Visual.IsPressed = true;
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Raises the KeyUp event.
        /// </summary>
        /// <param name="e">A KeyEventArgs that contains the event data. </param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Clicks only while the panel is still pressed, so a Space release after Escape, or
            // without a matching press, does nothing.
            if (e.KeyCode == Keys.Space && !e.Handled && Visual.IsPressed)
            {
                this.OnClick(EventArgs.Empty);
                Visual.IsPressed = false;
                e.Handled = true;
            }

            // Escape cancels a pending Space press without raising Click; C1ButtonControl handles
            // Escape first when the button is the form's CancelButton.
            if (e.KeyCode == Keys.Escape && !e.Handled)
            {
                Visual.IsPressed = false;
                e.Handled = true;
            }

            base.OnKeyUp(e);
        }

        /// <summary>
        /// Raises the MouseUp event.
        /// </summary>
        /// <param name="e">A MouseEventArgs that contains the event data. </param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // While the mouse is captured, the captured element takes priority over the element
            // under the pointer, so a release outside the button still clears its press.
            FocusElement hittedElement = CapturedElement ?? HitTest(e.Location);
            // Only a left-button release clears a pressed ButtonElement2. C1ButtonControl reads
            // Visual.IsPressed before calling this method to decide whether to click.
            if (hittedElement is ButtonElement2 && hittedElement.IsPressed && e.Button == MouseButtons.Left)
            {
                hittedElement.IsPressed = false;
            }
            base.OnMouseUp(e);
        }

        internal void GetShowFocusCues()
        {
            OnClick(EventArgs.Empty);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            if (IsDisposed)
                return;

            // When no inner element has focus, focus moves to the root panel so that key handling
            // has a target.
            if (FocusedElement == null)
                Focus(Element);

            base.OnGotFocus(e);
        }
        #endregion

        #region Protected Methods       
        protected override bool IsInputKey(Keys keyData)
        {
            // Unless elements manage focus themselves, Tab, Shift+Tab, Left and Right stay with
            // the form for navigation. Every other key, including Enter, Space and Escape, counts
            // as an input key and so reaches OnKeyDown and OnKeyUp.
            if (!HandleElementFocus)
            {
                switch (keyData)
                {
                    case Keys.Tab:
                    case Keys.Tab | Keys.Shift:
                    case Keys.Right:
                    case Keys.Left:
                        return false;
                    default:
                        return true;
                }
            }

            // With element focus handling on, the base decides which keys are input keys.
            return base.IsInputKey(keyData);
        }
        #endregion
    }
}
