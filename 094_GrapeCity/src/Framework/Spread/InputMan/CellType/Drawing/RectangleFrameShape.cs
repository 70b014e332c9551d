/*
 * A rectangular frame whose outer Bounds and inner ContentBounds are each derived from the other
 * through Padding and BorderSize. Setting one stores it and marks the other stale, which is
 * recomputed on its next read. Path and region both cover the outer Bounds.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.ComponentModel.Design;

	internal class RectangleFrameShape : FrameShape
	{
		/// <summary>
		/// Both flags start valid with empty rectangles, so reads return Empty until a setter runs.
		/// </summary>
		bool _isCachedBoundsValid = true;
		bool _isCachedContentBoundsValid = true;
		Rectangle _bounds = Rectangle.Empty;
		Rectangle _contentBounds = Rectangle.Empty;

		public override Rectangle Bounds
		{
			get
			{
				// Padding.All is 0 only when every side is 0, so each block runs unless all sides
				// are 0. For ContentBounds (10,10,50,20) with Padding 2 and BorderSize 1 on all
				// sides, Bounds is (7,7,56,26).
				if (!_isCachedBoundsValid)
				{
					Rectangle retVal = _contentBounds;
					if (Padding.All != 0)
					{
						retVal.X = retVal.X - Padding.Left;
						retVal.Y = retVal.Y - Padding.Top;
						retVal.Width = retVal.Width + Padding.Horizontal;
						retVal.Height = retVal.Height + Padding.Vertical;
					}
					if (BorderSize.All != 0)
					{
						retVal.X = retVal.X - BorderSize.Left;
						retVal.Y = retVal.Y - BorderSize.Top;
						retVal.Width = retVal.Width + BorderSize.Horizontal;
						retVal.Height = retVal.Height + BorderSize.Vertical;
					}
					_bounds = retVal;
					_isCachedBoundsValid = true;
				}
				return _bounds;
			}
			set
			{
				// Comparing through the getter first brings Bounds up to date, so setting the
				// value it already derives changes nothing.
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
					Rectangle retVal = _bounds;
					if (Padding.All != 0)
					{
						retVal.X = retVal.X + Padding.Left;
						retVal.Y = retVal.Y + Padding.Top;
						retVal.Width = retVal.Width - Padding.Horizontal;
						retVal.Height = retVal.Height - Padding.Vertical;
					}
					if (BorderSize.All != 0)
					{
						retVal.X = retVal.X + BorderSize.Left;
						retVal.Y = retVal.Y + BorderSize.Top;
						retVal.Width = retVal.Width - BorderSize.Horizontal;
						retVal.Height = retVal.Height - BorderSize.Vertical;
					}
					_contentBounds = retVal;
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

		public override GraphicsPath CreatePath()
		{
			GraphicsPath retVal = new GraphicsPath();
			retVal.AddRectangle(Bounds);
			return retVal;
		}

		public override Region CreateRegion()
		{
			return new Region(Bounds);
		}
	}
}
