namespace C1.Framework
{
	using System.Drawing;

	/// <summary>
	/// Represents an image using a <see cref="Style"/> for its background, borders
	/// and margins.
	/// </summary>
	public class ImageElement : ContentElement
	{
		#region ** fields
		// image to present
		private Image _image;
		// remember size of image
		private Size _size;

		#endregion ** fields

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageElement"/> class.
		/// The specified <see cref="Style"/> determines the element look. 
		/// </summary>
		/// <param name="image">Image to present</param>
		/// <param name="style">Style for this element</param>
		public ImageElement(Style style, Image image)
		{
			Style = style;
			Image = image;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageElement"/> class.
		/// </summary>
		/// <param name="image">Image to present</param>
		public ImageElement(Image image)
			: this(null, image) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageElement"/> class.
		/// The specified <see cref="Style"/> determines the element look. 
		/// </summary>
		/// <param name="style">Style for this element</param>
		public ImageElement(Style style)
			: this(style, null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageElement"/> class.
		/// </summary>
		public ImageElement()
			: this(null, (Image)null)
			{ }

		/// <summary>
		/// Gets or sets the image.
		/// </summary>
		public Image Image
		{
			get
			{
				return _image;
			}
			set
			{
				if (_image != value)
				{
					// The old size is stored so that a new image of the same size only repaints. A
					// full relayout happens only when the size changes and the element sizes
					// itself to its content.
					Size size = (value != null) ? value.Size : Size.Empty;
					_image = value;
					if (AutoSize && _size != size)
						SetDirty();
					else
						Invalidate();
					_size = size;
				}
			}
		}

		/// <summary>
		/// Gets the value represented by this element.
		/// </summary>
		/// <returns>The value contained in this element.</returns>
		public override object GetValue()
		{
			return Image;
		}

		/// <summary>
		/// Gets the bottom amount of an image that is below the text baseline
		/// (always 0 for images).
		/// </summary>
		public override int LineDescent
		{
			get { return 0; }
		}
	}
}
