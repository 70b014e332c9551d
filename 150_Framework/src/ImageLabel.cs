using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Label that draws an image with its text, either laid out as one block (CompositeLayout) or with
/// separate image and text alignments.
/// </summary>
internal class ImageLabel : CaptionLabel
{
	
	#region Fields
	
	private Image _image;
	private int _imageIndex;
	
	// ImageList
	[NonSerialized]
	private ImageList _imageList;

	private bool _compositeLayout = true;
	private ContentAlignment _imageAlign = ContentAlignment.MiddleCenter;
	private ContentAlignment _textAlign = ContentAlignment.MiddleCenter;
	private ContentAlignment _compositeTextAlign = ContentAlignment.MiddleCenter;
	private GrapeCity.Framework.Drawing.AttachAlignment _attachAlignment = GrapeCity.Framework.Drawing.AttachAlignment.Bottom;
	private int _imageSpacing = 2;

	#endregion
	
	#region Properties

	/// <summary>
	/// The image to display; falls back to the image list entry when no image is set.
	/// </summary>
	public Image Image
	{
		get 
		{
			// An explicit image wins; the image list entry is used only while no image is set and
			// the index is not -1.
			if (_image == null && _imageList != null && ImageIndex != -1)
			{
				return _imageList.Images[ImageIndex];
			}
			else
			{
				return _image; 
			}
		}
		set 
		{
			if (_image != value)
			{
				_image = value;
				if (_image != null)
				{
					// Setting a non-null image drops the list and resets the index so the two
					// sources never compete.
					ImageList = null;
					ImageIndex = -1;
				}
				OnLayoutChanged(EventArgs.Empty);
				Refresh();
			}
		}
	}

	/// <summary>
	/// The image index of the ImageList to take image from.
	/// </summary>
	public int ImageIndex
	{
		get { return _imageIndex; }
		set 
		{
			// Any negative index is stored as -1, meaning no list entry; a change from another
			// index raises a layout change and repaint.
			if (value <= -1)
			{
				if (_imageIndex != -1)
				{
					_imageIndex = -1;
					OnLayoutChanged(EventArgs.Empty);
					Refresh();
				}
				return;
			}

			if (_imageIndex != value)
			{
				if (_imageList != null)
				{
					// An empty list cannot hold any index, so it falls back to -1.
					if (_imageList.Images.Count == 0)
					{
						_imageIndex = -1;
						return;
					}

					// set the value and make sure it is valid
					if (value >= _imageList.Images.Count)
					{
						// Indexes past the end are clamped to the last entry; with 5 images,
						// asking for 9 stores 4.
						_imageIndex = _imageList.Images.Count - 1;
					}
					else
					{
						_imageIndex = value;
					}

					OnLayoutChanged(EventArgs.Empty);
					Refresh();
				}
				else
				{
					// Without a list the index is stored unchecked; the ImageList setter clamps it
					// once a list arrives.
					_imageIndex = value;
				}
			}
		}
	}

	/// <summary>
	/// The imagelist with the image to take image from.
	/// </summary>
	public ImageList ImageList
	{
		get { return _imageList; }
		set 
		{ 
			if (_imageList != value)
			{
				_imageList = value;
				// Clearing the list resets the index to 0, not -1.
				if (_imageList == null)
					_imageIndex = 0;
				else
				{
					// make sure the current index is within bounds
					if (_imageIndex >= _imageList.Images.Count)
						_imageIndex = _imageList.Images.Count - 1;
				}

				// clear the image when we set the ImageList
				if (_imageList != null)
					_image = null;

				OnLayoutChanged(EventArgs.Empty);
				Refresh();
			}
		}
	}
	
	/// <summary>
	/// Determines if the image and the text are laid out together.
	/// </summary>
	public virtual bool CompositeLayout
	{
		get
		{
			return _compositeLayout;
		}
		set
		{
			if ( _compositeLayout != value)
			{
				_compositeLayout = value;
				OnLayoutChanged(EventArgs.Empty);
				Refresh();
			}
		}
	}

	/// <summary>
	/// Alignment of the image when the image and the text are not laid out together.
	/// </summary>
	public virtual ContentAlignment ImageAlign
	{
		get { return _imageAlign; }
		set
		{
			if (_imageAlign != value)
			{
				_imageAlign = value;
				// Image alignment only applies outside composite layout, so a repaint is skipped
				// otherwise.
				if (!CompositeLayout)
				{
					Refresh();
				}
			}
		}
	}

	/// <summary>
	/// Alignment of the text when the image and the text are not laid out together.
	/// </summary>
	public override ContentAlignment TextAlign
	{
		get { return _textAlign; }
		set
		{
			if (_textAlign != value)
			{
				_textAlign = value;
				if (!CompositeLayout)
				{
					Refresh();
				}
			}
		}
	}

	/// <summary>
	/// Alignment of the combined image and text.
	/// </summary>
	public virtual ContentAlignment CompositeTextAlign
	{ 
		get 
		{ 
			return _compositeTextAlign; 
		}
		set 
		{ 
			if (_compositeTextAlign != value)
			{
				_compositeTextAlign = value;
				// Composite alignment only matters in composite layout; no layout change is raised
				// because the measured size does not depend on it.
				if (CompositeLayout)
				{
					Refresh();
				}
			}
		}
	}

	/// <summary>
	/// Where the image is going to attach.
	/// </summary>
	public virtual GrapeCity.Framework.Drawing.AttachAlignment ImageAttachAlignment
	{
		get 
		{ 
			return _attachAlignment; 
		}
		set 
		{ 
			if (_attachAlignment != value)
			{
				_attachAlignment = value;
				// Attachment and spacing change the measured composite size, so layout is raised
				// as well as a repaint.
				if (CompositeLayout)
				{
					OnLayoutChanged(EventArgs.Empty);
					Refresh();
				}
			}
		}
	}

	/// <summary>
	/// The distance between image and text in pixels.
	/// </summary>
	public virtual int ImageSpacing
	{ 
		get 
		{ 
			return _imageSpacing; 
		}
		set 
		{ 
			if (_imageSpacing != value)
			{
				_imageSpacing = value;
				if (CompositeLayout)
				{
					OnLayoutChanged(EventArgs.Empty);
					Refresh();
				}
			}
		}
	}

	#endregion
	#region Methods

	/// <summary>
	/// overridden to paint the background, the image and the text.
	/// </summary>
	/// <param name="e">The paint event arguments.</param>
	protected override void OnPaint(PaintContextEventArgs e)
	{
		Rectangle rect = ClientRectangle;
		BackgroundRenderer.FillRectangle(e.Context.Graphics, this.GetBackColor(), rect);
		ImageHelper.DrawImageLayout(e.Context.Graphics, this.BackgroundImage, rect, this.BackgroundImageLayout);
		// Background fills the full client area; image and text are drawn inside the padding only.
		rect = RectangleHelper.Deflate(rect, this.ContentPadding);

		// quick check to see if we can do nothing
		if (!BackgroundRenderer.IsDrawable(rect)) 
			return;

		Image img = this.Image;
		// A valid list entry overrides the Image property result here, even when an explicit image
		// is set.
		if (_imageList != null && ImageIndex >= 0 && ImageIndex < _imageList.Images.Count)
		{
			img = _imageList.Images[ImageIndex];
		}
		// Disabled labels draw a grayscale copy of the image.
		if(!this.IsEnabled && img!=null)
		{
			img = ImageHelper.ToGrayscale(img);
		}
		TextStyle style = this.GetTextStyle();
		if (CompositeLayout)
		{
			ImageWithText.DrawImageWithText(e.Context.Graphics, rect, img, this.Text, this.Font, style, this.GetForeColor(), this.CompositeTextAlign, this.ImageAttachAlignment, this.ImageSpacing);
		}
		else
		{
			ImageHelper.DrawImageAligned(e.Context.Graphics, img, rect, this.ImageAlign, GrapeCity.Framework.Drawing.Renders.ImageSizeMode.Normal);
			TextRenderer2.DrawString(e.Context.Graphics, this.Text, this.Font, rect, this.TextAlign, style, this.GetForeColor());
		}
	}
	
	/// <summary>
	/// overridden to determine my preferred size (either with image or with text)
	/// </summary>
	/// <param name="proposedSize">The proposed new size of the control</param>
	protected override Size GetPreferredSize(Size proposedSize)
	{
		// Starts unbounded so composite measuring is not constrained by the current size.
		Size calculateSize = new Size(Int32.MaxValue, Int32.MaxValue);
		Image img = this.Image;
		if (_imageList != null && ImageIndex >= 0 && ImageIndex < _imageList.Images.Count)
		{
			img = _imageList.Images[ImageIndex];
		}	

		TextStyle style = TextStyle.Default;
		style.Italic = base.TextItalic;
		style.HotkeyPrefix = UseMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
		style.Visible = true;
		// Measured as bold so the result is wide enough for the text however the text style draws
		// it.
		style.Bold = true;
		style.Effect = base.TextEffect;

		if(CompositeLayout)   //calculate preffered size
		{
			calculateSize = ImageWithText.MeasureImageWithText(calculateSize, img, this.Text, this.Font, style, ImageAttachAlignment, ImageSpacing);
		}
		else
		{
			// Separate layout overlaps image and text in one area, so the size is the larger of
			// each dimension; a 16x16 image with 40x13 text gives 40x16.
			Size szImage = (img == null) ? Size.Empty : img.Size;
			Size szLabel = TextRenderer2.MeasureString(this.Text, this.Font, style);

			if (szLabel.Width > szImage.Width)
				calculateSize.Width = szLabel.Width;
			else
				calculateSize.Width = szImage.Width;

			if (szLabel.Height > szImage.Height)
				calculateSize.Height = szLabel.Height; 
			else
				calculateSize.Height = szImage.Height; 
		}

		// Padding is added back because painting deflates the client area by it.
		return new Size(calculateSize.Width + this.ContentPadding.Horizontal, calculateSize.Height + this.ContentPadding.Vertical);
	}
	#endregion
	#region Constructors

	/// <summary>
	/// default constructor
	/// </summary>
	public ImageLabel() : base()
	{
	}
	
	#endregion
}
