/*
 * Implements a radio button that does all its own painting on top of ButtonBase. It has two
 * layouts, chosen by Classic, and a button look that hands measuring and painting to a temporary
 * Button when Appearance is Button. Property setters store the value and, when it affects what is
 * shown, call OnPreferredSizeChanged and/or Refresh; several alignment setters repaint only when
 * the layout that reads them is active. GetPreferredSize and OnPaintControl repeat the same layout
 * steps, one to measure and one to draw, and both use a fresh RadioButtonRender from CreateRender.
 * By default, a click or a Space or Enter key-up sets Checked to true when AutoCheck is on, which
 * repaints and then raises CheckedChanged.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using HorizontalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    /// <summary>
    /// Image and ImageList exclude each other: assigning a non-null value to either one clears the
    /// other. ImageIndex is clamped to the list whenever a list is present at the time it is set.
    /// </summary>
    internal class RadioButton : ButtonBase
    {
        /// <summary>
        /// Defaults to true; ModifyCheckState and OnKeyUp read it to decide whether a click or
        /// Space/Enter checks the button.
        /// </summary>
        private bool _autoCheck = true;
        
        #region AutoEllipsis
        private bool _autoEllipsis;

        /// <summary>
        /// Copied into every TextFormat this class builds and into the Button created for
        /// Appearance.Button; a change only repaints.
        /// </summary>
        public bool AutoEllipsis
        {
            get
            {
                return this._autoEllipsis;
            }

            set
            {
                if (this._autoEllipsis != value)
                {
                    this._autoEllipsis = value;
                    this.Refresh();
                }
            }
        }
        #endregion

        #region AutoCheck
        /// <summary>
        /// Plain setter with no repaint, because nothing drawn reads this flag.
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
        #endregion

        #region Appearance
        private Appearance _appearance;

        /// <summary>
        /// Button makes GetPreferredSize and OnPaintControl delegate to a Button from CreateButton;
        /// any other value uses the radio layout. A change alters the size, so
        /// OnPreferredSizeChanged runs before Refresh.
        /// </summary>
        public virtual Appearance Appearance
        {
            get
            {
                return this._appearance;
            }
            set
            {
                if (this._appearance != value)
                {
                    this._appearance = value;
                    this.OnPreferredSizeChanged(EventArgs.Empty);
                    this.Refresh();
                }
            }
        }
        #endregion

        #region Checked
        private bool _checked;

        /// <summary>
        /// Compares through the getter, so assigning the current value does nothing and raises no
        /// event. Refresh runs before OnCheckedChanged, so the repaint is requested before any
        /// handler runs.
        /// </summary>
        public virtual bool Checked
        {
            get
            {
                return this._checked;
            }

            set
            {
                if (this.Checked != value)
                {
                    this._checked = value;
                    this.Refresh();
                    this.OnCheckedChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region Image
        private Image _image;

        /// <summary>
        /// With no direct image, a list and an index other than -1, the getter returns the list
        /// entry instead; for example, _image null, three images and index 1 gives Images[1].
        /// </summary>
        public Image Image
        {
            get
            {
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

                    // A direct image replaces the list. When a list was set, ImageList = null
                    // first resets the index to 0 through that setter, and ImageIndex = -1 then
                    // leaves it at -1; in the reverse order the index would end at 0. Setting
                    // Image to null leaves any list untouched.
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
        #endregion

        #region ImageIndex
        private int _imageIndex;

        /// <summary>
        /// Any value at or below -1 stores -1 without repainting. With a list, an empty list stores
        /// -1 and a value past the end is clamped to the last entry, for example 5 with three
        /// images stores 2, and then size and paint are updated. Without a list the value is stored
        /// as given with no refresh; the ImageList setter clamps it later.
        /// </summary>
        public int ImageIndex
        {
            get
            {
                return this._imageIndex;
            }

            set
            {
                if (value <= -1)
                {
                    this._imageIndex = -1;
                    return;
                }

                if (this._imageIndex != value)
                {
                    if (this._imageList != null)
                    {
                        if (this._imageList.Images.Count == 0)
                        {
                            this._imageIndex = -1;
                            return;
                        }

                        if (value >= this._imageList.Images.Count)
                        {
                            this._imageIndex = this._imageList.Images.Count - 1;
                        }
                        else
                        {
                            this._imageIndex = value;
                        }

                        this.OnPreferredSizeChanged(EventArgs.Empty);
                        this.Refresh();
                    }
                    else
                    {
                        this._imageIndex = value;
                    }
                }
            }
        }
        #endregion

        #region ImageList
        /// <summary>
        /// NonSerialized, so serializing the control leaves the list out.
        /// </summary>
        [NonSerialized]
        private ImageList _imageList;

        /// <summary>
        /// Clearing the list resets the index to 0. Assigning a list clamps the current index to
        /// its last entry, and an empty list gives -1. A non-null list clears the _image field
        /// directly rather than through Image, so the Image setter's own list reset does not run.
        /// </summary>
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
                    if (this._imageList == null)
                    {
                        this._imageIndex = 0;
                    }
                    else if (this._imageIndex >= this._imageList.Images.Count)
                    {
                        this._imageIndex = this._imageList.Images.Count - 1;
                    }

                    if (this._imageList != null)
                    {
                        this._image = null;
                    }

                    this.OnPreferredSizeChanged(EventArgs.Empty);
                    this.Refresh();
                }
            }
        }
        #endregion

        #region Classic
        private bool _classic = true;

        /// <summary>
        /// False positions the radio by RadioAlignment and aligns image and text each on its own.
        /// True lays them out together by ContentAlignment, the two attach alignments and the two
        /// spacing values.
        /// </summary>
        public virtual bool Classic
        {
            get
            {
                return this._classic;
            }
            set
            {
                if (this._classic != value)
                {
                    this._classic = value;
                    this.OnPreferredSizeChanged(EventArgs.Empty);
                    this.Refresh();
                }
            }
        }
        #endregion

        #region ImageAlignment
        private ContentAlignment _imageAlignment = ContentAlignment.MiddleCenter;

        /// <summary>
        /// Read only by the non-Classic paint path, so a change repaints only when Classic is
        /// false. Preferred size in that layout does not depend on where the image sits.
        /// </summary>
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

                    if (this.Classic == false)
                    {
                        this.Refresh();
                    }
                }
            }
        }
        #endregion

        #region TextAlignment
        private ContentAlignment _textAlignment = ContentAlignment.MiddleCenter;

        /// <summary>
        /// Follows the same rule as ImageAlignment; it is also copied into the Button used for
        /// Appearance.Button.
        /// </summary>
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

                    if (this.Classic == false)
                    {
                        this.Refresh();
                    }
                }
            }
        }
        #endregion

        #region RadioAlignment

        private ContentAlignment _radioAlignment = ContentAlignment.MiddleLeft;

        /// <summary>
        /// Decides which side of the content the radio glyph occupies in the non-Classic layout;
        /// the setter repaints only when Classic is false.
        /// </summary>
        public virtual ContentAlignment RadioAlignment
        {
            get
            {
                return this._radioAlignment;
            }
            set
            {
                if (this._radioAlignment != value)
                {
                    this._radioAlignment = value;

                    if (this.Classic == false)
                    {
                        this.Refresh();
                    }
                }
            }
        }
        #endregion

        #region ContentAlignment
        private ContentAlignment _contentAlignment = ContentAlignment.MiddleLeft;

        /// <summary>
        /// Repaints only when Classic is true, the layout that aligns the combined radio, image and
        /// text by this value.
        /// </summary>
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

                    if (this.Classic == true)
                    {
                        this.Refresh();
                    }
                }
            }
        }
        #endregion

        #region TextAttachAlignment
        private AttachAlignment _textAttachAlignment = AttachAlignment.Bottom;

        /// <summary>
        /// Tested bitwise for Left or Right. Either flag makes Classic painting take the image
        /// width out of the width the text may wrap in, and Align uses the value to place text
        /// against the image.
        /// </summary>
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

                    if (this.Classic == true)
                    {
                        this.OnPreferredSizeChanged(EventArgs.Empty);
                        this.Refresh();
                    }
                }
            }
        }
        #endregion

        #region RadioAttachAlignment
        private AttachAlignment _radioAttachAlignment = AttachAlignment.Left;

        /// <summary>
        /// The side of the label the radio attaches to in Classic layout; a Left or Right flag
        /// takes the radio width out of the width available to the text.
        /// </summary>
        public virtual AttachAlignment RadioAttachAlignment
        {
            get
            {
                return this._radioAttachAlignment;
            }
            set
            {
                if (this._radioAttachAlignment != value)
                {
                    this._radioAttachAlignment = value;

                    if (this.Classic == true)
                    {
                        this.OnPreferredSizeChanged(EventArgs.Empty);
                        this.Refresh();
                    }
                }
            }
        }
        #endregion

        #region ImageTextSpace
        private int _imageTextSpace = 2;

        /// <summary>
        /// Gap handed to Align between image and text in the Classic layout; defaults to 2.
        /// </summary>
        public virtual int ImageTextSpace
        {
            get
            {
                return this._imageTextSpace;
            }
            set
            {
                if (this._imageTextSpace != value)
                {
                    this._imageTextSpace = value;

                    if (this.Classic == true)
                    {
                        this.OnPreferredSizeChanged(EventArgs.Empty);
                        this.Refresh();
                    }
                }
            }
        }
        #endregion

        #region RadioImageTextSpace
        private int _radioImageTextSpace = 2;

        /// <summary>
        /// Gap between the radio and the label in the Classic layout. When there is an image but no
        /// text, the code passes 0 instead.
        /// </summary>
        public virtual int RadioImageTextSpace
        {
            get
            {
                return this._radioImageTextSpace;
            }
            set
            {
                if (this._radioImageTextSpace != value)
                {
                    this._radioImageTextSpace = value;

                    if (this.Classic == true)
                    {
                        this.OnPreferredSizeChanged(EventArgs.Empty);
                        this.Refresh();
                    }
                }
            }
        }
        #endregion

        #region UseMnemonic
        private bool _useMnemonic = true;

        /// <summary>
        /// Show makes an ampersand in Text underline the next character instead of being drawn;
        /// None draws the text as written. This changes the measured text, hence
        /// OnPreferredSizeChanged.
        /// </summary>
        public virtual bool UseMnemonic
        {
            get
            {
                return this._useMnemonic;
            }
            set
            {
                if (this._useMnemonic != value)
                {
                    this._useMnemonic = value;
                    this.OnPreferredSizeChanged(EventArgs.Empty);
                    this.Refresh();
                }
            }
        }
        #endregion

        #region UseVisualStyleBackColor
        private bool _useVisualStyleBackColor = true;

        /// <summary>
        /// Copied to the Button built for Appearance.Button; a change only repaints.
        /// </summary>
        public bool UseVisualStyleBackColor
        {
            get
            {
                return this._useVisualStyleBackColor;
            }

            set
            {
                if (this._useVisualStyleBackColor != value)
                {
                    this._useVisualStyleBackColor = value;

                    this.Refresh();
                }
            }
        }
        #endregion

        #region TextEffect
        private TextEffect _textEffect;

        /// <summary>
        /// Becomes the Effect of the TextFormat used for measuring and drawing; a change only
        /// repaints.
        /// </summary>
        public TextEffect TextEffect
        {
            get
            {
                return this._textEffect;
            }

            set
            {
                if (this._textEffect != value)
                {
                    this._textEffect = value;
                    this.Refresh();
                }
            }
        }
        #endregion

        #region CheckedChanged
        /// <summary>
        /// Static key under which each control stores its own CheckedChanged handlers in the Events
        /// list; one object is shared by all instances.
        /// </summary>
        private static readonly object EventCheckedChanged = new object();

        public event EventHandler CheckedChanged
        {
            add
            {
                this.Events.AddHandler(EventCheckedChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(EventCheckedChanged, value);
            }
        }

        /// <summary>
        /// Fetches the delegate stored under the key and invokes it with this control as sender;
        /// does nothing when no handler was added.
        /// </summary>
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            EventHandler handler = (EventHandler)this.Events[EventCheckedChanged];

            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Builds a new renderer on every call. It carries the current Checked value, ButtonState
        /// converted by ConvertToComponentState, and a theme from UITheme, so it always reflects
        /// the state at the moment of measuring or drawing the glyph.
        /// </summary>
        private RadioButtonRender CreateRender()
        {
            RadioButtonRender render = new RadioButtonRender();
            render.Checked = this.Checked;
            render.State = ConvertToComponentState(this.ButtonState);
            render.Theme = this.UITheme.CreateTheme(this);
            return render;
        }

        /// <summary>
        /// Repaints before passing the event on, so the focus rectangle, which OnPaintControl draws
        /// only while Focused and ShowFocusRect hold, is brought up to date.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            this.Refresh();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Repeats the layout of OnPaintControl without drawing and returns the size of the union
        /// of all placed parts with Padding added around it.
        /// </summary>
        protected override Size GetPreferredSize(Size proposedSize)
        {
            if (this.Appearance == Appearance.Button)
            {
                // Button look: the size comes from a temporary Button carrying the same settings.
                return ((IArrangedElement)this.CreateButton()).GetPreferredSize(proposedSize);
            }

            // Uses the list entry when ImageIndex falls inside the list; otherwise keeps what the
            // Image property returns, which may be null.
            Image image = Image;
            if (this.ImageList != null && this.ImageIndex >= 0 && this.ImageIndex < this.ImageList.Images.Count)
            {
                image = this.ImageList.Images[this.ImageIndex];
            }

            // Same settings as CreateTextFormat but built inline, so an override of
            // CreateTextFormat changes painting and not this measurement.
            TextFormat format = TextFormat.Default;
            format.HotkeyPrefix = (this.UseMnemonic ? HotkeyPrefix.Show : HotkeyPrefix.None);
            format.Multiline = true;
            format.WordWrap = true;
            format.AutoEllipsis = this.AutoEllipsis;
            format.Effect = this.TextEffect;

            // A practically unbounded area, so alignment and measuring here are not limited by the
            // control's current size.
            Rectangle viewBounds = new Rectangle(Point.Empty, new Size(int.MaxValue, int.MaxValue));
            // Natural glyph size, asked for with no size constraint.
            Size radioSize = CreateRender().GetPreferredSize(Size.Empty);
            if (!this.Classic)
            {
                // Content is the larger of text and image in each dimension, because the
                // non-Classic paint path aligns them independently in the same area, where they
                // may overlap.
                Size textSize = TextRender.Measure(this.Text, this.Font, format);
                Size imageSize = image != null ? image.Size : Size.Empty;
                Size contentSize = new Size(textSize.Width > imageSize.Width ? textSize.Width : imageSize.Width, textSize.Height > imageSize.Height ? textSize.Height : imageSize.Height);
                Rectangle contentBounds = new Rectangle(Point.Empty, contentSize);
                Padding radioPadding = Padding.Empty;
                // Reserves the radio's width on the left or right, or its height above or below
                // when the radio is centred horizontally; centred in both directions reserves
                // nothing, as the glyph then sits over the content. For example, text 50×13 and
                // image 16×16 give content 50×16, and a MiddleLeft radio 13 wide adds 13 on the
                // left for 63×16, before Padding.
                switch (this.RadioAlignment.TranslateToHorizontalAlignment())
                {
                    case HorizontalAlignment.Left:
                        radioPadding.Left = radioSize.Width;
                        break;
                    case HorizontalAlignment.Center:
                        switch (this.RadioAlignment.TranslateToVerticalAlignment())
                        {
                            case VerticalAlignment.Middle:
                                break;
                            case VerticalAlignment.Top:
                                radioPadding.Top = radioSize.Height;
                                break;
                            case VerticalAlignment.Bottom:
                                radioPadding.Bottom = radioSize.Height;
                                break;
                        }

                        break;
                    case HorizontalAlignment.Right:
                        radioPadding.Right = radioSize.Width;
                        break;
                    // Any other horizontal value is handled as Left.
                    default:
                        radioPadding.Left = radioSize.Width;
                        break;
                }

                contentBounds = contentBounds.InflateRectangle(radioPadding);
                Rectangle compound = contentBounds.InflateRectangle(Padding);
                return compound.Size;
            }

            // Starting glyph position by RadioAlignment inside the unbounded area; the Align calls
            // below may move it.
            Rectangle radioBounds = viewBounds.Align(new Rectangle(Point.Empty, radioSize), this.RadioAlignment);
            // Starts as the whole area; only its size is replaced later by the measured text.
            Rectangle textBounds = new Rectangle(Point.Empty, viewBounds.Size);
            Rectangle imageBounds = new Rectangle(Point.Empty, image == null ? Size.Empty : image.Size);
            Rectangle resultBounds;

            // Four cases: nothing, text only, image only, or both. With neither text nor image,
            // the radio alone is aligned by ContentAlignment.
            if (image == null)
            {
                if (this.Text != null && this.Text != string.Empty)
                {
                    // Either the Left or the Right flag counts as side-by-side attachment, which
                    // takes the radio width out of the text width, clamped at 0.
                    if ((this.RadioAttachAlignment & AttachAlignment.Left) != 0 || (this.RadioAttachAlignment & AttachAlignment.Right) != 0)
                    {
                        textBounds.Width -= radioBounds.Width;
                        if (textBounds.Width < 0)
                        {
                            textBounds.Width = 0;
                        }
                    }

                    // This measurement takes no width limit, so the measured size replaces the
                    // width reduced above.
                    textBounds.Size = TextRender.Measure(this.Text, this.Font, format);
                    // Positions text and radio as a pair using ContentAlignment,
                    // RadioAttachAlignment and RadioImageTextSpace.
                    viewBounds.Align(ref textBounds, ref radioBounds, this.ContentAlignment, this.RadioAttachAlignment, this.RadioImageTextSpace);
                }
                else
                {
                    radioBounds = viewBounds.Align(radioBounds, this.ContentAlignment);
                }
            }
            else
            {
                if (this.Text == null || this.Text == string.Empty)
                {
                    // Image only: image and radio are paired with no gap.
                    viewBounds.Align(ref imageBounds, ref radioBounds, this.ContentAlignment, this.RadioAttachAlignment, 0);
                }
                else
                {
                    if ((this.RadioAttachAlignment & AttachAlignment.Left) != 0 || (this.RadioAttachAlignment & AttachAlignment.Right) != 0)
                    {
                        textBounds.Width -= radioBounds.Width;
                        if (textBounds.Width < 0)
                        {
                            textBounds.Width = 0;
                        }
                    }

                    if ((this.TextAttachAlignment & AttachAlignment.Left) != 0 || (this.TextAttachAlignment & AttachAlignment.Right) != 0)
                    {
                        textBounds.Width -= imageBounds.Width;
                        if (textBounds.Width < 0)
                        {
                            textBounds.Width = 0;
                        }
                    }

                    textBounds.Size = TextRender.Measure(this.Text, this.Font, format);
                    // Both present: image and text are paired first and their union becomes the
                    // label. The label is then paired with the radio, and image and text are
                    // placed again inside the moved label so they follow it.
                    viewBounds.Align(ref imageBounds, ref textBounds, this.ContentAlignment, this.TextAttachAlignment, this.ImageTextSpace);
                    Rectangle labelBounds = Rectangle.Union(imageBounds, textBounds);
                    viewBounds.Align(ref labelBounds, ref radioBounds, this.ContentAlignment, this.RadioAttachAlignment, this.RadioImageTextSpace);
                    labelBounds.Align(ref imageBounds, ref textBounds, this.ContentAlignment, this.TextAttachAlignment, this.ImageTextSpace);
                }
            }

            // The result is the union of whichever parts exist; with nothing but the radio it is
            // the glyph rectangle alone.
            resultBounds = Rectangle.Empty;
            if (image != null)
            {
                if (string.IsNullOrEmpty(Text))
                {
                    resultBounds = Rectangle.Union(radioBounds, imageBounds);
                }
                else
                {
                    resultBounds = Rectangle.Union(radioBounds, Rectangle.Union(textBounds, imageBounds));
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    resultBounds = Rectangle.Union(radioBounds, textBounds);
                }
                else
                {
                    resultBounds = radioBounds;
                }
            }


            // Padding is added around the laid-out parts to give the final size.
            Rectangle compound2 = resultBounds.InflateRectangle(Padding);
            return compound2.Size;
        }

        protected override void OnClick(EventArgs e)
        {
            // Changes Checked before base.OnClick, so CheckedChanged is raised and the state is
            // already new when the base click handling runs.
            this.ModifyCheckState();
            base.OnClick(e);
        }

        /// <summary>
        /// Only ever sets Checked to true; clicking a button that is already checked changes
        /// nothing and raises no event. Virtual, but the key path in OnKeyUp sets Checked directly
        /// and does not call it.
        /// </summary>
        protected virtual void ModifyCheckState()
        {
            if (this.AutoCheck)
            {
                this.Checked = true;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // After the base handling, releasing Space or Enter checks the button when AutoCheck
            // is on.
            if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Enter)
            {
                if (this.AutoCheck)
                {
                    this.Checked = true;
                }
            }
        }

        /// <summary>
        /// Builds a fresh Button that copies size, state, colours, background, image, text and
        /// layout settings, so it measures and paints as this control should look with
        /// Appearance.Button. The checked state becomes the Checked flag in ButtonState, and the
        /// Button is focused when this control has focus. A new one is made on every measure and
        /// paint.
        /// </summary>
        private Button CreateButton()
        {
            Button button = new Button();
            button.Size = Size;
            button.ButtonState = this.ButtonState;

            if (this.Checked)
            {
                button.ButtonState |= ButtonState.Checked;
            }

            button.BackColor = BackColor;
            button.BackgroundImage = BackgroundImage;
            button.BackgroundImageLayout = BackgroundImageLayout;
            if (this.Focused)
            {
                button.Focus();
            }

            button.Font = Font;
            button.ForeColor = ForeColor;
            button.BackColor = BackColor;
            button.Enabled = Enabled;
            button.FlatStyle = FlatStyle;
            button.Padding = Padding;
            button.Image = Image;
            button.ImageAlignment = ImageAlignment;
            button.ImageIndex = ImageIndex;
            button.ImageList = ImageList;
            button.ImageTextSpace = ImageTextSpace;
            button.Text = Text;
            button.TextAlignment = TextAlignment;
            button.ContentAlignment = ContentAlignment;
            button.TextAttachAlignment = TextAttachAlignment;
            button.UseMnemonic = UseMnemonic;
            button.UseVisualStyleBackColor = UseVisualStyleBackColor;
            button.Classic = Classic;
            button.UITheme = UITheme;
            button.AutoEllipsis = this.AutoEllipsis;
            button.TextEffect = this.TextEffect;
            return button;
        }

        /// <summary>
        /// With the Button look, painting is handed to a temporary Button and nothing else is drawn
        /// here.
        /// </summary>
        protected override void OnPaintControl(PaintEventArgs e)
        {
            if (this.Appearance == Appearance.Button)
            {
                ((IVisual)this.CreateButton()).Paint(e.Context, e.ClipRectangle);
                return;
            }

            // Background colour and image cover the whole client area before Padding is removed.
            // If nothing is left after Padding, only the background is drawn.
            Rectangle view = this.ClientRectangle;
            var render = this.CreateRender();
            ComponentRender.FillRectangle(e.Context.GdiplusGraphics, GetRenderedBackColor(), view);
            ImageRender.Draw(e.Context.GdiplusGraphics, this.BackgroundImage, view, this.BackgroundImageLayout);
            view = view.DeflateRectangle(this.Padding);
            if (!ComponentRender.IsValidBounds(view))
            {
                return;
            }

            // Image resolution matches GetPreferredSize; a disabled control draws a grayed copy of
            // the image.
            Image image = this.Image;
            if (this.ImageList != null && this.ImageIndex >= 0 && this.ImageIndex < this.ImageList.Images.Count)
            {
                image = this.ImageList.Images[this.ImageIndex];
            }

            if (!this.Enabled && image != null)
            {
                image = ImageRender.GrayImage(image);
            }

            var textFormat = this.CreateTextFormat();
            if (!this.Classic)
            {
                // The radio is placed by RadioAlignment in the padded area and drawn first. Its
                // size is then taken out of one side by the same rule as in GetPreferredSize, and
                // image and text are each aligned on their own in what remains, so they may
                // overlap.
                Rectangle radioBounds = new Rectangle(Point.Empty, render.GetPreferredSize(view.Size));
                radioBounds = view.Align(radioBounds, this.RadioAlignment);
                render.Draw(e.Context.GdiplusGraphics, radioBounds);
                Padding radioPadding = Padding.Empty;
                switch (this.RadioAlignment.TranslateToHorizontalAlignment())
                {
                    case HorizontalAlignment.Left:
                        radioPadding.Left = render.GetPreferredSize(view.Size).Width;
                        break;
                    case HorizontalAlignment.Center:
                        switch (this.RadioAlignment.TranslateToVerticalAlignment())
                        {
                            case VerticalAlignment.Middle:
                                break;
                            case VerticalAlignment.Top:
                                radioPadding.Top = render.GetPreferredSize(view.Size).Height;
                                break;
                            case VerticalAlignment.Bottom:
                                radioPadding.Bottom = render.GetPreferredSize(view.Size).Height;
                                break;
                        }

                        break;
                    case HorizontalAlignment.Right:
                        radioPadding.Right = render.GetPreferredSize(view.Size).Width;
                        break;
                    default:
                        radioPadding.Left = render.GetPreferredSize(view.Size).Width;
                        break;
                }

                view = view.DeflateRectangle(radioPadding);
                // If the radio uses up the area, the glyph stays drawn but image, text and focus
                // rectangle are skipped.
                if (!ComponentRender.IsValidBounds(view))
                {
                    return;
                }

                ImageRender.Draw(e.Context.GdiplusGraphics, image, view, this.ImageAlignment, ImageSizeMode.Normal);
                TextRender.Draw(e.Context.GdiplusGraphics, this.Text, this.Font, view, this.TextAlignment, textFormat, GetRenderedForeColor());
                // The focus rectangle wraps the aligned text, joined with the aligned image when
                // there is one; the text size for it is measured with no width limit.
                if (ShowFocusRect && this.Focused)
                {
                    Rectangle textBounds = view.Align(new Rectangle(Point.Empty, TextRender.Measure(this.Text, this.Font, textFormat)), this.TextAlignment);
                    Rectangle imageBounds = image != null ? view.Align(new Rectangle(Point.Empty, image.Size), this.ImageAlignment) : Rectangle.Empty;
                    Rectangle focus = image != null ? Rectangle.Union(textBounds, imageBounds) : textBounds;
                    new FocusRectangleRender().Draw(e.Context.GdiplusGraphics, focus);
                }
            }
            else
            {
                // In this branch textBounds holds the image rectangle and imageBounds holds the
                // text rectangle. The text rectangle starts as the whole area so its width can be
                // cut down before measuring.
                Rectangle radioBounds = new Rectangle(Point.Empty, render.GetPreferredSize(view.Size));
                Rectangle textBounds = new Rectangle(Point.Empty, image == null ? Size.Empty : image.Size);
                Rectangle imageBounds = new Rectangle(Point.Empty, view.Size);

                Rectangle contentBounds = Rectangle.Empty;
                if (image == null)
                {
                    if (this.Text != null && this.Text != string.Empty)
                    {
                        // For example, an area 100 wide with a 13-wide radio attached Left leaves
                        // 87 for the text to wrap in.
                        if ((this.RadioAttachAlignment & AttachAlignment.Left) != 0 || (this.RadioAttachAlignment & AttachAlignment.Right) != 0)
                        {
                            imageBounds.Width -= radioBounds.Width;
                            if (imageBounds.Width < 0)
                            {
                                imageBounds.Width = 0;
                            }
                        }

                        // Unlike GetPreferredSize, the text is measured within the reduced size,
                        // so long text wraps to fit.
                        imageBounds.Size = TextRender.Measure(this.Text, this.Font, imageBounds.Size, textFormat);
                        view.Align(ref imageBounds, ref radioBounds, this.ContentAlignment, this.RadioAttachAlignment, this.RadioImageTextSpace);
                        contentBounds = imageBounds;
                    }
                    else
                    {
                        radioBounds = view.Align(radioBounds, this.ContentAlignment);
                    }
                }
                else
                {
                    if (this.Text == null || this.Text == string.Empty)
                    {
                        view.Align(ref textBounds, ref radioBounds, this.ContentAlignment, this.RadioAttachAlignment, 0);
                        contentBounds = textBounds;
                    }
                    else
                    {
                        if ((this.RadioAttachAlignment & AttachAlignment.Left) != 0 || (this.RadioAttachAlignment & AttachAlignment.Right) != 0)
                        {
                            imageBounds.Width -= radioBounds.Width;
                            if (imageBounds.Width < 0)
                            {
                                imageBounds.Width = 0;
                            }
                        }

                        // An image attached beside the text takes its width too: with a 16-wide
                        // image, 87 becomes 71.
                        if ((this.TextAttachAlignment & AttachAlignment.Left) != 0 || (this.TextAttachAlignment & AttachAlignment.Right) != 0)
                        {
                            imageBounds.Width -= textBounds.Width;
                            if (imageBounds.Width < 0)
                            {
                                imageBounds.Width = 0;
                            }
                        }

                        imageBounds.Size = TextRender.Measure(this.Text, this.Font, imageBounds.Size, textFormat);
                        // Pairs image and text, joins them into contentBounds, pairs that with the
                        // radio, and then places image and text again inside the moved
                        // contentBounds.
                        view.Align(ref textBounds, ref imageBounds, this.ContentAlignment, this.TextAttachAlignment, this.ImageTextSpace);
                        contentBounds = Rectangle.Union(textBounds, imageBounds);
                        view.Align(ref contentBounds, ref radioBounds, this.ContentAlignment, this.RadioAttachAlignment, this.RadioImageTextSpace);
                        contentBounds.Align(ref textBounds, ref imageBounds, this.ContentAlignment, this.TextAttachAlignment, this.ImageTextSpace);
                    }
                }

                // Clips drawing to the padded area and restores the previous clip at the end, so
                // nothing spills into Padding and later painting on the same Graphics is not
                // clipped.
                Region oldClip = e.Context.GdiplusGraphics.Clip;
                e.Context.GdiplusGraphics.IntersectClip(view);
                if (image != null)
                {
                    // The image is drawn at its natural size at the laid-out corner.
                    e.Context.GdiplusGraphics.DrawImage(image, textBounds.Location);
                }

                if (this.Text != null && this.Text != string.Empty)
                {
                    // Drawn TopLeft inside its own measured rectangle, because that rectangle is
                    // already in its final place.
                    TextRender.Draw(e.Context.GdiplusGraphics, this.Text, this.Font, imageBounds, ContentAlignment.TopLeft, textFormat, GetRenderedForeColor());
                }

                // contentBounds is empty when there is neither text nor image, so no focus
                // rectangle is drawn then.
                if (ShowFocusRect && Focused && !contentBounds.IsEmpty)
                {
                    new FocusRectangleRender().Draw(e.Context.GdiplusGraphics, contentBounds);
                }

                // The glyph is drawn last, above the content and the focus rectangle.
                render.Draw(e.Context.GdiplusGraphics, radioBounds);
                e.Context.GdiplusGraphics.Clip = oldClip;
            }
        }

        /// <summary>
        /// Virtual source of the text format used for painting: mnemonics follow UseMnemonic, text
        /// may span several lines and wraps at words, and AutoEllipsis and TextEffect are copied
        /// in.
        /// </summary>
        protected virtual TextFormat CreateTextFormat()
        {
            TextFormat format = TextFormat.Default;
            format.HotkeyPrefix = (this.UseMnemonic ? HotkeyPrefix.Show : HotkeyPrefix.None);
            format.Multiline = true;
            format.WordWrap = true;
            format.AutoEllipsis = this.AutoEllipsis;
            format.Effect = this.TextEffect;

            return format;
        }
    }
}
