/*
 * Computes pixel offsets for placing one box inside another, and for laying out a content box
 * beside an attachment box with a 3-pixel gutter between them. The Regular overloads build the
 * pair with BuildRectangles, align the smaller box across the pair with AdjustAttachments, then
 * move both as one block inside the target. FixAttachment and ExcludeAttachment work the other
 * way, using RemoveAttachment to cut an attachment strip off an existing rectangle. All members
 * are static and keep no state.
 */
using System;
using System.Drawing;
using GrapeCity.Win.Calendar;

namespace GrapeCity.Win.Drawing {

	#region class Alignmentor
	internal sealed class Alignmentor {

		#region Constant fields
		private const int GUTTER_SIZE	      = 3;     // 3 pixel space buffer between Thumb and SystemArrow

		internal const int LEFT_ALIGN         = 0;
		internal const int TOP_ALIGN          = 1;
		internal const int RIGHT_ALIGN        = 2;
		internal const int BOTTOM_ALIGN       = 3;

		private const int LEFTRIGHT           = 0;
		private const int TOPBOTTOM           = 1;

		private const float ARROWWIDTH_PERCENTAGE  = 0.311F;
		private const float ARROWWIDTH1_PERCENTAGE = 0.336F;
		private const float ARROWOFFSET1_PERCENTAGE= 0.4714F;
		private const float ARROWOFFSET2_PERCENTAGE= 0.689F;
		private const float ARROWOFFSET3_PERCENTAGE= 0.747F;
		#endregion

		#region Regular
		/// <summary>
		/// An alignment value of 1 puts inner at the far edge, 2 centres it by halving the spare
		/// space, and any other value gives 0. Example: outer 100x20, inner 30x10, horz 2, vert 1
		/// gives (35, 10).
		/// </summary>
		public static Point Regular(Size outer, Size inner, int horzAlign, int vertAlign) {
			int x = 0, y = 0;

			switch (vertAlign) {
				case 1: y = outer.Height - inner.Height;  break;
				case 2: y = (outer.Height - inner.Height) >> 1;  break;  // Middle align;
			}

			switch (horzAlign) {
				case 1: x = outer.Width - inner.Width;  break;
				case 2: x = (outer.Width - inner.Width) >> 1;  break;    // Middle align;
			}

			return new Point(x, y);
		}

		public static Rectangle [] Regular(Rectangle rect, Size leftLayout, Size rightLayout, TextFormat tf) {
			return Regular(rect, leftLayout, (int) tf.AlignHorizontal, (int) tf.AlignVertical, rightLayout, (int) tf.AttachAlignment);
		}

		/// <summary>
		/// Index 0 of the result always has rightLayout's size and index 1 has leftLayout's.
		/// rightLayout's box lies on the side named by the low two bits of attachAlign.
		/// </summary>
		public static Rectangle [] Regular(Rectangle rect, Size leftLayout, int horzAlign, int vertAlign,  Size rightLayout, int attachAlign) {
			int leftRightAlign = (attachAlign & 0x03);        //  0000 0011
			// Only bits 4 and 5 survive the mask and shift, giving 0 to 3 for aligning the smaller
			// box.
			int topBottomAlign = (attachAlign & 0x38) >> 4;   //  0011 1000

			Rectangle [] areas = BuildRectangles(leftLayout, rightLayout, leftRightAlign);
			areas = AdjustAttachments(areas[0], areas[1], (leftRightAlign%2==0), topBottomAlign);
			Rectangle union = Rectangle.Union(areas[0], areas[1]);

			// Area's Location + Middle + Horizontal
			Point pt = Regular(rect.Size, union.Size, horzAlign, vertAlign); 
			pt.Offset(rect.X, rect.Y);
		
			// For right and bottom, BuildRectangles placed rightLayout's box second, so the swap
			// below keeps it at index 0.
			areas[0].Offset(pt);
			areas[1].Offset(pt);
			
			// Text and Image
			if (leftRightAlign < 2)   return areas;
			else                      return (new Rectangle [] { areas[1], areas[0] });
		}
		#endregion Regular
		
		#region Percentage
		// Middle_Middle : 0.5F, 0.5F
		public static Point Percentage(Size outer, Size inner, int alignType, float h_percent, float v_percent) {
			// Both offsets use the width less 2 as the span. Example: outer 20x20 and inner 6x6 at
			// 0.5 give horz = vert = 7, and LEFT_ALIGN mirrors x to 20-13 = 7. An unknown
			// alignType returns Point.Empty.
			Point p = Point.Empty;

			float boundWidth = outer.Width - 2;

			int horz = (int) ((boundWidth - inner.Width) * h_percent) + 1;
			int vert = (int) ((boundWidth - inner.Height) * v_percent) + 1;

			switch (alignType) {
				case LEFT_ALIGN   : p = new Point(outer.Width-(horz+inner.Width), vert);  break;
				case TOP_ALIGN    : p = new Point(horz, outer.Height-(vert+inner.Height)); break;
				case RIGHT_ALIGN  :  p = new Point(horz, vert);  break;
				case BOTTOM_ALIGN :  p = new Point(horz, vert);  break;
			}				

			return p;
		}
		#endregion Percentage

		#region SystemArrow
		/// <summary>
		/// The width is at least 1 and uses the larger fraction when the span is 6 or less.
		/// Example: outer width 17 gives span 15, width 4, offset1 9 and offset2 11, so RIGHT_ALIGN
		/// yields (7, 5). LEFT_ALIGN recomputes offset2 as 12 and yields (5, 5).
		/// </summary>
		public static Point SystemArrow(Size outer, int thisbar) {
			Point p = Point.Empty;
			float boundWidth = outer.Width - 2;

			int width  = (int) Math.Max(1.0F, boundWidth * ((boundWidth <= 6) ? ARROWWIDTH1_PERCENTAGE : ARROWWIDTH_PERCENTAGE));
			int offset1 = (int) (boundWidth * ARROWOFFSET1_PERCENTAGE) + 2;
			int offset2 = (int) (boundWidth * ARROWOFFSET2_PERCENTAGE) + 1;

			switch (thisbar) {
				case LEFT_ALIGN:
					offset2 = (int) (boundWidth * ARROWOFFSET3_PERCENTAGE) + 1;
					p = new Point(outer.Width - offset2, offset1 - width); 
					break;
				case TOP_ALIGN:
					p = new Point(offset1 - width, outer.Height - offset2); 
					break;
				case RIGHT_ALIGN:
					p = new Point(offset2 - width, offset1 - width); 
					break;
				case BOTTOM_ALIGN:
					p = new Point(offset1 - width, offset2 - width); 
					break;
			}

			return p;
		}			

		#region FixAttachment

		/// <summary>
		/// Returns the attachment strip at index 0 and the content box at index 1. Each is moved
		/// within its slot and then shrunk to its layout size; an empty slot stays empty.
		/// </summary>
		public static Rectangle [] FixAttachment(Rectangle inner, Size innerLayout, int horzAlign, int vertAlign, Size outerLayout, int attachAlign) {
			int leftRightAlign = (attachAlign & 0x03);        //  0000 0011
			int topBottomAlign = (attachAlign & 0x38) >> 4;   //  0011 1000

			Rectangle [] areas = RemoveAttachment(inner, outerLayout, leftRightAlign);

			// resize
			if (!areas[0].IsEmpty) {
				// Even side values align vertically, odd ones horizontally, mirroring
				// AdjustAttachments.
				if (leftRightAlign%2 == 0)     areas[0].Offset(Regular(areas[0].Size, outerLayout, LEFT_ALIGN, topBottomAlign));
				else		                   areas[0].Offset(Regular(areas[0].Size, outerLayout, topBottomAlign, LEFT_ALIGN));

				areas[0].Size = outerLayout;
			}

			// re-align
			if (!areas[1].IsEmpty) {
				areas[1].Offset(Regular(areas[1].Size, innerLayout, horzAlign, vertAlign));
				areas[1].Size = innerLayout;
			}

			return areas;
		}
		#endregion FixAttachment
		#endregion SystemArrow

		#region Gerneral Utilities
		#region RemoveAttachment
		/// <summary>
		/// Index 0 is a strip of outerLayout's width (codes 0, 2) or height (1, 3) on the named
		/// side, and index 1 is the rest past a 3-pixel gutter. Example: inner (0,0,100,20) with a
		/// 16x16 layout and LEFT_ALIGN gives (0,0,16,20) and (19,0,81,20). An empty inner gives two
		/// empty boxes; an empty outerLayout gives an empty strip and all of inner.
		/// </summary>
		public static Rectangle [] RemoveAttachment(Rectangle inner, Size outerLayout, int leftRightAlign) {
			Rectangle [] areas = new Rectangle[2];

			// invalid drawing area
			if (!inner.IsEmpty) {
				// exist second region
				if (!outerLayout.IsEmpty) {
					areas[0] = areas[1] = inner;
	
					// left-right align or top/bottom align
					switch (leftRightAlign) {
						case LEFT_ALIGN   : areas[0].Width  = outerLayout.Width;  
											areas[1].Width -= outerLayout.Width + GUTTER_SIZE;  
											areas[1].X = areas[0].Right + GUTTER_SIZE;     break;
						case TOP_ALIGN    : areas[0].Height = outerLayout.Height; 
											areas[1].Height-= outerLayout.Height + GUTTER_SIZE; 
											areas[1].Y = areas[0].Bottom + GUTTER_SIZE;    break;
						case RIGHT_ALIGN  : areas[0].Width  = outerLayout.Width;
											areas[1].Width -= outerLayout.Width + GUTTER_SIZE; 
											// The rest is shrunk first because the strip is placed
											// from its new right edge.
											areas[0].X = areas[1].Right + GUTTER_SIZE;      break;
						case BOTTOM_ALIGN : areas[0].Height = outerLayout.Height; 
											areas[1].Height -= outerLayout.Height + GUTTER_SIZE; 
											areas[0].Y = areas[1].Bottom + GUTTER_SIZE;     break;
					}

					// if inner's size is negative or inner's region left area is overflow
					if ((areas[1].Width  < 0) || (areas[1].Height < 0))  areas[1] = Rectangle.Empty;
				} else {
					// in case of one region
					areas[1] = inner;
				}
			}

			return areas;
		}	// RemoveAttachment
		#endregion RemoveAttachment

		#region ExcludeAttachment
		// Use: SelectorEditor
		public static Rectangle ExcludeAttachment(Rectangle inner, Size outerLayout, AttachAlignment attachAlign) {
			// Returns only the content box, reading the enum's low two bits as the side code.
			Rectangle [] areas = RemoveAttachment(inner, outerLayout, ((int) attachAlign & 0x03));
			
			return (areas == null) ? Rectangle.Empty : areas[1];
		}
		#endregion ExcludeAttachment

		/// <summary>
		/// Moves whichever box is smaller across the layout direction inside the union's extent,
		/// vertically when horz is true; ties pick index 1. Example: l (0,0,16,16), r (19,0,40,10),
		/// horz and align 2 move r by (0,3).
		/// </summary>
		private static Rectangle [] AdjustAttachments(Rectangle l, Rectangle r, bool horz, int align) {
			Rectangle union = Rectangle.Union(l, r);

			Rectangle [] rect = new Rectangle[] { l, r };
			int smallIndex = (rect[0].Height < rect[1].Height) ? 0 : 1; 
			int shortIndex = (rect[0].Width < rect[1].Width) ? 0 : 1; 

			Rectangle bound = Rectangle.Empty;

			if (horz) {
				bound = new Rectangle(rect[smallIndex].Location, new Size(rect[smallIndex].Width, union.Height));
				rect[smallIndex].Offset(Regular(bound.Size, rect[smallIndex].Size, LEFT_ALIGN, align));
			} else {
				bound = new Rectangle(rect[shortIndex].Location, new Size(union.Width, rect[shortIndex].Height));
				rect[shortIndex].Offset(Regular(bound.Size, rect[shortIndex].Size, align, LEFT_ALIGN));
			}

			return rect;
		}

		private static Rectangle [] BuildRectangles(Size leftLayout, Size rightLayout, int leftRightAlign) {
			Rectangle [] areas = new Rectangle[2];
			// The gutter is added only when both sizes are non-zero in that direction. Example:
			// LEFT_ALIGN with rightLayout 16x16 and leftLayout 40x10 gives (0,0,16,16) and
			// (19,0,40,10).
			int WT = (leftLayout.Width  == 0 || rightLayout.Width  == 0) ? 0 : GUTTER_SIZE;
			int HT = (leftLayout.Height == 0 || rightLayout.Height == 0) ? 0 : GUTTER_SIZE;


			switch (leftRightAlign) {
				case LEFT_ALIGN  : areas[0].Size = rightLayout;             
								   areas[1].Offset(rightLayout.Width + WT, 0);  
								   areas[1].Size = leftLayout;	           break;
				case RIGHT_ALIGN : areas[0].Size = leftLayout;
								   areas[1].Offset(leftLayout.Width + WT, 0);  
								   areas[1].Size = rightLayout;	           break;
				case TOP_ALIGN   : areas[0].Size = rightLayout;             
								   areas[1].Offset(0, rightLayout.Height+HT);   
								   areas[1].Size = leftLayout;	           break;
				case BOTTOM_ALIGN: areas[0].Size = leftLayout;            
								   areas[1].Offset(0, leftLayout.Height+HT);  
								   areas[1].Size = rightLayout;	           break;
			}
			
			return areas;
		}
		#endregion Gerneral Utilities

	}	// class
	#endregion
}		// namespace
