/*
 * Static geometry routines for laying out rectangles: padding them, normalizing negative sizes,
 * scaling sizes to fit or cover, and placing one rectangle inside another by a ContentAlignment or
 * beside another by an AttachAlignment. The Align overloads first normalize both rectangles, then
 * compute an offset and apply it to the caller's place rectangle, so the result keeps place's
 * size. ContentAlignment values are split into horizontal and vertical alignments through the mask
 * constants and rebuilt from them. The two-region Align uses those translations to pick a
 * corner-specific attachment before centering the pair, and Adjust decides whether a region drops
 * below or pops above an anchor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing;
using HorizontalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment;
using VerticalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment;
using AttachAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment;

	static class AlignmentHelper
	{
	    /// <summary>
	    /// Each mask ORs the three ContentAlignment flags of one column or row, so a single AND
	    /// tests that axis; left and top have no mask because they are the fallbacks in the
	    /// Translate methods.
	    /// </summary>
	    private const ContentAlignment MASK_RIGHT_ALIGNMENT = (ContentAlignment.BottomRight | ContentAlignment.MiddleRight | ContentAlignment.TopRight);
	    private const ContentAlignment MASK_CENTER_ALIGNMENT = (ContentAlignment.BottomCenter | ContentAlignment.MiddleCenter | ContentAlignment.TopCenter);
	    private const ContentAlignment MASK_BOTTOM_ALIGNMENT = (ContentAlignment.BottomCenter | ContentAlignment.BottomLeft | ContentAlignment.BottomRight);
	    private const ContentAlignment MASK_MIDDLE_ALIGNMENT = (ContentAlignment.MiddleCenter | ContentAlignment.MiddleLeft | ContentAlignment.MiddleRight);

	    /// <summary>
	    /// Grows rect outward by each padding side. DeflateRectangle is the inverse: (10,10,100,50)
	    /// deflated by 5 on all sides gives (15,15,90,40). Neither method normalizes, so padding
	    /// larger than the rectangle yields a negative width or height.
	    /// </summary>
	    public static Rectangle InflateRectangle(Rectangle rect, Padding padding)
		{
			return Rectangle.FromLTRB(rect.Left - padding.Left, rect.Top - padding.Top, rect.Right + padding.Right, rect.Bottom + padding.Bottom);
		}
		public static Rectangle DeflateRectangle(Rectangle rect, Padding padding)
		{
			return Rectangle.FromLTRB(rect.Left + padding.Left, rect.Top + padding.Top, rect.Right - padding.Right, rect.Bottom - padding.Bottom);
		}
		/// <summary>
		/// Returns an equivalent rectangle with non-negative width and height by moving the origin
		/// to the far edge; for X=50, Width=-20 the Right is 30, giving X=30, Width=20.
		/// </summary>
		public static Rectangle NormalizeRectangle(Rectangle rect)
		{
			if (rect == Rectangle.Empty)
			{
				return Rectangle.Empty;
			}

			Rectangle result = rect;
			if (rect.Width < 0)
			{
				result.X = rect.Right;
				result.Width = -rect.Width;
			}
			if (rect.Height < 0)
			{
				result.Y = rect.Bottom;
				result.Height = -rect.Height;
			}
			return result;
		}
        public static AlignedRectangle NormalizeSquare(AlignedRectangle square)
        {
            // A negative Size shifts both X and Y by Size and flips its sign, so (10,10,-4)
            // becomes (6,6,4).
            if (square.Size < 0)
            {
                return new AlignedRectangle(square.X + square.Size, square.Y + square.Size, -square.Size);
            }
            else
            {
                return square;
            }
        }

		/// <summary>
		/// Scales zoomingSize by its ratio to size on each axis. group picks the larger ratio so
		/// the result covers size; otherwise the smaller ratio is used so it fits. For size 200x100
		/// and zoomingSize 50x50 the ratios are 4 and 2, giving 200x200 with group and 100x100
		/// without.
		/// </summary>
		public static Size ZoomTo(Size size, Size zoomingSize, bool group)
		{
			// A zero axis would divide by zero, so these branches return 0 for that axis and copy
			// the other axis from size unscaled.
			if (zoomingSize.Width == 0 && zoomingSize.Height == 0)
			{
                return Size.Empty;
			}
			else if (zoomingSize.Width == 0)
			{
                return new Size(0, size.Height);
			}
			else if (zoomingSize.Height == 0)
			{
                return new Size(size.Width, 0);
			}
			else
			{
				float zoomingWidth = Math.Abs(size.Width / (float)zoomingSize.Width);
				float zoomingHeight = Math.Abs(size.Height / (float)zoomingSize.Height);
				return Zoom(zoomingSize, group ? (zoomingWidth > zoomingHeight ? zoomingWidth : zoomingHeight) : (zoomingWidth < zoomingHeight ? zoomingWidth : zoomingHeight));
			}
		}
		/// <summary>
		/// Math.Round uses round-half-to-even, so a product of 2.5 becomes 2 and 3.5 becomes 4.
		/// </summary>
		public static Size Zoom(Size size, float zoom)
		{
			return new Size((int)Math.Round((double)(size.Width * zoom)), (int)Math.Round((double)(size.Height * zoom)));
		}

		/// <summary>
		/// Positions place inside rect. x and y start as the shift that moves place's origin onto
		/// rect's, then add none, half or all of the spare width and height. With rect
		/// (0,0,100,50), a 20x10 place and MiddleCenter, the result sits at (40,20).
		/// </summary>
		public static Rectangle Align(Rectangle rect, Rectangle place, ContentAlignment align)
		{
			Rectangle normalizedRect = NormalizeRectangle(rect);
			Rectangle normalizedTarget = NormalizeRectangle(place);
			int x = normalizedRect.X - normalizedTarget.X;
			int y = normalizedRect.Y - normalizedTarget.Y;

			switch (align)
			{
				case ContentAlignment.BottomCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.TopCenter:
					// Integer division truncates, so an odd spare width puts the extra pixel on
					// the right. When place is wider, the difference is negative and place
					// overhangs both sides.
					x += (normalizedRect.Width - normalizedTarget.Width) / 2;
					break;

				case ContentAlignment.BottomRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.TopRight:
					x += (normalizedRect.Width - normalizedTarget.Width);
					break;
			}
			switch (align)
			{
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					y += (normalizedRect.Height - normalizedTarget.Height) / 2;
					break;

				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					y += (normalizedRect.Height - normalizedTarget.Height);
					break;
			}

			// The offset is applied to the incoming place rather than the normalized copy, so the
			// returned rectangle keeps place's own width and height.
			place.Offset(x, y);
			return place;
		}
		/// <summary>
		/// Works in a space anchored at the origin and returns where place's top-left lands
		/// relative to the area's top-left.
		/// </summary>
		public static Point Align(Size size, Size place, ContentAlignment align)
		{
			return Align(new Rectangle(Point.Empty, size), new Rectangle(Point.Empty, place), align).Location;
		}

		/// <summary>
		/// Right is tested before center; a value matching neither mask maps to Left.
		/// </summary>
		public static HorizontalAlignment TranslateToHorizontalAlignment(ContentAlignment align)
		{
			if ((align & MASK_RIGHT_ALIGNMENT) != 0)
			{
				return HorizontalAlignment.Right;
			}
			else if ((align & MASK_CENTER_ALIGNMENT) != 0)
			{
				return HorizontalAlignment.Center;
			}
			else
			{
				return HorizontalAlignment.Left;
			}
		}
		public static VerticalAlignment TranslateToVerticalAlignment(ContentAlignment align)
		{
			if ((align & MASK_BOTTOM_ALIGNMENT) != 0)
			{
				return VerticalAlignment.Bottom;
			}
			else if ((align & MASK_MIDDLE_ALIGNMENT) != 0)
			{
				return VerticalAlignment.Middle;
			}
			else
			{
				return VerticalAlignment.Top;
			}
		}
		/// <summary>
		/// Inverse of the two Translate methods. The vertical value picks the row and the
		/// horizontal value picks the column; any unlisted value in either falls back to Top or
		/// Left.
		/// </summary>
		public static ContentAlignment TranslateToContentAlignment(HorizontalAlignment align, VerticalAlignment vAlign)
		{
			switch (vAlign)
			{
				case VerticalAlignment.Bottom:
					switch (align)
					{
						case HorizontalAlignment.Right:
							return ContentAlignment.BottomRight;
						case HorizontalAlignment.Center:
							return ContentAlignment.BottomCenter;
					}
					return ContentAlignment.BottomLeft;

				case VerticalAlignment.Middle:
					switch (align)
					{
						case HorizontalAlignment.Right:
							return ContentAlignment.MiddleRight;
						case HorizontalAlignment.Center:
							return ContentAlignment.MiddleCenter;
					}
					return ContentAlignment.MiddleLeft;
			}

			switch (align)
			{
				case HorizontalAlignment.Right:
					return ContentAlignment.TopRight;
				case HorizontalAlignment.Center:
					return ContentAlignment.TopCenter;
			}
			return ContentAlignment.TopLeft;
		}

		/// <summary>
		/// Places place outside rect on the named side, separated by distance, with the cross axis
		/// aligned to rect's start, center or end. The bare side names behave like their center
		/// variants. With rect (0,0,100,50), a 20x10 place, Bottom and distance 4, place goes to
		/// (40,54).
		/// </summary>
		public static Rectangle Align(Rectangle rect, Rectangle place, AttachAlignment align, int distance)
		{
			Rectangle normalizedRect = NormalizeRectangle(rect);
			Rectangle normalizedTarget = NormalizeRectangle(place);
			int x = 0;
			int y = 0;

			// An AttachAlignment not listed here leaves x and y at zero, which moves place's
			// normalized corner to the origin.
			switch (align)
			{
				case AttachAlignment.Bottom:
				case AttachAlignment.BottomCenter:
					y = normalizedRect.Bottom + distance;
					x = normalizedRect.Left + (normalizedRect.Width - normalizedTarget.Width) / 2;
					break;
				case AttachAlignment.BottomLeft:
					y = normalizedRect.Bottom + distance;
					x = normalizedRect.Left;
					break;
				case AttachAlignment.BottomRight:
					y = normalizedRect.Bottom + distance;
					x = normalizedRect.Right - normalizedTarget.Width;
					break;

				case AttachAlignment.Left:
				case AttachAlignment.LeftMiddle:
					x = normalizedRect.Left - distance - normalizedTarget.Width;
					y = normalizedRect.Top + (normalizedRect.Height - normalizedTarget.Height) / 2;
					break;
				case AttachAlignment.LeftTop:
					x = normalizedRect.Left - distance - normalizedTarget.Width;
					y = normalizedRect.Top;
					break;
				case AttachAlignment.LeftBottom:
					x = normalizedRect.Left - distance - normalizedTarget.Width;
					y = normalizedRect.Bottom - normalizedTarget.Height;
					break;

				case AttachAlignment.Right:
				case AttachAlignment.RightMiddle:
					x = normalizedRect.Right + distance;
					y = normalizedRect.Top + (normalizedRect.Height - normalizedTarget.Height) / 2;
					break;
				case AttachAlignment.RightTop:
					x = normalizedRect.Right + distance;
					y = normalizedRect.Top;
					break;
				case AttachAlignment.RightBottom:
					x = normalizedRect.Right + distance;
					y = normalizedRect.Bottom - normalizedTarget.Height;
					break;

				case AttachAlignment.Top:
				case AttachAlignment.TopCenter:
					y = normalizedRect.Top - distance - normalizedTarget.Height;
					x = normalizedRect.Left + (normalizedRect.Width - normalizedTarget.Width) / 2;
					break;
				case AttachAlignment.TopLeft:
					y = normalizedRect.Top - distance - normalizedTarget.Height;
					x = normalizedRect.Left;
					break;
				case AttachAlignment.TopRight:
					y = normalizedRect.Top - distance - normalizedTarget.Height;
					x = normalizedRect.Right - normalizedTarget.Width;
					break;
			}

			// x and y are absolute targets, so the shift subtracts place's current normalized
			// corner.
			place.Offset(x - normalizedTarget.Left, y - normalizedTarget.Top);
			return place;
		}
		public static Point Align(Size size, Size place, AttachAlignment align, int distance)
		{
			return Align(new Rectangle(Point.Empty, size), new Rectangle(Point.Empty, place), align, distance).Location;
		}

		/// <summary>
		/// Lays out two regions as a group. region2 is attached to region1, then the pair's
		/// bounding box is aligned within region by align1, and both regions are shifted by the
		/// same amount so their spacing is kept.
		/// </summary>
		public static void Align(Rectangle region, ref Rectangle region1, ref Rectangle region2, ContentAlignment align1, AttachAlignment align2, int distance)
		{
			// A bare side in align2 is refined by the matching axis of align1, so Bottom with
			// TopRight becomes BottomRight; values that are already specific pass through
			// unchanged.
			switch (align2)
			{
				case AttachAlignment.Bottom:
					switch (TranslateToHorizontalAlignment(align1))
					{
						case HorizontalAlignment.Left:
							align2 = AttachAlignment.BottomLeft;
							break;
						case HorizontalAlignment.Center:
							align2 = AttachAlignment.BottomCenter;
							break;
						case HorizontalAlignment.Right:
							align2 = AttachAlignment.BottomRight;
							break;
					}
					break;
				case AttachAlignment.Left:
					switch (TranslateToVerticalAlignment(align1))
					{
						case VerticalAlignment.Top:
							align2 = AttachAlignment.LeftTop;
							break;
						case VerticalAlignment.Middle:
							align2 = AttachAlignment.LeftMiddle;
							break;
						case VerticalAlignment.Bottom:
							align2 = AttachAlignment.LeftBottom;
							break;
					}
					break;
				case AttachAlignment.Right:
					switch (TranslateToVerticalAlignment(align1))
					{
						case VerticalAlignment.Top:
							align2 = AttachAlignment.RightTop;
							break;
						case VerticalAlignment.Middle:
							align2 = AttachAlignment.RightMiddle;
							break;
						case VerticalAlignment.Bottom:
							align2 = AttachAlignment.RightBottom;
							break;
					}
					break;
				case AttachAlignment.Top:
					switch (TranslateToHorizontalAlignment(align1))
					{
						case HorizontalAlignment.Left:
							align2 = AttachAlignment.TopLeft;
							break;
						case HorizontalAlignment.Center:
							align2 = AttachAlignment.TopCenter;
							break;
						case HorizontalAlignment.Right:
							align2 = AttachAlignment.TopRight;
							break;
					}
					break;

            }

			// Worked case: region (0,0,200,100), region1 50x20 and region2 30x10 both at the
			// origin, MiddleCenter, Bottom, distance 5. region2 goes to (10,25) and the union is
			// (0,0,50,35). Centering the union gives a shift of (75,32), leaving region1 at
			// (75,32) and region2 at (85,57).
			region2 = Align(region1, region2, align2, distance);
	        // The union must be taken after region2 is attached, since its box drives the whole
	        // shift.
	        Rectangle region1AndRegion2 = NormalizeRectangle(Rectangle.Union(region1, region2));
			Rectangle region1AfterAligned = Align(region, region1AndRegion2, align1);

			int x = region1AfterAligned.X - region1AndRegion2.X;
			int y = region1AfterAligned.Y - region1AndRegion2.Y;
			region1.Offset(x, y);
			region2.Offset(x, y);
		}
		/// <summary>
		/// By default, region is placed directly below rect. If that overflows validArea's bottom
		/// and the spot above overflows its top, the two overflow areas are compared to choose a
		/// position. If the spot above fits, region is placed above rect.
		/// </summary>
		public static Rectangle Adjust(Rectangle rect, Rectangle region, Rectangle validArea)
		{
			// Only Y is changed; X comes from the caller's region.
			region.Y = rect.Bottom;
			if (region.Bottom > validArea.Bottom)
			{
				Rectangle above = region;
				above.Y = rect.Top - above.Height;
				if (above.Top < validArea.Top)
				{
					// Overflow is each candidate's area outside validArea: full area minus the
					// intersected area, which Intersect makes empty when there is no overlap.
					Rectangle s1 = region;
					s1.Intersect(validArea);
					int v1 = region.Height * region.Width - s1.Height * s1.Width;

					Rectangle s2 = above;
					s2.Intersect(validArea);
					int v2 = above.Height * above.Width - s2.Height * s2.Width;

					// The strict comparison keeps the position below on a tie.
					if (v2 < v1)
					{
						region = above;
					}
				}
				else
				{
					region = above;
				}
			}
			return region;
		}
	}
