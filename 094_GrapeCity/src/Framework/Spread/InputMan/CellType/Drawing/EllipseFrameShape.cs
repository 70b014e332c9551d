namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	// Summary:
	//     Defines a shape of an ellipse that is used for a frame element.
	internal class EllipseFrameShape : FrameShape
	{
		// Fields
		private bool _cachBounds = true;
		private Rectangle _rectangle = Rectangle.Empty;

		// Constructor
		// Initializes a new instance of the EllipseFrameShape class.
		public EllipseFrameShape()
		{
		}


		// Properties
		//
		// Gets and assigns the bounding rectangle.
		//
		// <returns> The bounding rectangle that encloses the ellipse. </returns>
		public override Rectangle Bounds
		{
			get
			{
				if (_cachBounds)
				{
					// After Bounds is set, _rectangle holds the outer rectangle and is returned as
					// is.
					return _rectangle;
				}
				else
				{
					// Grows the content by padding, then by about 41% (1.41 ≈ √2) so the rectangle
					// fits inside the ellipse. Example: width 100 adds 20 each side.
					Rectangle bounds = _rectangle;
					bounds = Alignmentor.InflateRectangle(bounds, Padding);
					Padding padding = new Padding();
					padding.Left = padding.Right = (int)((bounds.Width * 1.41 - bounds.Width) / 2);
					padding.Top = padding.Bottom = (int)((bounds.Height * 1.41 - bounds.Height) / 2);
					bounds = Alignmentor.InflateRectangle(bounds, padding);
					return Alignmentor.InflateRectangle(bounds, BorderSize);
				}
			}
			set
			{
				_rectangle = value;
				_cachBounds = true;
			}
		}

		// Gets and assigns the display rectangle.
		//
		// <returns> The display rectangle is smaller than the bounding rectangle. To determine the bounding rectangle, use the Bounds property. The diagonal of the display rectangle is about 71% of the diagonal of the bounding rectangle. </returns>
		public override Rectangle ContentBounds
		{
			get
			{
				// After ContentBounds is set, _rectangle holds the content rectangle and is
				// returned as is.
				if (!_cachBounds)
				{
					return _rectangle;
				}
				else
				{
					Rectangle bounds = _rectangle;
					bounds = Alignmentor.DeflateRectangle(bounds, BorderSize);
					Padding padding = new Padding();
					// Shrinks by the inverse factor. Example: width 141 loses (141 - 100) / 2 = 20
					// each side.
					padding.Left = padding.Right = (int)((bounds.Width - bounds.Width / 1.41) / 2);
					padding.Top = padding.Bottom = (int)((bounds.Height - bounds.Height / 1.41) / 2);
					bounds = Alignmentor.DeflateRectangle(bounds, padding);
					return Alignmentor.DeflateRectangle(bounds, Padding);
				}
			}
			set
			{
				_rectangle = value;
				// The flag records which rectangle _rectangle stores, so Bounds and ContentBounds
				// derive from it in opposite directions.
				_cachBounds = false;
			}
		}

		// Methods
		//
		// Create a graphical path from the FillMode enumeration value by making an ellipse.
		//
		// <returns> The graphical path object that is the same as the FillMode enumeration value. The value determines whether interior areas within the path are filled. </returns>
		public override GraphicsPath CreatePath()
		{
			GraphicsPath path = new GraphicsPath(FillMode.Winding);
			path.AddEllipse(Bounds);
			path.CloseFigure();
			return path;
		}

		//
		// Create a Region object from an encompass rectangle.
		//
		// <returns> A Region object has the same size as an encompass rectangle. Usually the Region object can be a shape. </returns>
		public override Region CreateRegion()
		{
			// The region follows the elliptic path, not the bounding rectangle.
			return new Region(CreatePath());
		}
	}
}
