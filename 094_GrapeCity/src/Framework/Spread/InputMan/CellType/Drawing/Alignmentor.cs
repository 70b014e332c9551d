/*
 * Rectangle geometry for layout: growing or shrinking by a Padding, flipping negative sizes,
 * scaling one size to fit or fill another, placing a rectangle inside another by ContentAlignment
 * or beside another by AttachAlignment with a gap, and putting a popup below or above an anchor on
 * screen. Placement methods normalize their inputs, compute offsets from those copies and then
 * shift the caller's rectangle, so its size and sign survive.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Drawing.Text;

	internal static class Alignmentor
	{
		/// <summary>
		/// Masks for the three alignments in a column or row; the Translate helpers AND against
		/// them, so any value touching one member matches.
		/// </summary>
		private const ContentAlignment AnyRight = ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight;
		private const ContentAlignment AnyCenter = ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter;
		private const ContentAlignment AnyBottom = ContentAlignment.BottomRight | ContentAlignment.BottomCenter | ContentAlignment.BottomLeft;
		private const ContentAlignment AnyMiddle = ContentAlignment.MiddleRight | ContentAlignment.MiddleCenter | ContentAlignment.MiddleLeft;

		/// <summary>
		/// Moves each edge outward by its padding side: (10,10,100,50) with Padding 5 on all sides
		/// becomes X 5, Y 5, width 110, height 60.
		/// </summary>
		public static Rectangle InflateRectangle(this Rectangle rectangle, Padding padding)
		{
			return Rectangle.FromLTRB(
				rectangle.Left - padding.Left,
				rectangle.Top - padding.Top,
				rectangle.Right + padding.Right,
				rectangle.Bottom + padding.Bottom);
		}

		/// <summary>
		/// Moves each edge inward; padding sides that sum past the width or height leave a negative
		/// extent.
		/// </summary>
		public static Rectangle DeflateRectangle(this Rectangle rectangle, Padding padding)
		{
			return Rectangle.FromLTRB(
				rectangle.Left + padding.Left,
				rectangle.Top + padding.Top,
				rectangle.Right - padding.Right,
				rectangle.Bottom - padding.Bottom);
		}

		/// <summary>
		/// Flips negative extents into the same area with positive ones, e.g. X 50 width -20
		/// becomes X 30 width 20; Empty is returned as is.
		/// </summary>
		public static Rectangle NormalizeRectangle(Rectangle rectangle)
		{
			if (rectangle == Rectangle.Empty)
			{
				return Rectangle.Empty;
			}

			Rectangle retVal = rectangle;
			if (rectangle.Width < 0)
			{
				retVal.X = rectangle.Right;
				retVal.Width = -rectangle.Width;
			}
			if (rectangle.Height < 0)
			{
				retVal.Y = rectangle.Bottom;
				retVal.Height = -rectangle.Height;
			}
			return retVal;
		}

		/// <summary>
		/// One shared size moves both X and Y: X 10, Y 10, size -4 becomes X 6, Y 6, size 4.
		/// </summary>
		public static Square NormalizeSquare(Square square)
		{
			if (square.Size >= 0)
			{
				return square;
			}
			else
			{
				return new Square(square.X + square.Size, square.Y + square.Size, -square.Size);
			}
		}

		/// <summary>
		/// Scales inner uniformly, using the larger per-axis ratio when bigger is true and the
		/// smaller otherwise: outer 200x100 and inner 50x50 give ratios 4 and 2, so 200x200 or
		/// 100x100. A zero inner axis avoids division by zero, returning 0 on that axis and the
		/// outer value on the other.
		/// </summary>
		public static Size ZoomTo(Size outer, Size inner, bool bigger)
		{
			if (inner.Width == 0 && inner.Height == 0)
			{
				return new Size(0, 0);
			}

			if (inner.Width == 0)
			{
				return new Size(0, outer.Height);
			}

			if (inner.Height == 0)
			{
				return new Size(outer.Width, 0);
			}

			float a = Math.Abs((float)outer.Width / (float)inner.Width);
			float b = Math.Abs((float)outer.Height / (float)inner.Height);

			return Zoom(inner, bigger ? (a > b ? a : b) : (a < b ? a : b));
		}

		/// <summary>
		/// Math.Round rounds midpoints to even, so 2.5 becomes 2.
		/// </summary>
		public static Size Zoom(Size size, float zoomFactor)
		{
			return new Size(
				(int)Math.Round(size.Width * zoomFactor),
				(int)Math.Round(size.Height * zoomFactor));
		}

		/// <summary>
		/// Moves inner inside outer without resizing it. Offsets start from the gap between the
		/// normalized top-left corners and add all or half (truncated) of the spare space. Outer
		/// (0,0,100,40), inner (10,10,20,10), MiddleCenter: addedLeft -10+40=30, addedTop -10+15=5,
		/// so inner lands at (40,15). Unlisted values, including combined flags, act as TopLeft.
		/// </summary>
		public static Rectangle Align(this Rectangle outer, Rectangle inner, ContentAlignment alignment)
		{
			Rectangle _outer = NormalizeRectangle(outer);
			Rectangle _inner = NormalizeRectangle(inner);

			int addedLeft = _outer.X - _inner.X;
			int addedTop = _outer.Y - _inner.Y;

			switch (alignment)
			{
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					addedLeft += (_outer.Width - _inner.Width) / 2;
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					addedLeft += _outer.Width - _inner.Width;
					break;
				default:
					break;
			}

			switch (alignment)
			{
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					addedTop += (_outer.Height - _inner.Height) / 2;
					break;
				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					addedTop += _outer.Height - _inner.Height;
					break;
				default:
					break;
			}

			// The offset is applied to the original inner, not the normalized copy, so a
			// negative-size inner keeps its sign.
			inner.Offset(addedLeft, addedTop);

			return inner;
		}

		/// <summary>
		/// Both rectangles start at the origin, so the location is inner's offset from outer's
		/// top-left.
		/// </summary>
		public static Point Align(Size outer, Size inner, ContentAlignment alignment)
		{
			return Align(new Rectangle(Point.Empty, outer), new Rectangle(Point.Empty, inner), alignment).Location;
		}

		/// <summary>
		/// Right wins over Center when both bits are set; no match yields Left.
		/// </summary>
		public static HorizontalAlignment TranslateToHorizontalAlignment(this ContentAlignment contentAlignment)
		{
			if ((contentAlignment & AnyRight) != 0)
				return HorizontalAlignment.Right;
			else if ((contentAlignment & AnyCenter) != 0)
				return HorizontalAlignment.Center;
			return HorizontalAlignment.Left;
		}

		public static VerticalAlignment TranslateToVerticalAlignment(this ContentAlignment contentAlignment)
		{
			if ((contentAlignment & AnyBottom) != 0)
				return VerticalAlignment.Bottom;
			else if ((contentAlignment & AnyMiddle) != 0)
				return VerticalAlignment.Middle;
			return VerticalAlignment.Top;
		}

		/// <summary>
		/// Unrecognized vertical values fall to the top row and unrecognized horizontal ones to the
		/// left column.
		/// </summary>
		public static ContentAlignment TranslateToContentAlignment(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
		{
			switch (verticalAlignment)
			{
				case VerticalAlignment.Bottom:
					switch (horizontalAlignment)
					{
						case HorizontalAlignment.Right:
							return ContentAlignment.BottomRight;
						case HorizontalAlignment.Center:
							return ContentAlignment.BottomCenter;
						default:
							return ContentAlignment.BottomLeft;
					}

				case VerticalAlignment.Middle:
					switch (horizontalAlignment)
					{
						case HorizontalAlignment.Right:
							return ContentAlignment.MiddleRight;
						case HorizontalAlignment.Center:
							return ContentAlignment.MiddleCenter;
						default:
							return ContentAlignment.MiddleLeft;
					}

				default:
					switch (horizontalAlignment)
					{
						case HorizontalAlignment.Right:
							return ContentAlignment.TopRight;
						case HorizontalAlignment.Center:
							return ContentAlignment.TopCenter;
						default:
							return ContentAlignment.TopLeft;
					}
			}
		}
		/// <summary>
		/// Moves attachment outside core on the given side, space pixels away, keeping its size.
		/// Corner variants line up the shared edge; plain, Middle and Center variants center on it
		/// with truncation. Core (0,0,100,20), attachment 30x10, Right, space 4: x 104, y
		/// (20-10)/2=5. Unlisted values leave x and y at 0, so the attachment's top-left moves to
		/// the origin.
		/// </summary>
		public static Rectangle Align(Rectangle core, Rectangle attachment, AttachAlignment attachAlignment, int space)
		{
			Rectangle _core = NormalizeRectangle(core);
			Rectangle _attachment = NormalizeRectangle(attachment);

			int x = 0, y = 0;
			switch (attachAlignment)
			{
				case AttachAlignment.Bottom:
				case AttachAlignment.BottomCenter:
					y = _core.Bottom + space;
					x = _core.Left + (_core.Width - _attachment.Width) / 2;
					break;
				case AttachAlignment.BottomLeft:
					y = _core.Bottom + space;
					x = _core.Left;
					break;
				case AttachAlignment.BottomRight:
					y = _core.Bottom + space;
					x = _core.Right - _attachment.Width;
					break;
				case AttachAlignment.Left:
				case AttachAlignment.LeftMiddle:
					x = _core.Left - space - _attachment.Width;
					y = _core.Top + (_core.Height - _attachment.Height) / 2;
					break;
				case AttachAlignment.LeftTop:
					x = _core.Left - space - _attachment.Width;
					y = _core.Top;
					break;
				case AttachAlignment.LeftBottom:
					x = _core.Left - space - _attachment.Width;
					y = _core.Bottom - _attachment.Height;
					break;
				case AttachAlignment.Right:
				case AttachAlignment.RightMiddle:
					x = _core.Right + space;
					y = _core.Top + (_core.Height - _attachment.Height) / 2;
					break;
				case AttachAlignment.RightTop:
					x = _core.Right + space;
					y = _core.Top;
					break;
				case AttachAlignment.RightBottom:
					x = _core.Right + space;
					y = _core.Bottom - _attachment.Height;
					break;
				case AttachAlignment.Top:
				case AttachAlignment.TopCenter:
					y = _core.Top - space - _attachment.Height;
					x = _core.Left + (_core.Width - _attachment.Width) / 2;
					break;
				case AttachAlignment.TopLeft:
					y = _core.Top - space - _attachment.Height;
					x = _core.Left;
					break;
				case AttachAlignment.TopRight:
					y = _core.Top - space - _attachment.Height;
					x = _core.Right - _attachment.Width;
					break;
				default:
					break;
			}

			attachment.Offset(x - _attachment.Left, y - _attachment.Top);
			return attachment;
		}

		public static Point Align(Size core, Size attachment, AttachAlignment attachAlignment, int space)
		{
			return Align(new Rectangle(Point.Empty, core), new Rectangle(Point.Empty, attachment), attachAlignment, space).Location;
		}

		/// <summary>
		/// Places core and attachment as one block in outer, updating both. Generic sides are first
		/// narrowed to the corner matching alignment on the free axis, so Left with MiddleRight
		/// becomes LeftMiddle. After attaching, the union of both is aligned in outer and both move
		/// by the same step, keeping their relative placement.
		/// </summary>
		public static void Align(this Rectangle outer, ref Rectangle innerCore, ref Rectangle innerAttachment, ContentAlignment alignment, AttachAlignment attachAlignment, int space)
		{
			switch (attachAlignment)
			{
				case AttachAlignment.Bottom:
					HorizontalAlignment horizontalAlignment = TranslateToHorizontalAlignment(alignment);
					switch (horizontalAlignment)
					{
						case HorizontalAlignment.Left:
							attachAlignment = AttachAlignment.BottomLeft;
							break;
						case HorizontalAlignment.Center:
							attachAlignment = AttachAlignment.BottomCenter;
							break;
						case HorizontalAlignment.Right:
							attachAlignment = AttachAlignment.BottomRight;
							break;
						default:
							break;
					}
					break;
				case AttachAlignment.Left:
					VerticalAlignment verticalAlignment = TranslateToVerticalAlignment(alignment);
					switch (verticalAlignment)
					{
						case VerticalAlignment.Top:
							attachAlignment = AttachAlignment.LeftTop;
							break;
						case VerticalAlignment.Middle:
							attachAlignment = AttachAlignment.LeftMiddle;
							break;
						case VerticalAlignment.Bottom:
							attachAlignment = AttachAlignment.LeftBottom;
							break;
						default:
							break;
					}
					break;
				case AttachAlignment.Right:
					verticalAlignment = TranslateToVerticalAlignment(alignment);
					switch (verticalAlignment)
					{
						case VerticalAlignment.Top:
							attachAlignment = AttachAlignment.RightTop;
							break;
						case VerticalAlignment.Middle:
							attachAlignment = AttachAlignment.RightMiddle;
							break;
						case VerticalAlignment.Bottom:
							attachAlignment = AttachAlignment.RightBottom;
							break;
						default:
							break;
					}
					break;
				case AttachAlignment.Top:
					horizontalAlignment = TranslateToHorizontalAlignment(alignment);
					switch (horizontalAlignment)
					{
						case HorizontalAlignment.Left:
							attachAlignment = AttachAlignment.TopLeft;
							break;
						case HorizontalAlignment.Center:
							attachAlignment = AttachAlignment.TopCenter;
							break;
						case HorizontalAlignment.Right:
							attachAlignment = AttachAlignment.TopRight;
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}

			innerAttachment = Align(innerCore, innerAttachment, attachAlignment, space);

			Rectangle innerBounds = NormalizeRectangle(Rectangle.Union(innerCore, innerAttachment));
			Rectangle aligedBounds = Align(outer, innerBounds, alignment);

			int stepX = aligedBounds.X - innerBounds.X;
			int stepY = aligedBounds.Y - innerBounds.Y;

			innerCore.Offset(stepX, stepY);
			innerAttachment.Offset(stepX, stepY);
		}

		/// <summary>
		/// Puts shapeBounds just under hotspot, keeping its X and size. Past the screen bottom it
		/// tries just above hotspot; if that also crosses the screen top, it compares the area each
		/// spot leaves off screen and moves up only when that area is strictly smaller, so ties
		/// stay below.
		/// </summary>
		public static Rectangle Adjust(Rectangle hotspot, Rectangle shapeBounds, Rectangle screenBounds)
		{
			shapeBounds.Y = hotspot.Bottom;

			if (shapeBounds.Bottom > screenBounds.Bottom)
			{
				Rectangle aboveShapeBounds = shapeBounds;
				aboveShapeBounds.Y = hotspot.Top - aboveShapeBounds.Height;
				if (aboveShapeBounds.Top < screenBounds.Top)
				{
					Rectangle bottomInter = shapeBounds;
					bottomInter.Intersect(screenBounds);
					// Intersect yields Empty when nothing overlaps, so the whole area then counts
					// as off screen.
					int bottomIntersection = shapeBounds.Height * shapeBounds.Width - (bottomInter.Height * bottomInter.Width);

					Rectangle aboveInter = aboveShapeBounds;
					aboveInter.Intersect(screenBounds);
					int aboveIntersection = aboveShapeBounds.Height * aboveShapeBounds.Width - (aboveInter.Height * aboveInter.Width);

					if (aboveIntersection < bottomIntersection)
					{
						shapeBounds = aboveShapeBounds;
					}
				}
				else
				{
					shapeBounds = aboveShapeBounds;
				}
			}
			return shapeBounds;
		}
	}
}
