/*
 * Implements an owner-drawn check box and a small arrow button, both of which paint themselves
 * through theme renderers. The check box stores its check state, its image source (an explicit
 * image, or an image list plus an index) and its layout options in fields. Nearly every setter
 * ends in Refresh, and setters that change measured content also call OnPreferredSizeChanged.
 * Measuring and painting each take one of three paths: when Appearance is Button, a CheckBoxCopy
 * built from the current properties does the work; otherwise the Classic flag chooses between a
 * layout where check, image and text attach to each other and one where each is aligned on its
 * own. Clicks and Space key-ups advance the check state, which updates the ButtonState flags and
 * raises the change events, while the arrow button draws a triangle through ArrowRenderer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Views.Controls;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Views.Layout;
using Rectangle = System.Drawing.Rectangle;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using ContentAlignment = System.Drawing.ContentAlignment;
using ButtonState = GrapeCity.Framework.Views.Controls.ButtonState;
using ControlStyles = GrapeCity.Framework.Views.Controls.ControlStyles;
using HorizontalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment;
using VerticalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment;
using HotkeyPrefix = System.Drawing.Text.HotkeyPrefix;
using ButtonBase = GrapeCity.Framework.Views.Controls.ButtonBase;
using AttachAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment;
using TextRenderOptions = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat;
using TextPainter = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextRender;

/// <summary>
/// Check box drawn entirely in OnPaintControl; the check state is mirrored into ButtonState bits by
/// OnCheckStateChanged, so the state handed to renderers agrees with CheckState.
/// </summary>
internal class CheckBox : ButtonBase
{
	#region Fields

	/// <summary>
	/// When false, neither clicks nor the Space key change CheckState; only code that sets the
	/// property can.
	/// </summary>
	private bool autoCheck = true;
	private bool autoEllipsis;
	/// <summary>
	/// True selects the attached layout driven by ContentAlignment, TextAttachAlignment and the two
	/// spacing values; false selects the independent layout driven by ImageAlignment, TextAlignment
	/// and CheckAlignment.
	/// </summary>
	private bool classic = true;
	private ContentAlignment imageAlignment = ContentAlignment.MiddleCenter;
	private ContentAlignment textAlignment = ContentAlignment.MiddleCenter;
	private ContentAlignment checkAlignment = ContentAlignment.MiddleLeft;
	/// <summary>
	/// Alignment of the whole check, image and text block in the classic layout, exposed as
	/// ContentAlignment.
	/// </summary>
	private ContentAlignment parentalignment = ContentAlignment.MiddleLeft;
	/// <summary>
	/// Side on which text attaches to the image, and side on which the check attaches to the
	/// image/text block; both are tested bitwise against Left and Right to decide whether
	/// horizontal room is taken.
	/// </summary>
	private AttachAlignment parenttextAttachAlignment = AttachAlignment.Bottom;
	private AttachAlignment parentcheckAttachAlignment = AttachAlignment.Left;

	/// <summary>
	/// Gaps passed to AlignmentHelper.Align between image and text, and between the check and the
	/// rest; used only by the classic layout.
	/// </summary>
	int parentimageTextSpace = 2;
	int parentcheckImageTextSpace = 2;
	private bool useMnemonic = true;

	private bool useVisualStyleBackColor = true;
	private bool threeState;

	/// <summary>
	/// Keys into the Events handler list, one private object per event so that the handlers of the
	/// two events stay apart.
	/// </summary>
	private static readonly object EVENT_CHECKEDCHANGED = new object();
	private static readonly object EVENT_CHECKSTATECHANGED = new object();
	private TextEffect textEffect;

	#endregion
	#region Public Methods
	public CheckBox()
	{

	}

	#endregion
	#region Public Properties
	public virtual bool AutoCheck
	{
		get
		{
			return autoCheck;
		}
		set
		{
			autoCheck = value;
		}
	}

	public bool AutoEllipsis
	{
		get { return autoEllipsis; }
		set
		{
			if (autoEllipsis != value)
			{
				autoEllipsis = value;
				this.Refresh();
			}
		}
	}
	public virtual bool ThreeState
	{
		get
		{
			return threeState;
		}
		set
		{
			if (threeState != value)
			{
				threeState = value;
				Refresh();
			}
		}
	}


	private Appearance appearance = Appearance.Normal;
	/// <summary>
	/// Button moves measurement and painting to a CheckBoxCopy built by CreateButton, while Normal
	/// uses this class's own layout; the two paths measure differently, hence the size
	/// notification.
	/// </summary>
	public virtual Appearance Appearance
	{
		get { return appearance; }
		set
		{
			if (appearance != value)
			{
				appearance = value;
				OnPreferredSizeChanged(EventArgs.Empty);
				Refresh();
			}
		}
	}

	public virtual bool Checked
	{
		get
		{
			// Indeterminate counts as checked, so Checked reads false only for Unchecked.
			return (this.CheckState != CheckState.Unchecked);
		}
		set
		{
			// Setting true while Indeterminate does nothing, because Checked already reads true;
			// setting false from Indeterminate moves to Unchecked.
			if (Checked != value)
			{
				this.CheckState = value ? CheckState.Checked : CheckState.Unchecked;
			}
		}
	}

	private CheckState checkState = CheckState.Unchecked;
	public virtual CheckState CheckState
	{
		get
		{
			return checkState;
		}
		set
		{
			if (checkState != value)
			{
				// Captured before the field changes so that CheckedChanged fires only when the
				// Boolean view flips: Checked to Indeterminate raises CheckStateChanged alone,
				// while Indeterminate to Unchecked raises both.
				bool prevChecked = this.Checked;

				this.checkState = value;
				this.Refresh();

				// CheckStateChanged always comes first, and its handler updates ButtonState before
				// any CheckedChanged handler runs.
				OnCheckStateChanged(EventArgs.Empty);
				if (Checked != prevChecked)
				{
					OnCheckedChanged(EventArgs.Empty);
				}
			}
		}
	}

	private Image image = null;
	public Image Image
	{
		get
		{
			// An explicit image wins; the list entry is used only when no explicit image is set
			// and the index is not -1.
			if (image == null && imageList != null && imageIndex != -1)
			{
				return imageList.Images[ImageIndex];
			}
			else
			{
				return image;
			}
		}
		set
		{
			if (image != value)
			{
				image = value;
				// Assigning an image drops the list and leaves the index at -1, so the getter
				// cannot fall back to a list entry afterwards; assigning null leaves the list and
				// the index as they were.
				if (image != null)
				{
					ImageList = null;
					ImageIndex = -1;
				}
				OnPreferredSizeChanged(EventArgs.Empty);
				Refresh();
			}
		}
	}
	private int imageIndex = 0;
	public int ImageIndex
	{
		get
		{
			return imageIndex;
		}
		set
		{
			// Any negative value is stored as -1 and returns at once, with no size notification or
			// repaint.
			if (value <= -1)
			{
				imageIndex = -1;
				return;
			}

			if (imageIndex != value)
			{
				// With a list present, the index is clamped to it: an empty list gives -1, and a
				// value past the end becomes the last index (7 with 3 images becomes 2). Without a
				// list, the value is stored as given and nothing repaints.
				if (imageList != null)
				{
					if (imageList.Images.Count == 0)
					{
						imageIndex = -1;
						return;
					}

					if (value >= imageList.Images.Count)
					{
						imageIndex = imageList.Images.Count - 1;
					}
					else
					{
						imageIndex = value;
					}
					OnPreferredSizeChanged(EventArgs.Empty);
					Refresh();
				}
				else
					imageIndex = value;
			}
		}
	}
	[NonSerialized]
	private ImageList imageList = null;
	public ImageList ImageList
	{
		get { return imageList; }
		set
		{
			if (imageList != value)
			{
				imageList = value;

				// Clearing the list resets the index to 0. A new list clamps the index to its last
				// entry, which gives -1 for an empty list, since 0 >= 0 makes it 0 - 1.
				if (imageList == null)
				{
					imageIndex = 0;
				}
				else
					if (imageIndex >= imageList.Images.Count)
						imageIndex = imageList.Images.Count - 1;

				// A list replaces any explicit image, so the Image getter reads from the list.
				if (imageList != null)
				image = null;

				OnPreferredSizeChanged(EventArgs.Empty);
				Refresh();
			}
		}
	}

	/// <summary>
	/// The two layouts measure differently, so switching also announces a size change; values
	/// stored while the other mode was active take effect here.
	/// </summary>
	public virtual bool Classic
	{
		get { return classic; }
		set
		{
			if (classic != value)
			{
				classic = value;
				OnPreferredSizeChanged(EventArgs.Empty);
				Refresh();
			}
		}
	}
	/// <summary>
	/// Used only by the non-classic layout, so no repaint happens while Classic is true;
	/// TextAlignment and CheckAlignment below follow the same rule.
	/// </summary>
	public virtual ContentAlignment ImageAlignment
	{
		get
		{
			return imageAlignment;
		}
		set
		{
			if (imageAlignment != value)
			{
				imageAlignment = value;
				if (!Classic)
					Refresh();
			}
		}
	}

	public virtual ContentAlignment TextAlignment
	{
		get
		{
			return textAlignment;
		}
		set
		{
			if (textAlignment != value)
			{
				textAlignment = value;
				if (!Classic)
					Refresh();
			}
		}
	}
	public virtual ContentAlignment CheckAlignment
	{
		get
		{
			return checkAlignment;
		}
		set
		{
			if (checkAlignment != value)
			{
				checkAlignment = value;
				if (!Classic)
					Refresh();
			}
		}
	}

	/// <summary>
	/// Used only by the classic layout, so it repaints only while Classic is true.
	/// </summary>
	public virtual ContentAlignment ContentAlignment
	{
		get
		{
			return parentalignment;
		}
		set
		{
			if (parentalignment != value)
			{
				parentalignment = value;
				if (Classic)
				{
					Refresh();
				}
			}
		}
	}

	/// <summary>
	/// Which side the text sits on changes the classic preferred size; while Classic is false, the
	/// value is only stored.
	/// </summary>
	public virtual AttachAlignment TextAttachAlignment
	{
		get
		{
			return parenttextAttachAlignment;
		}
		set
		{
			if (parenttextAttachAlignment != value)
			{
				parenttextAttachAlignment = value;
				if (Classic)
				{
					OnPreferredSizeChanged(EventArgs.Empty);
					Refresh();
				}
			}
		}
	}
	public virtual AttachAlignment CheckAttachAlignment
	{
		get
		{
			return parentcheckAttachAlignment;
		}
		set
		{
			if (parentcheckAttachAlignment != value)
			{
				parentcheckAttachAlignment = value;
				if (Classic)
				{
					OnPreferredSizeChanged(EventArgs.Empty);
					Refresh();
				}
			}
		}
	}

	/// <summary>
	/// Spacing counts toward the classic preferred size, so a size notification and a repaint
	/// follow, but only in classic mode.
	/// </summary>
	public virtual int ImageTextSpace
	{
		get
		{
			return parentimageTextSpace;
		}
		set
		{
			if (parentimageTextSpace != value)
			{
				parentimageTextSpace = value;
				if (Classic)
				{
					OnPreferredSizeChanged(EventArgs.Empty);
					Refresh();
				}
			}
		}
	}
	public virtual int CheckImageTextSpace
	{
		get
		{
			return parentcheckImageTextSpace;
		}
		set
		{
			if (parentcheckImageTextSpace != value)
			{
				parentcheckImageTextSpace = value;
				if (Classic)
				{
					OnPreferredSizeChanged(EventArgs.Empty);
					Refresh();
				}
			}
		}
	}
	/// <summary>
	/// Switches the text format between HotkeyPrefix.Show and None, which changes both how an
	/// ampersand is drawn and how the text measures.
	/// </summary>
	public virtual bool UseMnemonic
	{
		get
		{
			return useMnemonic;
		}
		set
		{
			if (useMnemonic != value)
			{
				useMnemonic = value;
				OnPreferredSizeChanged(EventArgs.Empty);
				Refresh();
			}
		}
	}

	/// <summary>
	/// Copied into the CheckBoxCopy by CreateButton, where it decides whether BackColor is painted
	/// over the themed face.
	/// </summary>
	public bool UseVisualStyleBackColor
	{
		get
		{
			return useVisualStyleBackColor;
		}
		set
		{
			if (useVisualStyleBackColor != value)
			{
				useVisualStyleBackColor = value;
				Refresh();
			}
		}
	}

	/// <summary>
	/// Goes into the text format as Effect for both measuring and drawing.
	/// </summary>
	public TextEffect TextEffect
	{
		get
		{
			return textEffect;
		}
		set
		{
			if (textEffect != value)
			{
				textEffect = value;
				Refresh();
			} 
		}
	}
	#endregion
	#region Events
	/// <summary>
	/// Handlers live in the shared Events list under EVENT_CHECKEDCHANGED rather than in a field.
	/// </summary>
	public event EventHandler CheckedChanged
	{
		add { Events.AddHandler(EVENT_CHECKEDCHANGED, value); }
		remove { Events.RemoveHandler(EVENT_CHECKEDCHANGED, value); }
	}

	protected virtual void OnCheckedChanged(EventArgs e)
	{
		EventHandler eh = (EventHandler)Events[EVENT_CHECKEDCHANGED];
		if (eh != null)
			eh(this, e);
	}

	public event EventHandler CheckStateChanged
	{
		add { Events.AddHandler(EVENT_CHECKSTATECHANGED, value); }
		remove { Events.RemoveHandler(EVENT_CHECKSTATECHANGED, value); }
	}

	protected virtual void OnCheckStateChanged(EventArgs e)
	{
		// Both check bits are cleared first so no stale combination survives. Checked then sets
		// Checked, Indeterminate sets Checked plus Intermediate, and Unchecked leaves both clear;
		// going from Indeterminate to Checked therefore ends with only the Checked bit.
		this.ButtonState &= ~(ButtonState.Checked | ButtonState.Intermediate);

		if (this.CheckState == CheckState.Checked)
		{
			this.ButtonState |= ButtonState.Checked;
		}
		else if (this.CheckState == CheckState.Unchecked)
		{
			this.ButtonState &= ~(ButtonState.Checked);
		}
		else if (this.CheckState == CheckState.Indeterminate)
		{
			this.ButtonState |= ButtonState.Checked | ButtonState.Intermediate;
		}

		// Handlers run after ButtonState is updated, so they see the new flags.
		EventHandler eh = (EventHandler)Events[EVENT_CHECKSTATECHANGED];
		if (eh != null)
			eh(this, e);
	}
	#endregion
	#region Overrides
	/// <summary>
	/// Builds a fresh CheckBoxCopy on every call, mirroring size, state, colours, image, text,
	/// alignment and mode settings, for GetPreferredSize and OnPaintControl when Appearance is
	/// Button. Nothing set on the copy reaches this control, and any new property that should
	/// affect the Button appearance must be copied here.
	/// </summary>
	private ButtonControl CreateButton()
	{ 
		CheckBoxCopy button = new CheckBoxCopy();

		button.Size = this.Size;
		button.ButtonState = this.ButtonState;
		button.CheckState = this.CheckState;
		button.BackColor = this.BackColor;
		button.BackgroundImage = this.BackgroundImage;
		button.BackgroundImageLayout = this.BackgroundImageLayout;

		// Calls Focus on the copy when this control is focused; CheckBoxCopy.CreateRender reads
		// Focused for its renderer.
		if (this.Focused)
		{
			button.Focus();
		}

		button.Font = this.Font;
		button.ForeColor = this.ForeColor;

		button.BackColor = this.BackColor;
		button.Enabled = this.Enabled;

		button.FlatStyle = this.FlatStyle;

		button.Padding = this.Padding;

		button.Image = this.Image;
		button.ImageAlignment = imageAlignment;
		button.ImageIndex = this.ImageIndex;
		button.ImageList = this.ImageList;

		button.ImageTextSpace = this.ImageTextSpace;

		button.Text = this.Text;
		button.TextAlignment = textAlignment;

		button.ContentAlignment = parentalignment;
	    button.TextAttachAlignment = parenttextAttachAlignment;

		button.UseMnemonic = useMnemonic;
		button.UseVisualStyleBackColor = useVisualStyleBackColor;
		button.Classic = this.classic;
		button.UITheme = UITheme;
		button.AutoEllipsis = AutoEllipsis;
		button.TextEffect = TextEffect;
		return button;
	}


	/// <summary>
	/// Builds the check-glyph renderer from the check state, the ButtonState converted to a
	/// component state, and the theme; it supplies both the glyph size for layout and the drawing.
	/// </summary>
	private CheckBoxState CreateButtonControlRenderer()
	{
		return new CheckBoxState()
		{
			CheckState = this.CheckState,
			State = ConvertToComponentState(this.ButtonState),
			Theme = UITheme.CreateTheme(this)
		};
	}


	protected override Size GetPreferredSize(Size proposedSize)
	{
		if (Appearance == Appearance.Button)
		{
			return ((IArrangedElement)CreateButton()).GetPreferredSize(proposedSize);
		}

		Image image = this.Image;

		// This overrides Image whenever a list is present and the index is within range, and an
		// explicit image is ignored in favour of the list.
		if (this.ImageList != null && this.ImageIndex >= 0 && this.ImageIndex < this.ImageList.Images.Count)
		{
			image = this.ImageList.Images[this.ImageIndex];
		}


		// Same settings as CreateTextFormat, so measured text matches drawn text.
		TextRenderOptions tf = TextRenderOptions.Default;
		tf.HotkeyPrefix = this.UseMnemonic ? HotkeyPrefix.Show : HotkeyPrefix.None;
		tf.Multiline = true;
		tf.WordWrap = true;
		tf.AutoEllipsis = AutoEllipsis;
		tf.Effect = TextEffect;

		// An effectively unbounded area, so placement while measuring is never squeezed; only
		// relative positions matter.
		Rectangle rectangle = new Rectangle(Point.Empty, new Size(int.MaxValue, int.MaxValue));
		// Size of the check glyph alone, with no space constraint.
		Size checkSize = CreateButtonControlRenderer().GetPreferredSize(Size.Empty);
		
		// Image and text share one box in this layout, so the content size is the larger of each
		// dimension: text 60x15 and image 16x16 give 60x16.
		if (!this.Classic)
		{
			Size size = TextPainter.Measure(Text, this.Font, tf);
			Size size1 = image != null ? image.Size : Size.Empty;

			Size actualSize = new Size(
				size.Width > size1.Width ? size.Width : size1.Width,
				size.Height > size1.Height ? size.Height : size1.Height);

			Rectangle rect = new Rectangle(Point.Empty, actualSize); 

			Padding padding = Padding.Empty;

			// Reserves a strip for the check on its side: its width for left or right, its height
			// for top- or bottom-centre, and nothing for middle-centre, where the check overlaps
			// the content. Any other value falls back to left. A 60x16 content area with a 13x13
			// check on the left grows to 73x16 before Padding is added.
			switch (AlignmentHelper.TranslateToHorizontalAlignment(CheckAlignment))
			{ 
				case HorizontalAlignment.Left:
					padding.Left = checkSize.Width;
					break;
				case HorizontalAlignment.Center:
                    switch (AlignmentHelper.TranslateToVerticalAlignment(CheckAlignment))
                    { 
						case VerticalAlignment.Middle:
                            break;
						case VerticalAlignment.Top:
							padding.Top = checkSize.Height;
							break;
						case VerticalAlignment.Bottom:
							padding.Bottom = checkSize.Height;
							break;	
					}
					break;
				case HorizontalAlignment.Right:
					padding.Right = checkSize.Width;
					break;
				default:
					padding.Left = checkSize.Width;
					break;
			}
			Rectangle r = AlignmentHelper.InflateRectangle(AlignmentHelper.InflateRectangle(rect, padding), Padding);
			return r.Size;
		}
		else
		{		
			Rectangle checkRect = AlignmentHelper.Align(rectangle, new Rectangle(Point.Empty, checkSize), CheckAlignment);
			Rectangle childRectangle = new Rectangle(Point.Empty, rectangle.Size);
			Rectangle imageRectangle = new Rectangle(Point.Empty, image == null ? Size.Empty : image.Size);


			// With no image, text and check are placed as a pair using CheckAttachAlignment and
			// CheckImageTextSpace; with neither image nor text, the check is aligned alone.
			if (image == null)
			{
				if (Text != null && Text != string.Empty)
				{
					if ((CheckAttachAlignment & AttachAlignment.Left) != 0
						|| (CheckAttachAlignment & AttachAlignment.Right) != 0)
					{
						childRectangle.Width -= checkRect.Width;
						if (childRectangle.Width < 0)
							childRectangle.Width = 0;
					}

					// Measured with the overload that takes no size, unlike painting, which passes
					// the width available for the text.
					childRectangle.Size = TextPainter.Measure(Text, this.Font, tf);
					AlignmentHelper.Align(rectangle, ref childRectangle, ref checkRect, ContentAlignment, CheckAttachAlignment, CheckImageTextSpace);
				}
				else
				{
					checkRect = AlignmentHelper.Align(rectangle, checkRect, ContentAlignment);
				}
			}				
			else 
			if (Text == null || Text == string.Empty)
			{
				// An image without text takes the place of the text, and the check attaches to it
				// with no gap.
				AlignmentHelper.Align(rectangle, ref imageRectangle, ref checkRect, ContentAlignment, CheckAttachAlignment, 0);
			}
			else
			{
				if ((CheckAttachAlignment & AttachAlignment.Left) != 0
					|| (CheckAttachAlignment & AttachAlignment.Right) != 0)
				{
					childRectangle.Width -= checkRect.Width;
					if (childRectangle.Width < 0)
						childRectangle.Width = 0;
				}
				
				if ((TextAttachAlignment & AttachAlignment.Left) != 0
					|| (TextAttachAlignment & AttachAlignment.Right) != 0)
				{
					childRectangle.Width -= imageRectangle.Width;
					if (childRectangle.Width < 0)
						childRectangle.Width = 0;
				}

				childRectangle.Size = TextPainter.Measure(Text, this.Font, tf);
				// Three passes: place image and text against each other, attach the check to their
				// union, then place image and text again inside the moved union so they follow it.
				AlignmentHelper.Align(rectangle, ref imageRectangle, ref childRectangle, ContentAlignment, TextAttachAlignment, ImageTextSpace);

				Rectangle textImageRectangle = Rectangle.Union(imageRectangle, childRectangle);

				AlignmentHelper.Align(rectangle, ref textImageRectangle, ref checkRect, ContentAlignment, CheckAttachAlignment, CheckImageTextSpace);

				AlignmentHelper.Align(textImageRectangle, ref imageRectangle, ref childRectangle, ContentAlignment, TextAttachAlignment, ImageTextSpace);
			}

			// The reported size is the bounding box of whichever parts exist, grown by the
			// control's Padding.
			Rectangle focusRectangle = Rectangle.Empty;

			if (image != null)
			{
				if (!string.IsNullOrEmpty(Text))
					focusRectangle = Rectangle.Union(checkRect, Rectangle.Union(childRectangle, imageRectangle));
				else
					focusRectangle = Rectangle.Union(checkRect, imageRectangle);
			}
			else
			{
				if (!string.IsNullOrEmpty(Text))
					focusRectangle = Rectangle.Union(checkRect, childRectangle);
				else
					focusRectangle = checkRect;
			}
			
			Rectangle r = AlignmentHelper.InflateRectangle(focusRectangle, Padding);
			return r.Size;
		}
	}

	/// <summary>
	/// Repaints so that the focus rectangle, which is drawn only while Focused, is brought up to
	/// date.
	/// </summary>
	protected override void OnLostFocus(EventArgs e)
	{
		Refresh();
		base.OnLostFocus(e);
	}

	/// <summary>
	/// Base handling runs first, then the size notification and repaint, since the text drives
	/// measurement.
	/// </summary>
	protected override void OnTextChanged(EventArgs e)
	{
		base.OnTextChanged(e);

		OnPreferredSizeChanged(EventArgs.Empty);
		Refresh();
	}

	protected override void OnClick(EventArgs e)
	{
		// The state changes before base.OnClick, so Click handlers already see the new CheckState.
		this.ModifyCheckState();
		base.OnClick(e);
	}

	protected virtual void ModifyCheckState()
	{
		// The cycle goes Unchecked to Checked, Checked to Indeterminate when ThreeState is set and
		// to Unchecked otherwise, and Indeterminate always to Unchecked; each step goes through
		// the CheckState setter and raises its events.
		if (AutoCheck)
		{
			switch (CheckState)
			{
				case CheckState.Unchecked:
					CheckState = CheckState.Checked;
					break;
				case CheckState.Checked:
					CheckState = ThreeState ? CheckState.Indeterminate : CheckState.Unchecked;
					break;
				case CheckState.Indeterminate:
					CheckState = CheckState.Unchecked;
					break;
			}
		}
	}

	/// <summary>
	/// Space applies the same cycle as ModifyCheckState but inline, so overriding ModifyCheckState
	/// does not change the keyboard path.
	/// </summary>
	protected override void OnKeyUp(KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Space && AutoCheck)
		{
			switch (CheckState)
			{
				case CheckState.Unchecked:
					CheckState = CheckState.Checked;
					break;
				case CheckState.Checked:
					CheckState = ThreeState ? CheckState.Indeterminate : CheckState.Unchecked;
					break;
				case CheckState.Indeterminate:
					CheckState = CheckState.Unchecked;
					break;
			}
		}

		base.OnKeyUp(e);
	}



	protected override void OnPaintControl(ClipPaintEventArgs e)
	{
		// The Button appearance paints a freshly built copy and none of the drawing below.
		if (Appearance == Appearance.Button)
		{
			((IVisual)CreateButton()).Paint(e.Context, e.ClipRectangle);
		}
		else
		{
			Rectangle rect = ClientRectangle;
			CheckBoxState ib = CreateButtonControlRenderer();

			// Background colour and image cover the whole client area before Padding is removed;
			// nothing else is drawn when the padded area is not valid bounds.
			BoundsHelper.FillRectangle(e.Context.GdiplusGraphics, GetRenderedBackColor(), rect);
			ImageUtilities.Draw(e.Context.GdiplusGraphics, BackgroundImage, rect, BackgroundImageLayout);
			rect = AlignmentHelper.DeflateRectangle(rect, Padding);

			if (!BoundsHelper.IsValidBounds(rect))
				return;

			Image image = this.Image;

			// Image resolution matches GetPreferredSize, and a disabled control draws a grayed
			// copy of the image.
			if (this.ImageList != null && this.ImageIndex >= 0 && this.ImageIndex < this.ImageList.Images.Count)
			{
				image = this.ImageList.Images[this.ImageIndex];
			}

			if (!Enabled && image != null)
			{
				image = ImageUtilities.GrayImage(image);
			}
			TextRenderOptions tf = this.CreateTextFormat();

			if (!this.Classic)
			{
				// The check is aligned in the whole padded area, then a strip of its size is cut
				// from the same side, matching the reservation in GetPreferredSize. Image and text
				// are then each aligned on their own in what remains and may overlap.
				Rectangle checkBoundsRect = new Rectangle(Point.Empty, ib.GetPreferredSize(rect.Size));
				checkBoundsRect = AlignmentHelper.Align(rect, checkBoundsRect, CheckAlignment);
				ib.Draw(e.Context.GdiplusGraphics, checkBoundsRect);

				Padding pSpace = Padding.Empty;
				switch (AlignmentHelper.TranslateToHorizontalAlignment(CheckAlignment))
				{
					case HorizontalAlignment.Left:
						pSpace.Left = ib.GetPreferredSize(rect.Size).Width;
						break;
					case HorizontalAlignment.Center:
						switch (AlignmentHelper.TranslateToVerticalAlignment(CheckAlignment))
						{
							case VerticalAlignment.Middle:
								break;
							case VerticalAlignment.Top:
								pSpace.Top = ib.GetPreferredSize(rect.Size).Height;
								break;
							case VerticalAlignment.Bottom:
								pSpace.Bottom = ib.GetPreferredSize(rect.Size).Height;
								break;
						}
						break;
					case HorizontalAlignment.Right:
						pSpace.Right = ib.GetPreferredSize(rect.Size).Width;
						break;
					default:
						pSpace.Left = ib.GetPreferredSize(rect.Size).Width;
						break;
				}
				rect = AlignmentHelper.DeflateRectangle(rect, pSpace);

				if (!BoundsHelper.IsValidBounds(rect))
					return;

				ImageUtilities.Draw(e.Context.GdiplusGraphics,
				image, rect, ImageAlignment, ImageSizeMode.Normal);

				TextPainter.Draw(e.Context.GdiplusGraphics, Text, Font, rect, TextAlignment, tf,
					GetRenderedForeColor());

				// The focus box covers the aligned text and, when present, the image, recomputed
				// with the same alignments used for drawing.
				if (ShowFocusRect && Focused)
				{
					Rectangle textRectangle = AlignmentHelper.Align(rect, new Rectangle(Point.Empty,
						TextPainter.Measure(Text, Font, tf)), TextAlignment);
					Rectangle imageRectangle = image != null ? AlignmentHelper.Align(rect, new Rectangle(Point.Empty,
						image.Size), ImageAlignment) : Rectangle.Empty;
					Rectangle focusRect = image != null ? Rectangle.Union(textRectangle,
						imageRectangle) : textRectangle;
					new FocusRectPainter().Draw(e.Context.GdiplusGraphics, focusRect);
				}
			}
			else
			{
				// Positions follow the same three-pass arrangement as GetPreferredSize, but inside
				// the padded client rectangle and with text measured against the available width,
				// so long text wraps.
				Rectangle checkBoundsRect = new Rectangle(Point.Empty, ib.GetPreferredSize(rect.Size));
				Rectangle imageRectangle = new Rectangle(Point.Empty, image == null ? Size.Empty : image.Size);
				Rectangle rectangle = new Rectangle(Point.Empty, rect.Size);


				if (image == null)
				{

					if (Text != null && Text != string.Empty)
					{
						// With the check on the left or right, its width is taken from the width
						// offered to the text, and a negative result is clamped to 0.
						if ((CheckAttachAlignment & AttachAlignment.Left) != 0
							|| (CheckAttachAlignment & AttachAlignment.Right) != 0)
						{
							rectangle.Width -= checkBoundsRect.Width;
							if (rectangle.Width < 0)
								rectangle.Width = 0;
						}

						rectangle.Size = TextPainter.Measure(Text, Font, rectangle.Size, tf);
						AlignmentHelper.Align(rect, ref rectangle, ref checkBoundsRect, ContentAlignment, CheckAttachAlignment, CheckImageTextSpace);
					}
					else
					{
						checkBoundsRect = AlignmentHelper.Align(rect, checkBoundsRect, ContentAlignment); 
					}
				}
				else if (Text == null || Text == string.Empty)
				{
					AlignmentHelper.Align(rect, ref imageRectangle, ref checkBoundsRect, ContentAlignment, CheckAttachAlignment, 0);
				}
				else
				{ 
					if ((CheckAttachAlignment & AttachAlignment.Left) != 0
						|| (CheckAttachAlignment & AttachAlignment.Right) != 0)
					{ 
						rectangle.Width -= checkBoundsRect.Width;
						if (rectangle.Width < 0)
							rectangle.Width = 0;
					} 

					// Likewise the image width is taken away when the text sits beside the image,
					// so text, image and check share one row.
					if ((TextAttachAlignment & AttachAlignment.Left) != 0
						|| (TextAttachAlignment & AttachAlignment.Right) != 0)
					{
						rectangle.Width -= imageRectangle.Width;
						if (rectangle.Width < 0)
							rectangle.Width = 0;
					}

					rectangle.Size = TextPainter.Measure(Text, Font, rectangle.Size, tf);
					AlignmentHelper.Align(rect, ref imageRectangle, ref rectangle, ContentAlignment, TextAttachAlignment, ImageTextSpace);
					 
					Rectangle textImageRectangle = Rectangle.Union(imageRectangle, rectangle);
					AlignmentHelper.Align(rect, ref textImageRectangle, ref checkBoundsRect, ContentAlignment, CheckAttachAlignment, CheckImageTextSpace);

					AlignmentHelper.Align(textImageRectangle, ref imageRectangle, ref rectangle, ContentAlignment, TextAttachAlignment, ImageTextSpace);
				}
				// Drawing is clipped to the padded rectangle, and the earlier clip is restored at
				// the end; the restore has to stay after the last draw call.
				System.Drawing.Region clip =
				e.Context.GdiplusGraphics.Clip;
				e.Context.GdiplusGraphics.IntersectClip(rect);



				if (image != null)
				{
					// The image is drawn at its natural size at its laid-out position.
					e.Context.GdiplusGraphics.DrawImage(image, imageRectangle.Location);
				}

				if (Text != null && Text != string.Empty)
				{
					// The text rectangle is already positioned and sized by measurement, so the
					// text is drawn top-left inside it.
					TextPainter.Draw(e.Context.GdiplusGraphics, Text, Font, rectangle, ContentAlignment.TopLeft, tf,
						GetRenderedForeColor());

					// In this layout, the focus rectangle appears only when there is text.
					if (ShowFocusRect && Focused) 
					{
						new FocusRectPainter().Draw(e.Context.GdiplusGraphics,
							image != null ? Rectangle.Union(imageRectangle, rectangle) : rectangle);
					}
				}

				// The check glyph is drawn last, on top of the image and the text.
				ib.Draw(e.Context.GdiplusGraphics, checkBoundsRect);

				e.Context.GdiplusGraphics.Clip = clip;

			}
		}
	}

	/// <summary>
	/// Virtual, so a subclass can change paint-time formatting; GetPreferredSize builds its own
	/// options and would not follow such an override.
	/// </summary>
	protected virtual TextRenderOptions CreateTextFormat()
	{
		TextRenderOptions tf = TextRenderOptions.Default;

		tf.HotkeyPrefix = this.UseMnemonic ? HotkeyPrefix.Show : HotkeyPrefix.None;
		tf.Multiline = true;
		tf.WordWrap = true;
		tf.AutoEllipsis = AutoEllipsis;
		tf.Effect = TextEffect;

		return tf;
	}

	#endregion

	/// <summary>
	/// Button-shaped control used for Appearance.Button; it keeps its own CheckState so its
	/// renderer can show the check on a button face.
	/// </summary>
	internal class CheckBoxCopy : ButtonControl
	{
		#region Fields
		private CheckState checkState;
		#endregion
		#region Constructor
		public CheckBoxCopy()
		{
		}
		#endregion
		#region Properties
		public virtual CheckState CheckState
		{
			get
			{
				return checkState;
			}
			set
			{
				if (checkState != value)
				{
					checkState = value;
					Refresh();
				}
			}
		}
		#endregion
		#region Methods

		/// <summary>
		/// Focus is shown when the copy is focused or is the default button; the check state and
		/// the theme go into a CheckBoxRender.
		/// </summary>
		internal override ButtonLayout CreateRender(ControlTheme theme)
		{
			return new CheckBoxRender()
			{
				Focused = Focused || IsDefaultButton,
				ShowFocusRectangle = ShowFocusRect,
				Padding = Padding,
				CheckState = CheckState,
				Theme = theme
			};
		}
		#endregion
		#region OnEvents
		protected override void OnPaintControl(ClipPaintEventArgs e)
		{
			Rectangle rect = ClientRectangle;
			ControlTheme theme = UITheme.CreateTheme(this);
			ButtonLayout bi = CreateRender(theme);

			// The Window colour goes down first, then the themed face for the current state.
			BoundsHelper.FillRectangle(e.Context.GdiplusGraphics, SystemColors.Window, rect);
			bi.State = ConvertToComponentState(ButtonState);
			bi.Draw(e.Context.GdiplusGraphics, rect);
			// With UseVisualStyleBackColor off and a ClassicTheme2 theme, BackColor is painted
			// over the face just drawn; other themes keep the themed face.
			if (!UseVisualStyleBackColor)
			{
				if (theme is ClassicTheme2)
				{
					BoundsHelper.FillRectangle(e.Context.GdiplusGraphics, BackColor, rect);
				}
			}

			ImageUtilities.Draw(e.Context.GdiplusGraphics, BackgroundImage, rect, BackgroundImageLayout);
			rect = AlignmentHelper.DeflateRectangle(rect, Padding);
			// When pushed with UseContentOffset set, content shifts one pixel right and down and
			// shrinks by one, so a 50x20 area at (2,2) becomes 49x19 at (3,3).
			if ((ButtonState & GrapeCity.Framework.Views.Controls.ButtonState.Pushed) == GrapeCity.Framework.Views.Controls.ButtonState.Pushed &&
				UseContentOffset)
			{
				rect.Offset(1, 1);
				rect.Width--;
				rect.Height--;
			}

			if (!BoundsHelper.IsValidBounds(rect))
				return;

			Image image = this.Image;


			if (this.ImageList != null && this.ImageIndex >= 0 && this.ImageIndex < this.ImageList.Images.Count)
			{
				image = this.ImageList.Images[this.ImageIndex];
			}

			if (!Enabled && image != null)
			{
				image = ImageUtilities.GrayImage(image);
			}

			TextRenderOptions tf = this.CreateTextFormat();


			// Classic mode lays out image and text together through ImageTextRenderer with
			// ContentAlignment, TextAttachAlignment and ImageTextSpace; otherwise image and text
			// are each aligned on their own.
			if (Classic)
			{
				// Only a theme whose exact type is ClassicRenderer grays the text for
				// Indeterminate; derived types get the normal colour, because the types are
				// compared for equality.
				if (theme.GetType() == typeof(ClassicRenderer))
				{
					Color c = CheckState == CheckState.Indeterminate ?
						SystemColors.GrayText : GetRenderedForeColor();
					ImageTextRenderer.Draw(e.Context.GdiplusGraphics, rect, image,
						Text, Font, tf, c, ContentAlignment, TextAttachAlignment, ImageTextSpace);
				}
				else
				{
					ImageTextRenderer.Draw(e.Context.GdiplusGraphics, rect, image,
						Text, Font, tf, GetRenderedForeColor(),
						ContentAlignment, TextAttachAlignment, ImageTextSpace);
				}
			}
			else
			{
				ImageUtilities.Draw(e.Context.GdiplusGraphics, image, rect, ImageAlignment, ImageSizeMode.Normal);

				if (theme.GetType() == typeof(ClassicRenderer))
				{
					Color c = CheckState == CheckState.Indeterminate ?
						SystemColors.GrayText : GetRenderedForeColor();
					TextPainter.Draw(e.Context.GdiplusGraphics, Text, Font, rect, TextAlignment, tf, c);
				}
				else
				{
					TextPainter.Draw(e.Context.GdiplusGraphics, Text, Font, rect, TextAlignment, tf, GetRenderedForeColor());
				}
			}
		}

		/// <summary>
		/// Inactive adds Disabled, Hover adds Highlighted and Pushed adds Pressed2, all on top of
		/// Normal2. Check bits are not mapped, since the check state reaches the renderer through
		/// CreateRender instead.
		/// </summary>
		protected override ComponentState ConvertToComponentState(GrapeCity.Framework.Views.Controls.ButtonState bs)
		{
			ComponentState cs = ComponentState.Normal2;

			if ((bs & GrapeCity.Framework.Views.Controls.ButtonState.Inactive) == GrapeCity.Framework.Views.Controls.ButtonState.Inactive)
			{
				cs |= ComponentState.Disabled;
			}

			if ((bs & GrapeCity.Framework.Views.Controls.ButtonState.Hover) == GrapeCity.Framework.Views.Controls.ButtonState.Hover)
			{
				cs |= ComponentState.Highlighted;
			}
			if ((bs & GrapeCity.Framework.Views.Controls.ButtonState.Pushed) == GrapeCity.Framework.Views.Controls.ButtonState.Pushed)
			{
				cs |= ComponentState.Pressed2;
			}

			return cs;
		}

		#endregion
	}
}

/// <summary>
/// Square triangle button that cannot be selected, whose look comes entirely from ArrowRenderer.
/// </summary>
internal class ArrowButton2 : SymbolButton
{
	#region Fields

	private bool useVistaVisualStyle = false;

	private bool rightAlignLayout = true;

	#endregion
	#region Constructor
	public ArrowButton2()
	{
		// Starts out pointing down, with the Selectable style turned off.
		SymbolDirection = SymbolDirection.Down;
		SetStyle(ControlStyles.Selectable, false);
	}

	#endregion
	#region Properties

	/// <summary>
	/// Getter only: the symbol is always a triangle, and only SymbolDirection varies.
	/// </summary>
	public override SymbolType Symbol
	{
		get
		{
			return SymbolType.Triangle;
		}
	}

	/// <summary>
	/// Hidden from the designer and editor listings; the behaviour is the base's, unchanged.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[System.ComponentModel.Browsable(false)]
	public override bool UseContentOffset
	{
		get
		{
			return base.UseContentOffset;
		}
		set
		{
			base.UseContentOffset = value;
		}
	}

	/// <summary>
	/// Both sides equal the system vertical scroll bar width, so the button matches a scroll bar
	/// arrow.
	/// </summary>
	protected override Size DefaultSize
	{
		get
		{
			return new Size(System.Windows.Forms.SystemInformation.VerticalScrollBarWidth,
				System.Windows.Forms.SystemInformation.VerticalScrollBarWidth);
		}
	}

	#endregion
	#region Events

	protected override void OnPaintControl(ClipPaintEventArgs e)
	{
		// A new renderer is made on every paint from the current theme, state and direction, so a
		// property change needs only a Refresh.
		ArrowRenderer renderer = new ArrowRenderer(UITheme.CreateTheme(this),
			ConvertToComponentState(ButtonState), SymbolDirection);
		Rectangle rectangle = ClientRectangle;
		renderer.Padding = Padding;
		renderer.Draw(e.Context.GdiplusGraphics, rectangle, UseVistaVisualStyle, RightAlignLayout);
	}

	protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
	{
		base.OnMouseMove(e);
		// While the mouse is captured and the pointer is outside the client area, Pushed is set if
		// it is not already, so the button keeps its pressed look during a drag outside.
		if (Capture && !ClientRectangle.Contains(e.X, e.Y)
			&& (ButtonState & GrapeCity.Framework.Views.Controls.ButtonState.Pushed) != GrapeCity.Framework.Views.Controls.ButtonState.Pushed)
		{
			ButtonState |= GrapeCity.Framework.Views.Controls.ButtonState.Pushed;
		}
	}

	#endregion

	/// <summary>
	/// Gets and Sets value that indicates whether vista visual style is displayed or not. 
	/// </summary>
	public bool UseVistaVisualStyle
	{
		get
		{
			return useVistaVisualStyle;
		}
		set
		{
			if (useVistaVisualStyle != value)
			{
				useVistaVisualStyle = value;
				Refresh();
			} 
		}
	}
	/// <summary>
	/// Passed to ArrowRenderer.Draw together with UseVistaVisualStyle, and like it, repaints on
	/// change.
	/// </summary>
	public bool RightAlignLayout
	{
		get
		{
			return rightAlignLayout;
		}
		set
		{
			if (rightAlignLayout != value)
			{
				rightAlignLayout = value;
				Refresh();
			}
		}
	}
}
