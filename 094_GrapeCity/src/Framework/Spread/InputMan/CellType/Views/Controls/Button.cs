/*
 * Push-button control painted through theme renders. Each paint builds a ButtonRender from the
 * current UI theme and the button state, draws the frame over the whole control, then shrinks to
 * the content area and draws back color, background image, image and text. Property setters store
 * a value, repaint, and report a preferred size change when measurement is affected. Classic
 * chooses between one combined image-and-text layout and separately aligned image and text, so
 * setters for the mode not in use skip the repaint. GetPreferredSize measures content the same way
 * and grows it by the frame and padding.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls {
	internal class Button : ButtonBase {
        /// <summary>
        /// Gives accessibility clients the push-button role and a Press default action through the
        /// nested class below.
        /// </summary>
        protected override AccessibleObject CreateAccessibleInstance() {
            return new ButtonAccessibleObject( this );
        }

		bool _autoEllipsis;
		/// <summary>
		/// Explicit image; the Image and ImageList setters keep this and the image list mutually
		/// exclusive by clearing one when the other gets a non-null value.
		/// </summary>
		Image _image;
		/// <summary>
		/// -1 means no list entry; the value is clamped into the list's range while a list is
		/// attached.
		/// </summary>
		int _imageIndex;
		[NonSerialized]
		ImageList _imageList;
		bool _isDefaultButton;
        bool _useContentOffset;
        TextEffect _textEffect;
        /// <summary>
        /// Classic starts true, so the combined ContentAlignment, TextAttachAlignment and
        /// ImageTextSpace settings apply until it is turned off.
        /// </summary>
        bool _classic = true;
        ContentAlignment _imageAlignment = ContentAlignment.MiddleCenter;
        ContentAlignment _textAlignment = ContentAlignment.MiddleCenter;
        ContentAlignment _contentAlignment = ContentAlignment.MiddleCenter;
        AttachAlignment _textAttachAlignment = AttachAlignment.Bottom;
        /// <summary>
        /// Gap between image and text in the classic combined layout, passed to both
        /// ImageTextRender.Draw and ImageTextRender.Measure.
        /// </summary>
        int _imageTextSpace = 2;
        bool _useMnemonic = true;
        bool _useVisualStyleBackColor = true;

		public bool AutoEllipsis {
			get {
				return this._autoEllipsis;
			}
			// Affects only drawing; GetPreferredSize builds its own text format without ellipsis,
			// so no size change is reported here.
			set {
				if (this._autoEllipsis != value) {
					this._autoEllipsis = value;
					this.Refresh();
				}
			}
		}

		public Image Image {
			get {
                // Falls back to the list entry only when no explicit image is set and an index is
                // chosen; an explicit image always wins.
                if (this._image == null && this._imageList != null && this.ImageIndex != -1)
                {
					return this._imageList.Images[this.ImageIndex];
				}
				return this._image;
			}
			set {
				if (this._image != value) {
					this._image = value;
					// A non-null image detaches the list and resets the index; setting null keeps
					// the current list settings, so the getter can fall back to them.
					if (this._image != null) {
						this.ImageList = null;
						this.ImageIndex = -1;
					}
					this.OnPreferredSizeChanged(EventArgs.Empty);
					this.Refresh();
				}
			}
		}

		public int ImageIndex {
			get {
				return this._imageIndex;
			}
			set {
				// Any negative value becomes -1 without a repaint or size notification.
				if (value <= -1) {
					this._imageIndex = -1;
				}
				else if (this._imageIndex != value) {
					// With a list attached the index is clamped: for a list of 3 images, setting 7
					// stores 2; an empty list forces -1 and returns early without notifying.
					if (this._imageList != null) {
						if (this._imageList.Images.Count == 0) {
                            this._imageIndex = -1;
							return;
                        }
                        if (value >= this._imageList.Images.Count) {
                            this._imageIndex = this._imageList.Images.Count - 1;
						}
						else {
							this._imageIndex = value;
						}
						this.OnPreferredSizeChanged(EventArgs.Empty);
						this.Refresh();
					}
					else 
                    {
					    // Without a list the value is stored unclamped and nothing is refreshed;
					    // the ImageList setter clamps it once a list is attached.
					    this._imageIndex = value;
                    }
				}
			}
		}

		public ImageList ImageList {
			get {
				return this._imageList;
			}
			set {
				if (this._imageList != value) {
					this._imageList = value;
                    if (this._imageList == null) {
                        // Detaching the list sets the index to 0; with the list null the Image
                        // getter does not consult the index.
                        this._imageIndex = 0;
                    }
                    else if (this._imageIndex >= this._imageList.Images.Count) {
                        // Clamps the index to the new list, e.g. index 5 with a 3-image list
                        // becomes 2; an empty list yields -1.
                        this._imageIndex = this._imageList.Images.Count - 1;
                    }
					if (this._imageList != null) {
						// A non-null list replaces any explicit image, so the two sources are not
						// held at once.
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
                if (this._classic != value)
                {
                    this._classic = value;
                    // Switching mode changes how GetPreferredSize measures content, so the
                    // preferred size is reported changed.
                    this.OnPreferredSizeChanged(EventArgs.Empty);
                    this.Refresh();
                }
            }
        }

		public virtual ContentAlignment ImageAlignment {
			get {
                return this._imageAlignment;
			}
			set {
                if (this._imageAlignment != value)
                {
                    this._imageAlignment = value;
                    // ImageAlignment is read only by the non-classic paint path, so a classic
                    // button needs no repaint.
                    if (!this.Classic)
					{
                        this.Refresh();
					}
				}
			}
		}

		public virtual ContentAlignment TextAlignment {
			get {
                return this._textAlignment;
			}
			set {
                if (this._textAlignment != value)
                {
                    this._textAlignment = value;
                    // Same rule as ImageAlignment: text alignment is used only when Classic is
                    // false.
                    if (!this.Classic)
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
                    // ContentAlignment positions the combined image and text only in classic mode.
                    if (this.Classic)
                    {
                        this.Refresh();
                    }
                }
            }
        }

		public virtual AttachAlignment TextAttachAlignment {
			get {
                return this._textAttachAlignment;
			}
			set {
				if (this._textAttachAlignment != value) {
                    this._textAttachAlignment = value;
                    // Attachment changes the classic measurement as well as drawing, so the size
                    // notification is also tied to Classic.
                    if (this.Classic)
					{
                        this.OnPreferredSizeChanged(EventArgs.Empty);
                        this.Refresh();
					}
				}
			}
		}

		public virtual int ImageTextSpace {
			get {
                return this._imageTextSpace;
			}
			set {
                if (this._imageTextSpace != value)
                {
                    this._imageTextSpace = value;
                    // The spacing enters only classic layout and measurement.
                    if (this.Classic)
					{
                        this.OnPreferredSizeChanged(EventArgs.Empty);
                        this.Refresh();
					}
				}
			}
		}

		public virtual bool UseMnemonic {
			get {
				return this._useMnemonic;
			}
			set {
				if (this._useMnemonic != value) {
					this._useMnemonic = value;
					// Mnemonic handling changes the hotkey prefix used when measuring text, so the
					// preferred size is reported again.
					this.OnPreferredSizeChanged(EventArgs.Empty);
					this.Refresh();
				}
			}
		}

		[DefaultValue( false )]
		public bool IsDefaultButton {
			get {
				return this._isDefaultButton;
			}
			set {
				if (this._isDefaultButton != value) {
					// CreateRender draws a default button as focused, so toggling this needs a
					// repaint.
					this._isDefaultButton = value;
					this.Refresh();
				}
			}
		}

		public bool UseVisualStyleBackColor {
			get {
				return this._useVisualStyleBackColor;
			}
			set {
				if (this._useVisualStyleBackColor != value) {
					// When false and the theme is the system theme, the foreground pass fills
					// BackColor over the content area.
					this._useVisualStyleBackColor = value;
					this.Refresh();
				}
			}
		}

        public bool UseContentOffset
        {
            get
            {
                return this._useContentOffset;
            }
            set
            {
                if (this._useContentOffset != value)
                {
                    // When true, content is shifted one pixel right and down while the button is
                    // pressed.
                    this._useContentOffset = value;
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
                if (this._textEffect != value)
                {
                    // The effect is carried into the text format for both drawing and measuring;
                    // only a repaint is requested here.
                    this._textEffect = value;
                    this.Refresh();
                }
            }
        }

		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
            // Enter with no Alt or Control raises Click on key down; Shift is not checked, so
            // Shift+Enter clicks too.
            if (e.KeyCode == Keys.Enter && !e.Alt && !e.Control)
			{
				this.OnClick(EventArgs.Empty);
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e) {
            // Carriage return is kept from the base handler, since Enter has already been turned
            // into a click in OnKeyDown.
            if (e.KeyChar == '\r')
            {
                return;
            }
			base.OnKeyPress(e);
        }

        protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
            // A fresh theme and render are built on every paint from the current Focused,
            // IsDefaultButton, ShowFocusRect and Padding values.
            ButtonRender render = this.CreateRender(this.UITheme.CreateTheme(this));
            render.State = this.ConvertToComponentState(this.ButtonState);
            Rectangle bounds = new Rectangle(0, 0, this.Width, this.Height);
            // The frame is drawn over the whole control first; the render then derives the content
            // rectangle from the same bounds.
            render.Draw(e.Context.GdiplusGraphics, bounds);
            bounds = render.BoundsComponentToContent(bounds);
            this.DrawButtonForeground(render, e.Context.GdiplusGraphics, bounds);
        }

        void DrawButtonForeground(ButtonRender render, Graphics graphics, Rectangle bounds)
        {
            // BackColor is filled only for the system theme with visual style back color turned
            // off; other themes keep the render's background.
            if (!this.UseVisualStyleBackColor && render.Theme is SystemTheme)
            {
                ComponentRender.FillRectangle(graphics, this.BackColor, bounds);
            }
            ImageRender.Draw(graphics, this.BackgroundImage, bounds, this.BackgroundImageLayout);
            // Padding is removed after the background image is drawn, so that image covers the
            // full content area while image and text stay inside the padding.
            bounds = Alignmentor.DeflateRectangle(bounds, this.Padding);
            if ((render.State & ComponentState.Pressed) == ComponentState.Pressed && this.UseContentOffset)
            {
                bounds.Offset(1, 1);
            }
            // Background drawing is already done; a rectangle the render rejects after padding and
            // offset only skips image and text.
            if (!ComponentRender.IsValidBounds(bounds))
            {
                return;
            }
            Image image = this.Image;
            // A valid image list entry overrides the Image property, which may already return that
            // same entry.
            if (this.ImageList != null && this.ImageIndex >= 0 && this.ImageIndex < this.ImageList.Images.Count)
            {
                image = this.ImageList.Images[this.ImageIndex];
            }
            // Disabled buttons draw a grayed copy of the image.
            if (!this.Enabled && image != null)
            {
                image = ImageRender.GrayImage(image);
            }
            TextFormat textFormat = this.CreateTextFormat();
            // Classic lays image and text out together with attachment and spacing; otherwise each
            // is aligned on its own within the same bounds and they may overlap.
            if (this.Classic)
            {
                ImageTextRender.Draw(graphics, bounds, image, this.Text, this.Font, textFormat, this.GetRenderedForeColor(), this.ContentAlignment, this.TextAttachAlignment, this.ImageTextSpace);
            }
            else
            {
                ImageRender.Draw(graphics, image, bounds, this.ImageAlignment, ImageSizeMode.Normal);
                TextRender.Draw(graphics, this.Text, this.Font, bounds, this.TextAlignment, textFormat, this.GetRenderedForeColor());
            }
        }

        internal virtual ButtonRender CreateRender(Theme theme)
        {
            ButtonRender buttonRender = new ButtonRender();
            // A default button is drawn with the focused look even without keyboard focus.
            buttonRender.Focused = this.Focused || this.IsDefaultButton;
            buttonRender.ShowFocusRectangle = this.ShowFocusRect;
            buttonRender.Padding = this.Padding;
            buttonRender.Theme = theme;
            return buttonRender;
        }

        protected virtual TextFormat CreateTextFormat()
        {
            // Text is multi-line and word-wrapped; the mnemonic prefix is shown only when
            // UseMnemonic is true.
            TextFormat textFormat = TextFormat.Default;
            textFormat.HotkeyPrefix = this.UseMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
            textFormat.Multiline = true;
            textFormat.WordWrap = true;
            textFormat.AutoEllipsis = this.AutoEllipsis;
            textFormat.Effect = this.TextEffect;
            return textFormat;
        }

		protected override void OnTextChanged(EventArgs e) {
			this.OnLayout(EventArgs.Empty);
			base.OnTextChanged(e);
		}

		protected override Size GetPreferredSize(Size proposedSize) {
			// proposedSize is not consulted; the result depends only on content, state, theme and
			// padding.
			Size preferredSize = Size.Empty;
            Image image = this.Image;
            if (this.ImageList != null && this.ImageIndex >= 0 && this.ImageIndex < this.ImageList.Images.Count)
            {
                image = this.ImageList.Images[this.ImageIndex];
            }
            // Same settings as CreateTextFormat but without AutoEllipsis, so the full unclipped
            // text is measured.
            TextFormat textFormat = TextFormat.Default;
            textFormat.HotkeyPrefix = this.UseMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
            textFormat.Multiline = true;
            textFormat.WordWrap = true;
            textFormat.Effect = this.TextEffect;
            if (this.Classic)
            {
                preferredSize = ImageTextRender.Measure(preferredSize, image, this.Text, this.Font, textFormat, this.TextAttachAlignment, this.ImageTextSpace);
            }
            else
            {
                // Non-classic image and text overlap, so each dimension is the larger of the two,
                // e.g. a 16x16 image and 60x13 text give 60x16.
                Size sizeImage = image != null ? image.Size : Size.Empty;
                Size sizeText = TextRender.Measure(this.Text, this.Font, textFormat);
                preferredSize.Width = sizeText.Width > sizeImage.Width ? sizeText.Width : sizeImage.Width;
                preferredSize.Height = sizeText.Height > sizeImage.Height ? sizeText.Height : sizeImage.Height;
            }
            ButtonRender render = new ButtonRender();
            // Later checks overwrite earlier ones: Pushed with Hover gives Pressed, Hover alone
            // gives Hot, and Checked beats Inactive; Pushed without Hover keeps the earlier
            // result.
            if ((this.ButtonState & ButtonState.Inactive) == ButtonState.Inactive)
            {
                render.State = ComponentState.Disabled;
            }
            if ((this.ButtonState & ButtonState.Checked) == ButtonState.Checked)
            {
                render.State = ComponentState.Pressed;
            }
            if ((this.ButtonState & ButtonState.Hover) == ButtonState.Hover)
            {
                render.State = ComponentState.Hot;
            }
            if ((this.ButtonState & ButtonState.Pushed) == ButtonState.Pushed && (this.ButtonState & ButtonState.Hover) == ButtonState.Hover)
            {
                render.State = ComponentState.Pressed;
            }
            render.Focused = this.Focused;
            render.ShowFocusRectangle = this.ShowFocusRect;
            render.Padding = this.Padding;
            render.Theme = this.UITheme.CreateTheme(this);
            Rectangle bounds = new Rectangle(Point.Empty, preferredSize);
            // Content size is grown by the render's frame and then by padding, the reverse of the
            // paint path, which removes the frame and then the padding.
            bounds = render.BoundsContentToComponent(bounds);
            bounds = Alignmentor.InflateRectangle(bounds, this.Padding);
            return bounds.Size;
		}

        protected override ComponentState ConvertToComponentState(ButtonState buttonState)
        {
            // No flags set leaves Normal.
            ComponentState componentState = ComponentState.Normal;
            Theme theme = this.UITheme.CreateTheme(this);
            // Flat and professional themes combine flags, e.g. Hover plus Pushed gives
            // Hot|Pressed; other themes take the last match in the order Inactive, Checked, Hover,
            // Pushed, so the same input gives Pressed and Inactive plus Hover gives Hot.
            if (theme is ActiveFlatTheme || theme is ProfessionalTheme)
            {
                if ((buttonState & ButtonState.Inactive) == ButtonState.Inactive)
                {
                    componentState |= ComponentState.Disabled;
                }
                if ((buttonState & ButtonState.Checked) == ButtonState.Checked)
                {
                    componentState |= ComponentState.Pressed;
                }
                if ((buttonState & ButtonState.Hover) == ButtonState.Hover)
                {
                    componentState |= ComponentState.Hot;
                }
                if ((buttonState & ButtonState.Pushed) == ButtonState.Pushed)
                {
                    componentState |= ComponentState.Pressed;
                }
            }
            else
            {
                if ((buttonState & ButtonState.Inactive) == ButtonState.Inactive)
                {
                    componentState = ComponentState.Disabled;
                }
                if ((buttonState & ButtonState.Checked) == ButtonState.Checked)
                {
                    componentState = ComponentState.Pressed;
                }
                if ((buttonState & ButtonState.Hover) == ButtonState.Hover)
                {
                    componentState = ComponentState.Hot;
                }
                if ((buttonState & ButtonState.Pushed) == ButtonState.Pushed)
                {
                    componentState = ComponentState.Pressed;
                }
            }
            return componentState;
        }

		/// <summary>
		/// Accessible wrapper reporting the push-button role with the default action name Press.
		/// </summary>
		internal class ButtonAccessibleObject : ButtonBaseAccessibleObject {
            public ButtonAccessibleObject( Button owner )
                : base( owner ) {
            }

			public override AccessibleRole Role {
				get {
					return AccessibleRole.PushButton;
				}
			}

			public override string DefaultAction {
				get {
					return "Press";
				}
			}
		}
	}
}
