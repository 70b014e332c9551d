namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
	using System.Windows.Forms;

	// Summary:
	//     Represents a rounded rectangle that serves as a shape for a frame element.
	internal class RoundRectangleFrameShape : FrameShape
	{
		// Fields
		private const int DEFAULT_ROUND_DIAMETER = 11;
		/// <summary>
		/// Radius of each corner arc is half this value, so the default 11 gives 5.5-pixel corners
		/// in CreatePath.
		/// </summary>
		private int _roundDiameter = DEFAULT_ROUND_DIAMETER;

		// Bounds
		private bool _isCachedBoundsValid = true;
		private bool _isCachedContentBoundsValid = true;
		/// <summary>
		/// Only one of the two rectangles is authoritative at a time; the other is rebuilt lazily
		/// when its valid flag is false.
		/// </summary>
		private Rectangle _bounds = Rectangle.Empty;
		private Rectangle _contentBounds = Rectangle.Empty;

		// Constructor
		// Initializes a new instance of the RoundRectangleFrameShape class.
		public RoundRectangleFrameShape()
		{
			Padding = new Padding(3);
		}

		// Properties

		// Assign to or retrieve the diameter of a rounded rectangle. 
		// If you do not set a preference, the rounded diameter is 11.
		public int RoundDiameter
		{
			get { return _roundDiameter; }
			set { _roundDiameter = value; }
		}

		public override Rectangle Bounds
		{
			get
			{
				if (!_isCachedBoundsValid)
				{
					// Outer bounds grow from the content rectangle by padding, then border.
					// Example: content (10,10,20,20), padding 3, border 1 gives (6,6,28,28).
					Rectangle bounds = _contentBounds;
					if (Padding.All != 0)
					{
						// Margin
						bounds.X -= Padding.Left;
						bounds.Y -= Padding.Top;
						bounds.Width += Padding.Horizontal;
						bounds.Height += Padding.Vertical;
					}
					if (BorderSize.All != 0)
					{
						// Border
						bounds.X -= BorderSize.Left;
						bounds.Y -= BorderSize.Top;
						bounds.Width += BorderSize.Horizontal;
						bounds.Height += BorderSize.Vertical;
					}
					_bounds = bounds;
					_isCachedBoundsValid = true;
				}

				return _bounds;
			}
			set
			{
				// Setting an equal value keeps both caches untouched, so no recomputation is
				// triggered.
				if (Bounds != value)
				{
					_isCachedContentBoundsValid = false;
					_bounds = value;
				}
			}
		}

		public override Rectangle ContentBounds
		{
			get
			{
				if (!_isCachedContentBoundsValid)
				{
					// Inverse of the Bounds getter: padding and border are removed, so both
					// directions round-trip for the same Padding and BorderSize.
					Rectangle contentBounds = _bounds;
					if (Padding.All != 0)
					{
						// Margin
						contentBounds.X += Padding.Left;
						contentBounds.Y += Padding.Top;
						contentBounds.Width -= Padding.Horizontal;
						contentBounds.Height -= Padding.Vertical;
					}
					if (BorderSize.All != 0)
					{
						// Border
						contentBounds.X += BorderSize.Left;
						contentBounds.Y += BorderSize.Top;
						contentBounds.Width -= BorderSize.Horizontal;
						contentBounds.Height -= BorderSize.Vertical;
					}
					
					_contentBounds = contentBounds;
					_isCachedContentBoundsValid = true;
				}

				return _contentBounds;
			}
			set
			{
				if (ContentBounds != value)
				{
					_isCachedBoundsValid = false;
					_contentBounds = value;
				}
			}
		}

		// Methods
		// Create graphics path of the rounded shape.
		// <returns>The graphics path of the rounded shape.</returns>
		public override GraphicsPath CreatePath()
		{
			GraphicsPath path = new GraphicsPath();
			Rectangle bounds = Bounds;
			
			// d equals r, so every corner is a circular arc; a diameter wider than the bounds
			// makes the arcs overlap.
			float r = (float)RoundDiameter / (float)2.0;
			float d = r;

			// Segments run clockwise from the top edge, so each arc starts where the previous line
			// ends and CloseFigure joins the last arc to the first line.
			path.AddLine(bounds.Left + r, bounds.Top, bounds.Right - r, bounds.Top);
			path.AddArc(bounds.Right - r - r, bounds.Top, r + r, d + d, -90, 90);
			path.AddLine(bounds.Right, bounds.Top + d, bounds.Right, bounds.Bottom - d);
			path.AddArc(bounds.Right - r - r, bounds.Bottom - d - d, r + r, d + d, 0, 90);
			path.AddLine(bounds.Right - r, bounds.Bottom, bounds.Left + r, bounds.Bottom);
			path.AddArc(bounds.Left, bounds.Bottom - d - d, r + r, d + d, 90, 90);
			path.AddLine(bounds.Left, bounds.Bottom - d, bounds.Left, bounds.Top + d);
			path.AddArc(bounds.Left, bounds.Top, r + r, d + d, -180, 90);

			path.CloseFigure();

			return path;
		}

		

		// Creates a region of the round rectangle shape
		// <returns>The region.</returns>
		public override Region CreateRegion()
		{			
			Rectangle bounds = this.Bounds;
			// The region keeps its own copy of the shape, so the native handle can be deleted
			// straight after FromHrgn.
			IntPtr hRgn = UnsafeNativeMethods.CreateRoundRectRgn(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, RoundDiameter, RoundDiameter);
			Region region = System.Drawing.Region.FromHrgn(hRgn);
			UnsafeNativeMethods.DeleteObject(hRgn);

			return region;
		}
	}
}
