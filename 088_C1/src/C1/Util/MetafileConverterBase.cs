/*
 * Converts Windows metafiles into calls on abstract drawing primitives that a subclass implements.
 * Render first normalizes the input: plain EMF passes through, EMF+ passes through when
 * parseEmfPlus is true, and other formats are re-recorded as EMF. It then sends each record to
 * EmfPlusRecordTransform, which decodes the bytes and updates shared state: GDI handle and EMF+
 * object tables, current pen, brush, font and text colors, current point, world transform and a
 * ClipRegion. Coordinates go through ConvertPoint, which applies the EMF+ transform and page unit,
 * replays GDI mapping on a reference DC via LPtoDP, then scales to points, so mapping and
 * save/restore records must be replayed in record order.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel;

namespace C1.Util
{
	/// <summary>
	/// The base class for creating metafile converters.
	/// </summary>
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	internal abstract class MetafileConverterBase : IDisposable
	{
#region Enumerations.

		/// <summary>
		/// Specifies part of polygons located inside/outside/bordering another polygon
		/// </summary>
		public enum Side : byte
		{
			/// <summary>
			/// The resulting polygons include parts that are outside another polygon.
			/// </summary>
			Out = 0,

			/// <summary>
			/// The resulting polygons include parts that are inside another polygon.
			/// </summary>
			In = 1,

			/// <summary>
			/// The resulting polygons include parts that are border or another polygon.
			/// </summary>
			Container = 2,

			/// <summary>
			/// The resulting polygons include parts that are inside within one polygon and outside another polygon
			/// </summary>
			Xor = 3
		}

#endregion

#region GDI+ API declarations.

		/// <summary>
		/// GDI entry points applied to the reference device context in m_hdcXform; mapping and
		/// world-transform records are replayed through them so that LPtoDP in ConvertPoint maps
		/// logical coordinates with the same DC state the metafile built up.
		/// </summary>
		[DllImport("GDI32.DLL", EntryPoint = "SaveDC")] private static extern IntPtr SaveDC(IntPtr hdc);
		[DllImport("GDI32.DLL", EntryPoint = "RestoreDC")] private static extern IntPtr RestoreDC(IntPtr hdc, Int32 savedDC);

		[DllImport("GDI32.DLL", EntryPoint = "GetTextAlign")] private static extern Int32 GetTextAlign(IntPtr hdc);
		[DllImport("GDI32.DLL", EntryPoint = "GetTextColor")] private static extern Int32 GetTextColor(IntPtr hdc);
		[DllImport("GDI32.DLL", EntryPoint = "GetBkColor")]	 private static extern Int32 GetBkColor(IntPtr hdc);

		[DllImport("GDI32.DLL", EntryPoint = "SetTextAlign")] private static extern Int32 SetTextAlign(IntPtr hdc, Int32 fMode);
		[DllImport("GDI32.DLL", EntryPoint = "SetTextColor")] private static extern Int32 SetTextColor(IntPtr hdc, Int32 crColor);
		[DllImport("GDI32.DLL", EntryPoint = "SetBkColor")]	  private static extern Int32 SetBkColor(IntPtr hdc, Int32 crColor);

		[DllImport("GDI32.DLL", EntryPoint = "SetWorldTransform")] private static extern IntPtr SetWorldTransform(IntPtr hdc, float[] xForm);
		[DllImport("GDI32.DLL", EntryPoint = "ModifyWorldTransform")] private static extern IntPtr ModifyWorldTransform(IntPtr hdc, float[] xForm, int iMode);

		[DllImport("GDI32.DLL", EntryPoint = "SetGraphicsMode")] private static extern IntPtr SetGraphicsMode(IntPtr hdc, Int32 gMode);
		[DllImport("GDI32.DLL", EntryPoint = "GetGraphicsMode")] private static extern Int32 GetGraphicsMode(IntPtr hdc);

		[DllImport("GDI32.DLL", EntryPoint = "ScaleViewportExtEx")] private static extern IntPtr ScaleViewportExtEx(IntPtr hdc, Int32 xn, Int32 xd, Int32 yn, Int32 yd, IntPtr sze);
		[DllImport("GDI32.DLL", EntryPoint = "ScaleWindowExtEx")] private static extern IntPtr ScaleWindowExtEx(IntPtr hdc, Int32 xn, Int32 xd, Int32 yn, Int32 yd, IntPtr sze);
		[DllImport("GDI32.DLL", EntryPoint = "SetViewportExtEx")] private static extern IntPtr SetViewportExtEx(IntPtr hdc, Int32 XExtent, Int32 YExtent, IntPtr lpSize);
		[DllImport("GDI32.DLL", EntryPoint = "SetWindowExtEx")] private static extern IntPtr SetWindowExtEx(IntPtr hdc, Int32 XExtent, Int32 YExtent, IntPtr lpSize);
		[DllImport("GDI32.DLL", EntryPoint = "SetViewportOrgEx")] private static extern IntPtr SetViewportOrgEx(IntPtr hdc, Int32 X, Int32 Y, IntPtr lpPoint);
		[DllImport("GDI32.DLL", EntryPoint = "SetWindowOrgEx")] private static extern IntPtr SetWindowOrgEx(IntPtr hdc, Int32 X, Int32 Y, IntPtr lpPoint);

		[DllImport("GDI32.DLL", EntryPoint = "SetMapMode")] private static extern IntPtr SetMapMode(IntPtr hdc, Int32 fnMapMode);

		/// <summary>
		/// Declared with a single Point by reference, so each call converts one point; ConvertPoint
		/// passes a count of 1.
		/// </summary>
		[DllImport("GDI32.DLL", EntryPoint = "LPtoDP")] private static extern IntPtr lPtoDP(IntPtr hdc, ref System.Drawing.Point lpPoints, int nCount);

#endregion GDI+ API declarations.

#region GDI+ API constants.

		/// <summary>
		/// Option bits of the text-output records, tested in EmfSmallTextOut and EmfExtTextOut to
		/// decide rectangle presence, character width, opaque fill and clipping.
		/// </summary>
		protected const int ETO_OPAQUE							= 0x0002;
		protected const int ETO_CLIPPED							= 0x0004;
		protected const int ETO_NO_RECT							= 0x0100;
		protected const int ETO_SMALL_CHARS						= 0x0200;
		protected const int ETO_PDY								= 0x2000;
		protected const int ETO_GLYPH_INDEX						= 0x0010;
		protected const int ETO_RTLREADING						= 0x0080;
		protected const int ETO_NUMERICSLOCAL					= 0x0400;
		protected const int ETO_NUMERICSLATIN					= 0x0800;
		protected const int ETO_IGNORELANGUAGE					= 0x1000;
		
		/// <summary>
		/// Background modes and text-alignment flags; TA_UPDATECP is the flag tested here, and it
		/// makes extended text start at the current position.
		/// </summary>
		protected const int TRANSPARENT							= 1;
		protected const int OPAQUE								= 2;
		protected const int TA_LEFT								= 0;
		protected const int TA_TOP								= 0;
		protected const int TA_UPDATECP							= 1;
		protected const int TA_RIGHT							= 2;
		protected const int TA_CENTER							= 6;
		protected const int TA_BOTTOM							= 8;
		protected const int TA_BASELINE							= 24;

		/// <summary>
		/// Pen style word layout as decoded by CreatePen: the low nibble (PS_STYLE_MASK) picks the
		/// dash kind, bits 8-11 the end cap, bits 12-15 the join. PS_ENDCAP_MASK also serves
		/// elsewhere as a plain mask for bits 8-11 of EMF+ record flags.
		/// </summary>
		protected const int PS_SOLID							= 0;
		protected const int PS_DASH								= 1;
		protected const int PS_DOT								= 2;
		protected const int PS_DASHDOT							= 3;
		protected const int PS_DASHDOTDOT						= 4;
		protected const int PS_NULL								= 5;
		protected const int PS_USERSTYLE						= 7;
		protected const int PS_STYLE_MASK						= 0x0000000F;
		protected const int BS_NULL								= 1;

		protected const int PS_ENDCAP_ROUND						= 0x00000000;
		protected const int PS_ENDCAP_SQUARE					= 0x00000100;
		protected const int PS_ENDCAP_FLAT						= 0x00000200;
		protected const int PS_ENDCAP_MASK						= 0x00000F00;

		protected const int PS_JOIN_ROUND						= 0x00000000;
		protected const int PS_JOIN_BEVEL						= 0x00001000;
		protected const int PS_JOIN_MITER						= 0x00002000;
		protected const int PS_JOIN_MASK						= 0x0000F000;

		protected const int PS_COSMETIC							= 0x00000000;
		protected const int PS_GEOMETRIC						= 0x00010000;
		protected const int PS_TYPE_MASK						= 0x000F0000;

		/// <summary>
		/// Weight at or above which a logical font is given FontStyle.Bold.
		/// </summary>
		protected const int FW_BOLD								= 700;

		/// <summary>
		/// GM_ADVANCED is set on the reference DC at the start of Render so that world transforms
		/// replayed on it take effect in LPtoDP.
		/// </summary>
		protected const int GM_COMPATIBLE						= 1;
		protected const int GM_ADVANCED							= 2;

		/// <summary>
		/// Compared with the value of an EmfSetArcDirection record to set m_clockWiseArcs.
		/// </summary>
		protected const int AD_COUNTERCLOCKWISE					= 1;
		protected const int AD_CLOCKWISE						= 2;

		/// <summary>
		/// ALTERNATE matches the value 1 tested in the EmfSetPolyFillMode handler.
		/// </summary>
		protected const int ALTERNATE							= 1;
		protected const int WINDING								= 2;

		/// <summary>
		/// Raster operation codes; in this class SRCCOPY, SRCPAINT, PATCOPY and PATINVERT select a
		/// code path in the blit handlers.
		/// </summary>
		protected const int SRCCOPY								= 0x00CC0020; /* dest = source                   */
		protected const int SRCPAINT							= 0x00EE0086; /* dest = source OR dest           */
		protected const int SRCAND								= 0x008800C6; /* dest = source AND dest          */
		protected const int SRCINVERT							= 0x00660046; /* dest = source XOR dest          */
		protected const int SRCERASE							= 0x00440328; /* dest = source AND (NOT dest )   */
		protected const int NOTSRCCOPY							= 0x00330008; /* dest = (NOT source)             */
		protected const int NOTSRCERASE							= 0x001100A6; /* dest = (NOT src) AND (NOT dest) */
		protected const int MERGECOPY							= 0x00C000CA; /* dest = (source AND pattern)     */
		protected const int MERGEPAINT							= 0x00BB0226; /* dest = (NOT source) OR dest     */
		protected const int PATCOPY								= 0x00F00021; /* dest = pattern                  */
		protected const int PATPAINT							= 0x00FB0A09; /* dest = DPSnoo                   */
		protected const int PATINVERT							= 0x005A0049; /* dest = pattern XOR dest         */
		protected const int DSTINVERT							= 0x00550009; /* dest = (NOT dest)               */
		protected const int BLACKNESS							= 0x00000042; /* dest = BLACK                    */
		protected const int WHITENESS							= 0x00FF0062; /* dest = WHITE                    */

#endregion GDI+ API constants.

#region Nested types.

		/// <summary>
		/// Holds the current clip as a GDI+ Region, where a null region means no clip is set. Each
		/// combining method checks that state: with a region present it combines in place,
		/// otherwise it falls back to Replace with the operand. Every Replace stores a freshly
		/// built Region, so later changes to the operand do not reach this clip. Static helpers
		/// turn rectangles and region scans into polygons and test points against polygons.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public class ClipRegion
		{
			/// <summary>
			/// Null means unclipped; IsEmpty reports exactly this null state, not geometric
			/// emptiness of the region.
			/// </summary>
			private Region m_clipRegion;

			public ClipRegion()
			{
				this.m_clipRegion = null;
			}

			/// <summary>
			/// Copies the other clip through its serialized region data; a null or unset other
			/// clears this clip.
			/// </summary>
			public void Replace(MetafileConverterBase.ClipRegion other)
			{
				if (other != null && !other.IsEmpty)
					this.m_clipRegion = new Region(other.m_clipRegion.GetRegionData());
				else
					this.m_clipRegion = null;
			}

			/// <summary>
			/// RectangleF.Empty clears the clip rather than clipping everything away.
			/// </summary>
			public void Replace(RectangleF rect)
			{
				if (rect != RectangleF.Empty)
					this.m_clipRegion = new Region(rect);
				else
					this.m_clipRegion = null;
			}

			/// <summary>
			/// Two or fewer points cannot enclose an area, so they clear the clip; otherwise the
			/// points become a line-path region through CreateRegion.
			/// </summary>
			public void Replace(PointF[] points)
			{
				if (points != null && points.Length > 2)
					this.m_clipRegion = CreateRegion(points);
				else
					this.m_clipRegion = null;
			}

			/// <summary>
			/// A null path clears the clip; otherwise a new Region is built from the path.
			/// </summary>
			public void Replace(GraphicsPath path)
			{
				if (path != null)
					this.m_clipRegion = new Region(path);
				else
					this.m_clipRegion = null;
			}

			/// <summary>
			/// Copies through region data so this clip and the caller's region can be changed or
			/// disposed independently.
			/// </summary>
			public void Replace(Region region)
			{
				if (region != null)
					this.m_clipRegion = new Region(region.GetRegionData());
				else
					this.m_clipRegion = null;
			}

			/// <summary>
			/// With no clip set the other clip is copied in, since intersecting an unclipped area
			/// with a shape leaves just that shape.
			/// </summary>
			public void Intersect(MetafileConverterBase.ClipRegion other)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Intersect(other.m_clipRegion);
				else
					this.Replace(other);
			}

			public void Intersect(RectangleF rect)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Intersect(rect);
				else
					this.Replace(rect);
			}

			public void Intersect(PointF[] points)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Intersect(CreateRegion(points));
				else
					this.Replace(points);
			}

			public void Intersect(GraphicsPath path)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Intersect(path);
				else
					this.Replace(path);
			}

			public void Intersect(Region region)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Intersect(region);
				else
					this.Replace(region);
			}

			/// <summary>
			/// Combines by Region.Complement, which keeps the part of the operand lying outside the
			/// current clip; the EMF+ clip handlers route CombineMode.Complement here.
			/// </summary>
			public void Add(MetafileConverterBase.ClipRegion other)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Complement(other.m_clipRegion);
				else
					this.Replace(other);
			}

			public void Add(RectangleF rect)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Complement(rect);
				else
					this.Replace(rect);
			}

			public void Add(PointF[] points)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Complement(CreateRegion(points));
				else
					this.Replace(points);
			}

			public void Add(GraphicsPath path)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Complement(path);
				else
					this.Replace(path);
			}

			public void Add(Region region)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Complement(region);
				else
					this.Replace(region);
			}

			/// <summary>
			/// Removes the operand's area from the current clip when a clip is set.
			/// </summary>
			public void Exclude(MetafileConverterBase.ClipRegion other)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Exclude(other.m_clipRegion);
				else
					this.Replace(other);
			}

			public void Exclude(RectangleF rect)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Exclude(rect);
				else
					this.Replace(rect);
			}

			public void Exclude(PointF[] points)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Exclude(CreateRegion(points));
				else
					this.Replace(points);
			}

			public void Exclude(GraphicsPath path)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Exclude(path);
				else
					this.Replace(path);
			}

			public void Exclude(Region region)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Exclude(region);
				else
					this.Replace(region);
			}

			/// <summary>
			/// Adds the operand's area to the current clip when a clip is set.
			/// </summary>
			public void Union(MetafileConverterBase.ClipRegion other)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Union(other.m_clipRegion);
				else
					this.Replace(other);
			}

			public void Union(RectangleF rect)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Union(rect);
				else
					this.Replace(rect);
			}

			public void Union(PointF[] points)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Union(CreateRegion(points));
				else
					this.Replace(points);
			}

			public void Union(GraphicsPath path)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Union(path);
				else
					this.Replace(path);
			}

			public void Union(Region region)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Union(region);
				else
					this.Replace(region);
			}

			/// <summary>
			/// Keeps the areas covered by exactly one of the current clip and the operand when a
			/// clip is set.
			/// </summary>
			public void Xor(MetafileConverterBase.ClipRegion other)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Xor(other.m_clipRegion);
				else
					this.Replace(other);
			}

			public void Xor(RectangleF rect)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Xor(rect);
				else
					this.Replace(rect);
			}

			public void Xor(PointF[] points)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Xor(CreateRegion(points));
				else
					this.Replace(points);
			}

			public void Xor(GraphicsPath path)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Xor(path);
				else
					this.Replace(path);
			}

			public void Xor(Region region)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Xor(region);
				else
					this.Replace(region);
			}

			/// <summary>
			/// Transform and Translate do nothing while no clip is set, so an unset clip stays
			/// unset.
			/// </summary>
			public void Transform(Matrix matrix)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Transform(matrix);
			}

			public void Translate(float dx, float dy)
			{
				if (this.m_clipRegion != null)
					this.m_clipRegion.Translate(dx, dy);
			}

			/// <summary>
			/// Disposes the GDI+ region before dropping it, returning to the unset state used by
			/// EMF+ ResetClip and by EMF clip resets.
			/// </summary>
			public void Reset()
			{
				if (this.m_clipRegion != null)
				{
					this.m_clipRegion.Dispose();
					this.m_clipRegion = null;
				}
			}

			public bool IsEmpty => this.m_clipRegion == null;

			/// <summary>
			/// Reports the clip as a rectangle only when the region splits into exactly one scan
			/// rectangle under the identity matrix; multi-band regions, or no clip, give
			/// RectangleF.Empty. Example: (0,0,10,10) united with (20,0,10,10) has two scans and
			/// returns Empty.
			/// </summary>
			public RectangleF Rectangle
			{
				get
				{
					if (this.m_clipRegion != null)
					{
						Matrix matrix = new Matrix();
						RectangleF[] rectArray = this.m_clipRegion.GetRegionScans(matrix);
						if (rectArray.Length == 1)
							return rectArray[0];
					}
					return RectangleF.Empty;
				}
				// Setting RectangleF.Empty clears the clip; any other value replaces the whole
				// region with that rectangle.
				set
				{
					this.m_clipRegion = value != RectangleF.Empty ? new Region(value) : (Region) null;
				}
			}

			/// <summary>
			/// Approximates the clip as one polygon by passing its scan rectangles to the static
			/// GetPoints; with no clip the result is an empty array, which text handlers test to
			/// fall back to other clip sources.
			/// </summary>
			public PointF[] GetPoints()
			{
				if (this.m_clipRegion != null)
				{
					Matrix identity = new Matrix();
					return GetPoints(this.m_clipRegion.GetRegionScans(identity));
				}
				return new PointF[0];
			}

			internal static bool IsRect(PointF[] pts)
			{
				RectangleF bounds;
				return IsRect(pts, out bounds);
			}

			/// <summary>
			/// Treats the first four points as corners in order and accepts them when the box
			/// spanned by diagonal 0-2 equals the box spanned by diagonal 1-3 and is not empty; the
			/// count must be a multiple of four, though only four points are inspected. Example:
			/// (0,0),(10,0),(10,5),(0,5) gives (0,0,10,5) from both diagonals, so it returns true
			/// with those bounds.
			/// </summary>
			internal static bool IsRect(PointF[] pts, out RectangleF bounds)
			{
				bounds = RectangleF.Empty;
				if (pts.Length % 4 != 0)
					return false;
				RectangleF rect1 = new RectangleF(Math.Min(pts[0].X, pts[2].X), Math.Min(pts[0].Y, pts[2].Y), Math.Abs(pts[0].X - pts[2].X), Math.Abs(pts[0].Y - pts[2].Y));
				RectangleF rect2 = new RectangleF(Math.Min(pts[1].X, pts[3].X), Math.Min(pts[1].Y, pts[3].Y), Math.Abs(pts[1].X - pts[3].X), Math.Abs(pts[1].Y - pts[3].Y));
				if (rect1.IsEmpty || !rect1.Equals(rect2))
					return false;
				bounds = rect1;
				return true;
			}

			/// <summary>
			/// Corners run from top-left to top-right, bottom-right and bottom-left, the order
			/// IsRect expects.
			/// </summary>
			internal static PointF[] RectToPoints(RectangleF rect)
			{
				return new PointF[4]
				{
					new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom)
				};
			}

			/// <summary>
			/// Builds an outline polygon from scan rectangles. The vertical middle of their
			/// combined extent decides which corners count: a rectangle starting in the upper half
			/// contributes its two top corners, one ending in the lower half its two bottom
			/// corners, so a rectangle spanning the middle gives all four. The walk then starts at
			/// the first corner and repeatedly moves to the nearest remaining corner, a greedy
			/// ordering rather than a true contour trace.
			/// </summary>
			internal static PointF[] GetPoints(RectangleF[] rects)
			{
				List<PointF> corners = new List<PointF>();
				List<PointF> outline = new List<PointF>();
				float top = float.MaxValue;
				float bottom = float.MinValue;
				for (int index = 0; index < rects.Length; ++index)
				{
					RectangleF rect = rects[index];
					top = Math.Min(top, rect.Top);
					bottom = Math.Max(bottom, rect.Bottom);
				}
				float middle = (top + bottom) / 2f;
				for (int index = 0; index < rects.Length; ++index)
				{
					RectangleF rect = rects[index];
					if (rect.Top <= middle)
					{
						corners.Add(new PointF(rect.Left, rect.Top));
						corners.Add(new PointF(rect.Right, rect.Top));
					}
					if (rect.Bottom > middle)
					{
						corners.Add(new PointF(rect.Left, rect.Bottom));
						corners.Add(new PointF(rect.Right, rect.Bottom));
					}
				}
				// Each step appends the current corner, removes it from the pool and picks the
				// nearest remaining corner by Euclidean distance as the next; on equal distances
				// the earliest index wins.
				int next = 0;
				while (corners.Count > 0)
				{
					PointF current = corners[next];
					// Before appending, trailing outline points nearly collinear with the new
					// corner are dropped: the cross product of (prev1 - prev2) and (current -
					// prev2) must exceed 1 in magnitude to keep prev1. Example: prev2 (0,0), prev1
					// (5,0), current (10,0) gives 0, so (5,0) is removed and the edge runs
					// straight to (10,0).
					while (outline.Count > 1)
					{
						PointF prev2 = outline[outline.Count - 2];
						PointF prev1 = outline[outline.Count - 1];
						if (Math.Abs((prev1.X - prev2.X) * (current.Y - prev2.Y) - (current.X - prev2.X) * (prev1.Y - prev2.Y)) > 1f)
							break;
						outline.RemoveAt(outline.Count - 1);
					}
					outline.Add(current);
					corners.RemoveAt(next);
					double minDistance = double.MaxValue;
					for (int index = 0; index < corners.Count; ++index)
					{
						double distance = Math.Sqrt(Math.Pow(current.X - corners[index].X, 2.0) + Math.Pow(current.Y - corners[index].Y, 2.0));
						if (distance < minDistance)
						{
							minDistance = distance;
							next = index;
						}
					}
				}
				return outline.ToArray();
			}

			/// <summary>
			/// Only a closed polygon, with more than two points and the last equal to the first,
			/// gets bounds; anything else returns RectangleF.Empty. Example:
			/// (0,0),(4,1),(2,3),(0,0) gives (0,0,4,3).
			/// </summary>
			public static RectangleF GetBounds(PointF[] pts)
			{
				if (pts.Length <= 2 || !pts[0].Equals(pts[pts.Length - 1]))
					return RectangleF.Empty;
				float x1 = float.MaxValue;
				float y1 = float.MaxValue;
				float x2 = float.MinValue;
				float y2 = float.MinValue;
				for (int index = 0; index < pts.Length; ++index)
				{
					if (x1 > pts[index].X)
						x1 = pts[index].X;
					if (x2 < pts[index].X)
						x2 = pts[index].X;
					if (y1 > pts[index].Y)
						y1 = pts[index].Y;
					if (y2 < pts[index].Y)
						y2 = pts[index].Y;
				}
				return new RectangleF(x1, y1, x2 - x1, y2 - y1);
			}

			/// <summary>
			/// Even-odd ray casting: each edge that straddles pt.Y (one end strictly below, the
			/// other at or above) has its crossing X computed at that height, and every crossing
			/// left of pt flips the result. Example: square (0,0),(10,0),(10,10),(0,10) with pt
			/// (5,5) crosses only the left edge at X 0, so the result is true.
			/// </summary>
			public static bool IsInside(PointF[] pts, PointF pt)
			{
				bool flag = false;
				int index1 = pts.Length - 1;
				for (int index2 = 0; index2 < pts.Length; ++index2)
				{
					if (pts[index2].Y < pt.Y && pts[index1].Y >= pt.Y || pts[index1].Y < pt.Y && pts[index2].Y >= pt.Y)
					{
						if (pts[index2].X + (pt.Y - pts[index2].Y) / (pts[index1].Y - pts[index2].Y) * (pts[index1].X - pts[index2].X) < pt.X)
							flag = !flag;
					}
					index1 = index2;
				}
				return flag;
			}

			/// <summary>
			/// True when every point of pts2 lies inside pts1; an empty pts2 yields true. Vertices
			/// are tested, not edges, so an edge of pts2 may still cross a concave pts1.
			/// </summary>
			public static bool IsInside(PointF[] pts1, PointF[] pts2)
			{
				for (int index = 0; index < pts2.Length; ++index)
				{
					if (!MetafileConverterBase.ClipRegion.IsInside(pts1, pts2[index]))
						return false;
				}
				return true;
			}

			/// <summary>
			/// The points become connected line segments in a path, and the region covers the area
			/// that path encloses.
			/// </summary>
			private static Region CreateRegion(PointF[] points)
			{
				var path = new GraphicsPath();
				path.AddLines(points);
				return new Region(path);
			}
		}

		/// <summary>
		/// Wraps a GDI+ Font created from a logical font record, together with the text angle in
		/// degrees and a width-to-height ratio that a GDI+ Font cannot carry. Instances are stored
		/// in the GDI handle table and become m_metaFont when selected.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public class MetaFont
		{
			/// <summary>
			/// Face resolved the first time a logical font named System is created; later System
			/// fonts reuse it. Static and guarded by s_lock because all converters share it.
			/// </summary>
			private static string s_systemFontName = (string) null;
			private static object s_lock = new object();
			private Font m_font;
			private float m_angle;
			/// <summary>
			/// lfWidth divided by lfHeight of the logical font, or 1 when either is zero.
			/// </summary>
			private float m_widthCoeff = 1f;

			/// <summary>
			/// Wraps an existing font unchanged, with angle 0 and width ratio 1;
			/// EmfPlusDrawDriverString uses it when no logical font has been selected.
			/// </summary>
			internal MetaFont(MetafileConverterBase parent, Font ft)
			{
				this.m_font = ft;
			}

			/// <summary>
			/// Reads the LOGFONT part of an extended create-font record field by field: five 32-bit
			/// integers, eight single bytes, then a 32-character UTF-16 face name occupying 64
			/// bytes.
			/// </summary>
			internal MetaFont(MetafileConverterBase parent, BinaryReader br)
			{
				LogFont logFont = new LogFont();

				logFont.lfHeight		= br.ReadInt32();
				logFont.lfWidth			= br.ReadInt32();
				logFont.lfEscapement	= br.ReadInt32();
				logFont.lfOrientation	= br.ReadInt32();
				logFont.lfWeight		= br.ReadInt32();

				logFont.lfItalic		= br.ReadByte();
				logFont.lfUnderline		= br.ReadByte();
				logFont.lfStrikeOut		= br.ReadByte();
				logFont.lfCharSet		= br.ReadByte();
				logFont.lfOutPrecision	= br.ReadByte();
				logFont.lfClipPrecision	= br.ReadByte();
				logFont.lfQuality		= br.ReadByte();
				logFont.lfPitchAndFamily = br.ReadByte();

				byte[] btc = br.ReadBytes(LogFont.LF_FACESIZE * 2); // sizeof(Unicode char)
				logFont.lfFaceName = Encoding.Unicode.GetString(btc, 0, btc.Length);

				// Weight, italic, underline and strike-out bytes map to the matching FontStyle
				// flags; nonzero bytes count as set.
				FontStyle fs = (FontStyle) 0;

				if (logFont.lfWeight >= FW_BOLD)
					fs |= FontStyle.Bold;

				if (logFont.lfItalic != 0)
					fs |= FontStyle.Italic;

				if (logFont.lfUnderline != 0)
					fs |= FontStyle.Underline;

				if (logFont.lfStrikeOut != 0)
					fs |= FontStyle.Strikeout;

				// cut off trailing NULs
				int i = logFont.lfFaceName.IndexOf('\0');
				if (i > -1)
					logFont.lfFaceName = logFont.lfFaceName.Substring(0, i);

				// Font.FromLogFont resolves the logical height through the reference DC
				// (parent.HdcXform), so the replayed map mode affects the size, which ConvertSize
				// then turns into output units. Any exception leaves m_font null for the fallback
				// below.
				try
				{
					using (Font fRef = Font.FromLogFont(logFont, parent.HdcXform))
					{
						bool bSystemFont = logFont.lfFaceName == "System";
						if (bSystemFont)
							lock (s_lock) if (MetaFont.s_systemFontName != null) logFont.lfFaceName = MetaFont.s_systemFontName;

						float sz = parent.ConvertSize(fRef.Size);

						// For character set 161, when the created font's face differs from the
						// requested one, the size is recomputed from the absolute logical height
						// instead of from the created font.
						if (logFont.lfCharSet == 161 && !fRef.Name.Equals(logFont.lfFaceName))
							sz = parent.ConvertSize(Math.Abs(logFont.lfHeight));

						char[] trim = new char[] {'\0', ' '};
						// The final font keeps the requested face name, trimmed of trailing NULs
						// and spaces, with the unit, character set and vertical flag of the
						// reference font.
						this.m_font = new Font(logFont.lfFaceName.TrimEnd(trim), sz, fs, fRef.Unit, fRef.GdiCharSet, fRef.GdiVerticalFont);

						if (bSystemFont && this.m_font != null)
							lock (s_lock) MetaFont.s_systemFontName = this.m_font.Name;
					}
				}
				catch
				{
				}

				// Fallback when creation failed: size from the absolute logical height in output
				// units, raised to at least 0.5 so the Font constructor gets a positive size.
				// Example: a height converting to 0.2 becomes 0.5.
				if (this.m_font == null)
				{
					float sz = parent.ConvertSize(Math.Abs(logFont.lfHeight));
					if (sz <= 0.5f) sz = 0.5f;
					this.m_font = new Font(logFont.lfFaceName, sz, fs);
				}

				// Escapement is in tenths of a degree; when converting (0,100) gives a smaller Y
				// than converting the origin, the mapping flips the Y axis, so the sign of the
				// angle is reversed to match.
				if (logFont.lfEscapement != 0)
				{
					PointF p0 = parent.ConvertPoint(PointF.Empty);
					PointF p100 = parent.ConvertPoint(new PointF(0f, 100f));

					if (p100.Y < p0.Y)
						// reverse angle
						logFont.lfEscapement = -logFont.lfEscapement;
				}

				// Example: lfWidth 8 with lfHeight 16 gives 0.5; a zero in either field leaves 1.
				this.m_widthCoeff = 1f;
				if (logFont.lfWidth != 0 && logFont.lfHeight != 0)
					this.m_widthCoeff = (float) logFont.lfWidth / (float) logFont.lfHeight;

				// The division is on integers before the float conversion, so 455 tenths becomes
				// 45 degrees, not 45.5.
				this.m_angle = logFont.lfEscapement / 10;
			}

			public Font Font { get { return this.m_font; } }
			public float FontAngle { get { return this.m_angle; } }
			public float WidthCoeff { get { return this.m_widthCoeff; } }

			/// <summary>
			/// Lets a MetaFont be passed wherever a Font is expected.
			/// </summary>
			public static implicit operator Font (MetaFont mf)
			{
				return mf.Font;
			}
		}

		/// <summary>
		/// Managed mirror of the Win32 LOGFONT layout, sequential so Font.FromLogFont can marshal
		/// it; the face name is a fixed 32-character buffer.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal class LogFont
		{
			internal const Int32 LF_FACESIZE = 32;
			internal Int32 lfHeight;
			internal Int32 lfWidth;
			internal Int32 lfEscapement;
			internal Int32 lfOrientation;
			internal Int32 lfWeight;
			internal byte lfItalic;
			internal byte lfUnderline;
			internal byte lfStrikeOut;
			internal byte lfCharSet;
			internal byte lfOutPrecision;
			internal byte lfClipPrecision;
			internal byte lfQuality;
			internal byte lfPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = LF_FACESIZE)]
			internal string lfFaceName;
		}

#endregion Nested types.

#region Fields.

		/// <summary>
		/// GDI handle table for EMF records, keyed by the handle index in create records; values
		/// are Brush, Pen or MetaFont. Dictionary.Add throws on a key already present, so an index
		/// must be deleted before it is reused.
		/// </summary>
		private Dictionary<Int32, object> m_hgdi;
		/// <summary>
		/// Clip rectangles saved by SaveDC and by image drawing; the top entry also serves as a
		/// fallback clip in several handlers.
		/// </summary>
		private Stack<RectangleF> m_clipStack;
		/// <summary>
		/// Resolution used to turn device pixels into points and page units into pixels; taken from
		/// the metafile, defaulted to 96, and overwritten by the EMF+ header DPI.
		/// </summary>
		private PointF m_mmResolution;
		private Metafile m_transformedMetafile;
		/// <summary>
		/// Last matrix from an EMF set-world-transform record; saved and restored alongside SaveDC
		/// and RestoreDC.
		/// </summary>
		private float[] m_prevMap;
		private Stack<float[]> m_prevMapsStack;
		private EmfPlusRecordType m_lastRecordType;
		/// <summary>
		/// EMF+ object table keyed by the 8-bit object id from record flags; redefining an id
		/// replaces the old entry.
		/// </summary>
		private Dictionary<Int32, object> m_objects;
		private UInt32 m_headerFlags;
		private bool m_emfPlus;
		private bool m_dualMode;
		/// <summary>
		/// EMF+ world transform applied first in ConvertPoint; null stands for identity.
		/// </summary>
		private Matrix m_transform;
		private float m_pageScale;
		private GraphicsUnit m_pageUnit;
		private Font f_knownFont;
		/// <summary>
		/// World transforms pushed by EMF+ Save records and popped by Restore records.
		/// </summary>
		private Stack<Matrix> m_matrixStack;
		private Int32 m_textContrast;
		private PointF m_renderOriginPoint;
		private PixelOffsetMode m_pixelOffsetMode;
		private TextRenderingHint m_textRenderingHint;
		private InterpolationMode m_interpolationMode;
		private CompositingMode m_compositingMode;
		private CompositingQuality m_compositingQuality;
		private SmoothingMode m_smoothingMode;
		private bool m_highSpeed;

		/// <summary>
		/// When true, advanced-mode text records are clipped to the current clip rectangle or
		/// region even if they do not request clipping.
		/// </summary>
		protected bool m_clipAllStrings;
		protected ClipRegion m_clipRegion;
		protected ReferenceDC m_refDC;
		protected MetaFont m_metaFont;
		protected Pen m_pen;
		protected Brush m_brush;
		/// <summary>
		/// Text alignment flags from EmfSetTextAlign, written into and read back from the reference
		/// DC around SaveDC and RestoreDC.
		/// </summary>
		protected Int32 m_textAlign;
		protected SolidBrush m_textBrush;
		protected SolidBrush m_bkBrush;
		/// <summary>
		/// Current position, set by MoveTo and LineTo and by the -To polyline and Bezier records,
		/// and used as the base of relative EMF+ points.
		/// </summary>
		protected PointF m_currPoint;
		protected Int32 m_stretchBltMode;
		protected bool m_clockWiseArcs;

		/// <summary>
		/// Stock object table shared by all converters, built on first use under s_stockLock.
		/// </summary>
		private static Dictionary<Int32, object> s_stockObjects;
		private static object s_stockLock = new object();

		/// <summary>
		/// Reference DC handle, set only for the duration of Render and zero otherwise; every GDI
		/// call and LPtoDP conversion uses it.
		/// </summary>
		private IntPtr m_hdcXform;

#endregion


#region Constructors and Destructors.

		/// <summary>
		/// Sets drawing defaults; per-render state such as the tables, pen, brushes and stacks is
		/// reset in Render instead.
		/// </summary>
		protected MetafileConverterBase()
		{
			m_clipAllStrings = false;
			m_clipRegion = new ClipRegion();

			m_textContrast = 1000;
			m_renderOriginPoint = new Point(0, 0);
			m_pixelOffsetMode = PixelOffsetMode.None;
			m_textRenderingHint = TextRenderingHint.SystemDefault;
			m_interpolationMode = InterpolationMode.Default;
			m_compositingMode = CompositingMode.SourceCopy;
			m_compositingQuality = CompositingQuality.Default;
			m_smoothingMode = SmoothingMode.Default;

			m_pageUnit = GraphicsUnit.Pixel;
			m_pageScale = 1.0f;
		}

#region IDisposable Members

		void IDisposable.Dispose()
		{
		}

#endregion

#endregion Constructors and Destructors.


#region Main rendering functions.

		public void Render(Metafile meta)
		{
			Render(meta, true);
		}

		/// <summary>
		/// Uses the converter's own reference DC when m_refDC is set, otherwise a temporary one
		/// disposed after rendering.
		/// </summary>
		public void Render(Metafile meta, bool parseEmfPlus)
		{
			if (m_refDC == null)
			{
				using (ReferenceDC refDC = new ReferenceDC(false))
				{
					Render(meta, refDC, parseEmfPlus);
				}
			}
			else
			{
				Render(meta, m_refDC, parseEmfPlus);
			}
		}

		private void Render(Metafile inputMetafile, ReferenceDC refDC, bool parseEmfPlus)
		{
			// Locks on the type object, so only one conversion runs at a time across all instances
			// of this class and its subclasses.
			lock (typeof (MetafileConverterBase))
			{
				// Per-render state is reset before each run so handles and objects from an earlier
				// metafile do not carry into this one.
				m_hgdi = new Dictionary<Int32, object> ();
				m_textBrush = (SolidBrush) Brushes.Black;
				m_bkBrush = (SolidBrush) Brushes.Transparent;
				m_clockWiseArcs = true;
				m_matrixStack = new Stack<Matrix>();
				m_objects = new Dictionary<int, object> ();
				m_brush = (SolidBrush) Brushes.Transparent;
				m_pen = Pens.Transparent;
				m_mmResolution = PointF.Empty;

				// A failure reading the resolution is rethrown as ApplicationException with the
				// original message; a zero resolution on either axis then falls back to 96 DPI.
				try
				{
					m_mmResolution = new PointF(inputMetafile.HorizontalResolution, inputMetafile.VerticalResolution);
				}
				catch (Exception ex)
				{
					throw new ApplicationException("Cannot get metafile resolution: " + ex.Message);
				}

				if (m_mmResolution.X == 0f)
					m_mmResolution.X = 96f;
				if (m_mmResolution.Y == 0f)
					m_mmResolution.Y = 96f;

				m_transformedMetafile = TransformMetafile(inputMetafile, parseEmfPlus);

				// The reference DC must be set before enumeration because every coordinate
				// conversion calls LPtoDP on it; advanced graphics mode lets replayed world
				// transforms apply.
				m_hdcXform = refDC.Hdc;
				SetGraphicsMode(m_hdcXform, GM_ADVANCED);

				// The metafile is enumerated against a throwaway 1x1 bitmap; nothing is drawn
				// there, since each record is handed to EmfPlusRecordTransform, which makes the
				// subclass calls.
				using (var bitmap = new Bitmap(1, 1))
				{
					using (Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
					{
						graphics.EnumerateMetafile(m_transformedMetafile, PointF.Empty, new Graphics.EnumerateMetafileProc(this.EmfPlusRecordTransform));
					}
				}

				// The handle is cleared and the tables emptied so no DC handle or object stays
				// referenced after the render.
				m_hdcXform = IntPtr.Zero;

				m_hgdi.Clear();
				m_objects.Clear();
			}
		}

		/// <summary>
		/// Plain EMF is returned as is, as are EMF+ only and dual metafiles when parseEmfPlus is
		/// true; every other type, including EMF+ when parseEmfPlus is false, is re-recorded as
		/// plain EMF.
		/// </summary>
		private Metafile TransformMetafile(Metafile inputMetafile, bool parseEmfPlus)
		{
			MetafileType metafileType = inputMetafile.GetMetafileHeader().Type;

			if (metafileType == MetafileType.Emf)
				return inputMetafile;

			if (parseEmfPlus && (metafileType == MetafileType.EmfPlusOnly || metafileType == MetafileType.EmfPlusDual))
				return inputMetafile;

			// create reference DC
			if (m_refDC != null)
			{
				return TransformMetafile(inputMetafile, m_refDC);
			}

			using (ReferenceDC new_refDC = new ReferenceDC(false))
			{
				return TransformMetafile(inputMetafile, new_refDC);
			}
		}

		/// <summary>
		/// Re-recording draws the input into a new EmfOnly metafile built on the reference DC,
		/// whose frame is the page size in points; the drawing uses the input's own Size as
		/// destination.
		/// </summary>
		private Metafile TransformMetafile(Metafile inputMetafile, ReferenceDC refDC)
		{
			MetafileHeader hdr = inputMetafile.GetMetafileHeader();

			// re-record the metafile as plain EMF if it is in another format
			if (hdr.Type != MetafileType.Emf)
			{
				SizeF al   = GetMetafilePageSize(inputMetafile);
				RectangleF pageBounds = new RectangleF(PointF.Empty, al); // page bounds in points
				Metafile newMetafile = new Metafile(refDC.Hdc, pageBounds, MetafileFrameUnit.Point, EmfType.EmfOnly);

				using (Graphics gx = System.Drawing.Graphics.FromImage(newMetafile))
				{
					pageBounds = new RectangleF(PointF.Empty, inputMetafile.Size); // actual metafile size
					gx.DrawImage(inputMetafile, pageBounds);
				}

				inputMetafile = newMetafile;
			}

			return inputMetafile;
		}

#endregion Main rendering functions.


#region Drawing context functions.

		/// <summary>
		/// Rectangle view of m_clipRegion: reading gives the single clip rectangle or
		/// RectangleF.Empty, writing replaces the whole region, and Empty clears it.
		/// </summary>
		protected RectangleF m_clipRect
		{
			get
			{
				return this.m_clipRegion.Rectangle;
			}
			set
			{
				this.m_clipRegion.Replace(value);
			}
		}

#endregion Drawing context functions.


#region ShowStatus & TextInfo handlers

		public void SetKnownFont(Font font)
		{
		}

		/// <summary>
		/// Sets the unit ConvertUnitsHI uses; EMF+ header and page-transform records overwrite it
		/// during a render.
		/// </summary>
		public void SetPageUnit(GraphicsUnit unit)
		{
			this.m_pageUnit = unit;
		}

#endregion ShowStatus & TextInfo handlers


#region Implementation functions.

		/// <summary>
		/// Converts pixel size to points at the image's resolution, rounded to four decimals, using
		/// 96 DPI for a zero resolution. Example: 960 x 480 pixels at 96 DPI gives 720 x 360
		/// points.
		/// </summary>
		internal static SizeF GetMetafilePageSize(Image img)
		{
			float hres = img.HorizontalResolution;
			float vres = img.VerticalResolution;

			if (hres == 0)
				hres = 96f;

			if (vres == 0)
				vres = 96f;

			float w = (float) System.Math.Round(img.Width  * 72f / hres, 4);
			float h = (float) System.Math.Round(img.Height * 72f / vres, 4);

			return new SizeF(w, h);
		}

#endregion Implementation functions.


#region EMF+ parsing functions.


#region virtual abstract functions

		/// <summary>
		/// Scale factors applied last in every coordinate conversion, after pixels have become
		/// points.
		/// </summary>
		protected abstract float XFactor { get; set; }
		
		protected abstract float YFactor { get; set; }
		
		protected abstract void EmfSetFillMode(FillMode mode);
		
		protected abstract void EmfPathCommand(EmfPlusRecordType recordType);
		
		protected abstract void EmfGdiComment(RectangleF rc, string comment);
		
		/// <summary>
		/// Called by the text handlers with the reference point, bounds, clip rectangle, text, ETO
		/// option bits, optional per-character advances and an optional clip polygon; pscl is
		/// non-null when clipping falls back to the clip region outline.
		/// </summary>
		protected abstract void EmfExtTextOut(PointF pt, RectangleF rc, RectangleF rcl, string text, Int32 fOptions, int[] lpdx, PointF[] pscl);
		
		/// <summary>
		/// Receives the reader positioned after the record fields, the unmanaged record data
		/// pointer, and the bitmap header and bits offsets and sizes exactly as stored in the
		/// record.
		/// </summary>
		protected abstract void EmfStretchDIBBits(BinaryReader br, IntPtr data, RectangleF rcImage, RectangleF rcClip, Int32 dwRop, Int32 offBmiSrc, Int32 cbBmiSrc, Int32 offBitsSrc, Int32 cbBitsSrc);
		
		protected abstract void EmfFillRectangle(RectangleF rc);
		
		protected abstract void EmfDrawLine(PointF pt1, PointF pt2);
		
		protected abstract void EmfDrawRectangle(RectangleF rc);
		
		protected abstract void EmfDrawEllipse(RectangleF rc);
		
		protected abstract void EmfDrawRoundRectangle(RectangleF rc, SizeF corner);
		
		/// <summary>
		/// Angle form, used by EMF+ arc, pie and ellipse records with angles in degrees.
		/// </summary>
		protected abstract void EmfPieArc(RectangleF rc, float startAngle, float sweepAngle, bool pie, bool fill);
		
		/// <summary>
		/// Point form, used by EMF records: Pie passes pie and fill true, Chord passes pie false
		/// with fill true, and arc records pass both false.
		/// </summary>
		protected abstract void EmfPieArc(RectangleF rc, PointF ptlStart, PointF ptlEnd, bool pie, bool fill);
		
		protected abstract void EmfPolygon(PointF[] points, bool close);
		
		protected abstract void EmfPolyPolygon(PointF[][] points, bool close);
		
		protected abstract void EmfPolyBezier(PointF[] points);
		
		protected abstract void EmfPath(GraphicsPath path, bool close);
		
		protected abstract void EmfDrawImage(RectangleF rc, Image img, GraphicsUnit unit);
		
		protected abstract void EmfDrawString(string text, Font font, Brush brush, RectangleF rc, StringFormat sf, float widthCoeff);

#endregion

		/// <summary>
		/// Called before the built-in handling of every record with the same reader; its return
		/// value is ignored, and anything it reads advances the reader seen by the switch that
		/// follows.
		/// </summary>
		protected virtual bool CustomCallback(BinaryReader br, EmfPlusRecordType recordType, int flags)
		{
			return false;
		}

		/// <summary>
		/// Hook called after a move-to record has updated the current point.
		/// </summary>
		protected virtual void EmfMoveTo(PointF pt)
		{
		}

		/// <summary>
		/// Enumeration callback for every record. The record data is copied from unmanaged memory
		/// into a managed buffer and read with a BinaryReader; that data excludes the 8-byte record
		/// header, which is why offsets stored inside records are reduced by 8 elsewhere. The
		/// record type is remembered and true is returned so enumeration continues.
		/// </summary>
		private bool EmfPlusRecordTransform(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
		{
			BinaryReader br = null;
			byte[] aux = null;

			if (data != IntPtr.Zero)
			{
				aux = new Byte[dataSize];
				Marshal.Copy(data, aux, 0, dataSize);
				br = new BinaryReader(new MemoryStream(aux));
			}
			//apply custom callback
			CustomCallback(br, recordType, flags);
			// process records
			switch (recordType)
			{
				case EmfPlusRecordType.Comment:
					EmfPlusComment(br);
					break;
				case EmfPlusRecordType.Clear:
					// The clear color becomes the background brush, later used for opaque text
					// fills.
					m_bkBrush = new SolidBrush(ReadColor(br));
					break;
				case EmfPlusRecordType.DrawArc:
					EmfPlusDrawArc(flags, br);
					break;
				case EmfPlusRecordType.DrawBeziers:
					EmfPlusDrawBeziers(flags, br);
					break;
				case EmfPlusRecordType.DrawClosedCurve:
					EmfPlusDrawClosedCurve(flags, br);
					break;
				case EmfPlusRecordType.DrawCurve:
					EmfPlusDrawCurve(flags, br);
					break;
				case EmfPlusRecordType.DrawDriverString:
					EmfPlusDrawDriverString(flags, br);
					break;
				case EmfPlusRecordType.DrawEllipse:
					EmfPlusDrawEllipse(flags, br);
					break;
				case EmfPlusRecordType.DrawImage:
					EmfPlusDrawImage(flags, br);
					break;
				case EmfPlusRecordType.DrawImagePoints:
					EmfPlusDrawImagePoints(flags, br);
					break;
				case EmfPlusRecordType.DrawLines:
					EmfPlusDrawLines(flags, br);
					break;
				case EmfPlusRecordType.DrawPath:
					EmfPlusDrawPath(flags, br);
					break;
				case EmfPlusRecordType.DrawPie:
					EmfPlusDrawPie(flags, br);
					break;
				case EmfPlusRecordType.DrawRects:
					EmfPlusDrawRects(flags, br);
					break;
				case EmfPlusRecordType.DrawString:
					EmfPlusDrawString(flags, br);
					break;
				case EmfPlusRecordType.FillClosedCurve:
					EmfPlusFillClosedCurve(flags, br);
					break;
				case EmfPlusRecordType.FillEllipse:
					EmfPlusFillEllipse(flags, br);
					break;
				case EmfPlusRecordType.FillPath:
					EmfPlusFillPath(flags, br);
					break;
				case EmfPlusRecordType.FillPie:
					EmfPlusFillPie(flags, br);
					break;
				case EmfPlusRecordType.FillPolygon:
					EmfPlusFillPolygon(flags, br);
					break;
				case EmfPlusRecordType.FillRects:
					EmfPlusFillRects(flags, br);
					break;
				case EmfPlusRecordType.FillRegion:
					EmfPlusFillRegion(flags, br);
					break;
				case EmfPlusRecordType.GetDC:
					EmfPlusGetDC();
					break;
				case EmfPlusRecordType.Header:
					EmfPlusHeader(flags, br);
					break;
				case EmfPlusRecordType.MultiplyWorldTransform:
					EmfPlusMultiplyWorldTransform(flags, br);
					break;
				case EmfPlusRecordType.Object:
					EmfPlusObject(flags, br);
					break;
				case EmfPlusRecordType.OffsetClip:
					EmfPlusOffsetClip(br);
					break;
				case EmfPlusRecordType.ResetClip:
					EmfPlusResetClip();
					break;
				case EmfPlusRecordType.ResetWorldTransform:
					EmfPlusResetWorldTransform();
					break;
				case EmfPlusRecordType.Restore:
					EmfPlusRestore(br);
					break;
				case EmfPlusRecordType.RotateWorldTransform:
					EmfPlusRotateWorldTransform(flags, br);
					break;
				case EmfPlusRecordType.Save:
					EmfPlusSave(flags, br);
					break;
				case EmfPlusRecordType.ScaleWorldTransform:
					EmfPlusScaleWorldTransform(flags, br);
					break;
				case EmfPlusRecordType.SetAntiAliasMode:
					EmfPlusSetAntiAliasMode(flags);
					break;
				case EmfPlusRecordType.SetClipPath:
					EmfPlusSetClipPath(flags);
					break;
				case EmfPlusRecordType.SetClipRect:
					EmfPlusSetClipRect(flags, br);
					break;
				case EmfPlusRecordType.SetClipRegion:
					EmfPlusSetClipRegion(flags);
					break;
				case EmfPlusRecordType.SetCompositingMode:
					EmfPlusSetCompositingMode(flags);
					break;
				case EmfPlusRecordType.SetCompositingQuality:
					EmfPlusSetCompositingQuality(flags);
					break;
				case EmfPlusRecordType.SetInterpolationMode:
					EmfPlusSetInterpolationMode(flags);
					break;
				case EmfPlusRecordType.SetPageTransform:
					EmfPlusSetPageTransform(flags, br);
					break;
				case EmfPlusRecordType.SetPixelOffsetMode:
					EmfPlusSetPixelOffsetMode(flags);
					break;
				case EmfPlusRecordType.SetRenderingOrigin:
					EmfPlusSetRenderingOrigin(br);
					break;
				case EmfPlusRecordType.SetTextContrast:
					EmfPlusSetTextContrast(flags);
					break;
				case EmfPlusRecordType.SetTextRenderingHint:
					EmfPlusSetTextRenderingHint(flags);
					break;
				case EmfPlusRecordType.SetWorldTransform:
					EmfPlusSetWorldTransform(br);
					break;
				case EmfPlusRecordType.TranslateWorldTransform:
					EmfPlusTranslateWorldTransform(flags, br);
					break;
				case EmfPlusRecordType.EmfGdiComment:
					EmfGdiComment(br);
					break;
				case EmfPlusRecordType.EmfIntersectClipRect:
				{
					// A rectangle with positive right and bottom narrows the clip; if no clip is
					// set but a saved clip exists, the clip first starts from the most recently
					// saved rectangle so the new one narrows that rather than the whole page.
					RectangleF rcClip = ReadRectangle(br);
					if (rcClip.Bottom > 0f && rcClip.Right > 0f)
					{
						if (m_clipRegion.IsEmpty && m_clipStack != null && m_clipStack.Count > 0)
							m_clipRegion.Intersect(m_clipStack.Peek());
						m_clipRegion.Intersect(rcClip);
					}
					else if (rcClip.X == 0f && rcClip.Y == 0f && rcClip.Width == 0f && rcClip.Height == 0f)
					{
						// An all-zero rectangle clips to a 1x1 square at (-1,-1), which excludes
						// everything at non-negative coordinates; other rectangles ending at or
						// before zero leave the clip unchanged.
						m_clipRegion.Replace(new RectangleF(-1f, -1f, 1f, 1f));
					}
					break;
				}
				case EmfPlusRecordType.EmfExtSelectClipRgn:
					EmfExtSelectClipRgn(br);
					break;
				case EmfPlusRecordType.EmfSmallTextOut:
					EmfSmallTextOut(br);
					break;
				case EmfPlusRecordType.EmfExtTextOutA:
					EmfExtTextOut(br, false);
					break;
				case EmfPlusRecordType.EmfExtTextOutW:
					EmfExtTextOut(br, true);
					break;
				case EmfPlusRecordType.EmfAlphaBlend:
				{
					// Fields are read in record order, many only to advance the reader; the image
					// rectangle pairs the destination point with the size read last. Only
					// alphaFormat 1 is drawn, as a plain copy.
					RectangleF rcBounds = ReadDeviceRect(br);
					PointF ptDest = ReadPoint(br);
					ReadSize(br); // destination size
					br.ReadByte(); // blend operation
					br.ReadByte(); // blend flags
					br.ReadByte(); // source constant alpha
					byte alphaFormat = br.ReadByte();
					ReadPoint(br); // source origin
					ReadTransform(br); // source transform
					br.ReadInt32(); // source background color
					br.ReadInt32(); // usage
					int offBmiSrc = br.ReadInt32();
					int cbBmiSrc = br.ReadInt32();
					int offBitsSrc = br.ReadInt32();
					int cbBitsSrc = br.ReadInt32();
					SizeF srcSize = ReadSize(br);
					RectangleF rcImage = new RectangleF(ptDest, srcSize);
					if (alphaFormat == 1)
						EmfStretchDIBBits(br, data, rcImage, rcBounds, SRCCOPY, offBmiSrc, cbBmiSrc, offBitsSrc, cbBitsSrc);
					break;
				}
				case EmfPlusRecordType.EmfSetStretchBltMode:
					m_stretchBltMode = br.ReadInt32();
					break;
				case EmfPlusRecordType.EmfStretchDIBits:
				{
					// Always forwarded to EmfStretchDIBBits with the record's raster operation and
					// a rectangle sized by the size read at the end of the record.
					RectangleF rcBounds = ReadDeviceRect(br);
					PointF ptDest = ReadPoint(br);
					ReadPoint(br); // source origin
					ReadSize(br); // source size
					int offBmiSrc = br.ReadInt32();
					int cbBmiSrc = br.ReadInt32();
					int offBitsSrc = br.ReadInt32();
					int cbBitsSrc = br.ReadInt32();
					br.ReadInt32(); // usage
					int dwRop = br.ReadInt32();
					SizeF destSize = ReadSize(br);
					RectangleF rcImage = new RectangleF(ptDest, destSize);
					EmfStretchDIBBits(br, data, rcImage, rcBounds, dwRop, offBmiSrc, cbBmiSrc, offBitsSrc, cbBitsSrc);
					break;
				}
				case EmfPlusRecordType.EmfStretchBlt:
				{
					// PATCOPY without a bitmap fills the destination with the current brush;
					// SRCCOPY or SRCPAINT with a nonzero bitmap header offset draws the bitmap;
					// other raster operations draw nothing.
					RectangleF rcBounds = ReadDeviceRect(br);
					PointF ptDest = ReadPoint(br);
					SizeF destSize = ReadSize(br);
					int dwRop = br.ReadInt32();
					ReadPoint(br); // source origin
					ReadTransform(br); // source transform
					br.ReadInt32(); // source background color
					br.ReadInt32(); // usage
					int offBmiSrc = br.ReadInt32();
					int cbBmiSrc = br.ReadInt32();
					int offBitsSrc = br.ReadInt32();
					int cbBitsSrc = br.ReadInt32();
					ReadSize(br); // source size
					RectangleF rcImage = new RectangleF(ptDest, destSize);
					if (dwRop == PATCOPY && cbBmiSrc == 0)
						EmfFillRectangle(rcImage);
					if (dwRop == SRCCOPY || dwRop == SRCPAINT)
					{
						if (offBmiSrc != 0)
							EmfStretchDIBBits(br, data, rcImage, rcBounds, dwRop, offBmiSrc, cbBmiSrc, offBitsSrc, cbBitsSrc);
					}
					break;
				}
				case EmfPlusRecordType.EmfBitBlt:
				{
					RectangleF rcBounds = ReadDeviceRect(br);
					PointF ptDest = ReadPoint(br);
					SizeF destSize = ReadSize(br);
					int dwRop = br.ReadInt32();
					ReadPoint(br); // source origin
					ReadTransform(br); // source transform
					br.ReadInt32(); // source background color
					br.ReadInt32(); // usage
					int offBmiSrc = br.ReadInt32();
					int cbBmiSrc = br.ReadInt32();
					int offBitsSrc = br.ReadInt32();
					int cbBitsSrc = br.ReadInt32();
					// Negative sizes are normalized by moving the origin so the rectangle has
					// positive extent. Example: point (100,50) with size (-40,20) becomes (60,50)
					// sized 40 x 20.
					if (destSize.Width < 0f)
					{
						ptDest.X += destSize.Width;
						destSize.Width = Math.Abs(destSize.Width);
					}
					if (destSize.Height < 0f)
					{
						ptDest.Y += destSize.Height;
						destSize.Height = Math.Abs(destSize.Height);
					}
					RectangleF rcImage = new RectangleF(ptDest, destSize);
					// Pattern fills without a bitmap are clipped to the record bounds when those
					// are set, then filled with the current brush.
					if (dwRop == PATCOPY && cbBmiSrc == 0)
					{
						if (!rcBounds.IsEmpty)
							rcImage = RectangleF.Intersect(rcBounds, rcImage);
						EmfFillRectangle(rcImage);
					}
					else if (dwRop == PATINVERT && cbBmiSrc == 0 && m_brush is SolidBrush)
					{
						// PATINVERT with a solid brush is approximated by a faint fill at alpha 20
						// in the brush color; opaque grays, with equal red, green and blue, are
						// skipped. Example: opaque (255,0,0) fills with ARGB(20,255,0,0).
						Color c = ((SolidBrush) m_brush).Color;
						if (c.A != 255 || c.R != c.G || c.G != c.B)
						{
							if (!rcBounds.IsEmpty)
								rcImage = RectangleF.Intersect(rcBounds, rcImage);
							// The brush is swapped for the fill and restored afterwards, since the
							// subclass draws with m_brush.
							Brush temp = m_brush;
							m_brush = new SolidBrush(Color.FromArgb(20, c.R, c.G, c.B));
							EmfFillRectangle(rcImage);
							m_brush = temp;
						}
					}
					else if (dwRop == SRCCOPY || dwRop == SRCPAINT)
					{
						if (offBmiSrc != 0)
							EmfStretchDIBBits(br, data, rcImage, rcBounds, dwRop, offBmiSrc, cbBmiSrc, offBitsSrc, cbBitsSrc);
					}
					break;
				}
				case EmfPlusRecordType.EmfCreateBrushIndirect:
				{
					// Create records store the new object under the handle index given in the
					// record.
					Int32 ihBrush = br.ReadInt32();
					m_hgdi.Add(ihBrush, ReadBrushIndirect(br));
					break;
				}
				case EmfPlusRecordType.EmfCreatePen:
				{
					Int32 ihPen = br.ReadInt32();
					m_hgdi.Add(ihPen, ReadPen(br));
					break;
				}
				case EmfPlusRecordType.EmfExtCreatePen:
				{
					Int32 ihp  = br.ReadInt32();
					m_hgdi.Add(ihp, ReadExtPen(br));
					break;
				}
				case EmfPlusRecordType.EmfExtCreateFontIndirect:
				{
					Int32 ihfIndirect = br.ReadInt32();
					m_hgdi.Add(ihfIndirect, ReadFont(br));
					break;
				}
				case EmfPlusRecordType.EmfSelectObject:
				{
					// A set high bit marks a stock object; otherwise the index is looked up in the
					// handle table. Selection updates whichever current object matches the type.
					// Example: 0x80000004 masks to 4 and selects Brushes.Black.
					Int32 objId = br.ReadInt32();
					object gdiObject = (objId & 0x80000000) == 0 ? m_hgdi[objId] : GetStockObject(objId);

					if (gdiObject is MetaFont) m_metaFont = (MetaFont) gdiObject;
					if (gdiObject is Brush) m_brush = (Brush) gdiObject;
					if (gdiObject is Pen) 	 m_pen = (Pen) gdiObject;
					// MetaFont does not derive from Font, so this line applies to the Font
					// instances returned for stock font indices.
					if (gdiObject is Font) f_knownFont = (Font) gdiObject;
					break;
				}
				case EmfPlusRecordType.EmfDeleteObject:
				{
					// Deleting frees the index for a later create record.
					Int32 ihDelete = br.ReadInt32();
					m_hgdi.Remove(ihDelete);
					break;
				}
				case EmfPlusRecordType.EmfCreateMonoBrush:
				case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				{
					// Monochrome and DIB pattern brushes are stored as Brushes.Gray, so their
					// pattern is not reproduced.
					Int32 ihPattern = br.ReadInt32();
					m_hgdi.Add(ihPattern, Brushes.Gray);
					break;
				}
				case EmfPlusRecordType.EmfSetTextColor:
					// Colors in these records are COLORREF values, converted with
					// ColorTranslator.FromWin32.
					m_textBrush = new SolidBrush(ColorTranslator.FromWin32(br.ReadInt32()));
					break;
				case EmfPlusRecordType.EmfSetBkColor:
					m_bkBrush = new SolidBrush(ColorTranslator.FromWin32(br.ReadInt32()));
					break;
				case EmfPlusRecordType.EmfSetTextAlign:
					m_textAlign = br.ReadInt32();
					break;
				case EmfPlusRecordType.EmfMoveToEx:
					m_currPoint = ReadPoint(br);
					EmfMoveTo(m_currPoint);
					break;
				case EmfPlusRecordType.EmfLineTo:
				{
					// Draws from the current point and then moves it to the end point, so
					// consecutive LineTo records form a connected polyline.
					PointF ptbEnd = ReadPoint(br);
					EmfDrawLine(m_currPoint, ptbEnd);
					m_currPoint = ptbEnd;
					break;
				}
				case EmfPlusRecordType.EmfRectangle:
					EmfDrawRectangle(ReadRectangle(br));
					break;
				case EmfPlusRecordType.EmfEllipse:
					EmfDrawEllipse(ReadRectangle(br));
					break;
				case EmfPlusRecordType.EmfRoundRect:
				{
					// The record stores the full width and height of the corner ellipse; halving
					// gives the radii passed on. Example: 20 x 10 becomes 10 x 5.
					RectangleF rcar = ReadRectangle(br);
					SizeF ptCorner = ReadSize(br);
					ptCorner.Width /= 2f;
					ptCorner.Height /= 2f;
					EmfDrawRoundRectangle(rcar, ptCorner);
					break;
				}
				case EmfPlusRecordType.EmfPie:
					ChordArc(br, true, true);
					break;
				case EmfPlusRecordType.EmfChord:
					ChordArc(br, false, true);
					break;
				case EmfPlusRecordType.EmfRoundArc:
				case EmfPlusRecordType.EmfArcTo:
					ChordArc(br, false, false);
					break;
				case EmfPlusRecordType.EmfSetArcDirection:
					// Only AD_CLOCKWISE sets clockwise arcs; any other value sets
					// counterclockwise.
					m_clockWiseArcs = (br.ReadInt32() == AD_CLOCKWISE);
					break;
				case EmfPlusRecordType.EmfBeginPath:
				case EmfPlusRecordType.EmfEndPath:
				case EmfPlusRecordType.EmfCloseFigure:
				case EmfPlusRecordType.EmfFillPath:
				case EmfPlusRecordType.EmfStrokeAndFillPath:
				case EmfPlusRecordType.EmfStrokePath:
				case EmfPlusRecordType.EmfSelectClipPath:
				case EmfPlusRecordType.EmfAbortPath:
					// Path records pass no data on; the subclass tracks path state from the record
					// type alone.
					EmfPathCommand(recordType);
					break;
				case EmfPlusRecordType.EmfPolygon:
					// Arguments of Polygon: 16-bit points, closed figure, and start at the current
					// position.
					Polygon(br, false, true, false);
					break;
				case EmfPlusRecordType.EmfPolyline:
					Polygon(br, false, false, false);
					break;
				case EmfPlusRecordType.EmfPolyLineTo:
					Polygon(br, false, false, true);
					break;
				case EmfPlusRecordType.EmfPolygon16:
					Polygon(br, true, true, false);
					break;
				case EmfPlusRecordType.EmfPolyline16:
					Polygon(br, true, false, false);
					break;
				case EmfPlusRecordType.EmfPolylineTo16:
					Polygon(br, true, false, true);
					break;
				case EmfPlusRecordType.EmfPolyPolygon:
					// Arguments of PolyPolygon: 16-bit points and closed figures.
					PolyPolygon(br, false, true);
					break;
				case EmfPlusRecordType.EmfPolyPolyline:
					PolyPolygon(br, false, false);
					break;
				case EmfPlusRecordType.EmfPolyPolygon16:
					PolyPolygon(br, true, true);
					break;
				case EmfPlusRecordType.EmfPolyPolyline16:
					PolyPolygon(br, true, false);
					break;
				case EmfPlusRecordType.EmfPolyBezier:
					// Arguments of PolyBezier: 16-bit points and start at the current position.
					PolyBezier(br, false, false);
					break;
				case EmfPlusRecordType.EmfPolyBezierTo:
					PolyBezier(br, false, true);
					break;
				case EmfPlusRecordType.EmfPolyBezier16:
					PolyBezier(br, true, false);
					break;
				case EmfPlusRecordType.EmfPolyBezierTo16:
					PolyBezier(br, true, true);
					break;
				case EmfPlusRecordType.EmfSetPolyFillMode:
				{
					// Value 1 selects alternate filling; any other value selects winding.
					FillMode fm = br.ReadInt32()==1 ? FillMode.Alternate : FillMode.Winding;
					EmfSetFillMode(fm);
					break;
				}
				case EmfPlusRecordType.EmfFillRgn:
					FillRgn(br);
					break;
				case EmfPlusRecordType.EmfSaveDC:
				case EmfPlusRecordType.EmfRestoreDC:
					EmfPlusSaveRestoreDC(recordType, br);
					break;
				case EmfPlusRecordType.EmfSetWorldTransform:
				case EmfPlusRecordType.EmfModifyWorldTransform:
					// World transform records are replayed on the reference DC so later LPtoDP
					// calls include them.
					EmfTransform(recordType, br);
					break;
				case EmfPlusRecordType.EmfSetWindowExtEx:
				case EmfPlusRecordType.EmfSetWindowOrgEx:
				case EmfPlusRecordType.EmfSetViewportExtEx:
				case EmfPlusRecordType.EmfSetViewportOrgEx:
				case EmfPlusRecordType.EmfScaleViewportExtEx:
				case EmfPlusRecordType.EmfScaleWindowExtEx:
					// Mapping records are replayed on the reference DC rather than tracked as
					// values, so LPtoDP applies them to every later point.
					EmfSetMapping(recordType, br);
					break;
				case EmfPlusRecordType.EmfSetMapMode:
					EmfSetMapMode(br);
					break;
				// records that are ignored
				case EmfPlusRecordType.EmfSetBrushOrgEx:
				case EmfPlusRecordType.EmfEof:
				case EmfPlusRecordType.EmfSetPixelV:
				case EmfPlusRecordType.EmfSetMapperFlags:
				case EmfPlusRecordType.EmfSetBkMode:
				case EmfPlusRecordType.EmfSetROP2:
				case EmfPlusRecordType.EmfSetColorAdjustment:
				case EmfPlusRecordType.EmfOffsetClipRgn:
				case EmfPlusRecordType.EmfSetMetaRgn:
				case EmfPlusRecordType.EmfExcludeClipRect:
				case EmfPlusRecordType.EmfAngleArc:
				case EmfPlusRecordType.EmfSelectPalette:
				case EmfPlusRecordType.EmfCreatePalette:
				case EmfPlusRecordType.EmfSetPaletteEntries:
				case EmfPlusRecordType.EmfResizePalette:
				case EmfPlusRecordType.EmfRealizePalette:
				case EmfPlusRecordType.EmfExtFloodFill:
				case EmfPlusRecordType.EmfPolyDraw:
				case EmfPlusRecordType.EmfSetMiterLimit:
				case EmfPlusRecordType.EmfFlattenPath:
				case EmfPlusRecordType.EmfWidenPath:
				case EmfPlusRecordType.EmfReserved069:
				case EmfPlusRecordType.EmfFrameRgn:
				case EmfPlusRecordType.EmfInvertRgn:
				case EmfPlusRecordType.EmfPaintRgn:
				case EmfPlusRecordType.EmfMaskBlt:
				case EmfPlusRecordType.EmfPlgBlt:
				case EmfPlusRecordType.EmfSetDIBitsToDevice:
				case EmfPlusRecordType.EmfPolyDraw16:
				case EmfPlusRecordType.EmfPolyTextOutA:
				case EmfPlusRecordType.EmfPolyTextOutW:
				case EmfPlusRecordType.EmfSetIcmMode:
				case EmfPlusRecordType.EmfCreateColorSpace:
				case EmfPlusRecordType.EmfSetColorSpace:
				case EmfPlusRecordType.EmfDeleteColorSpace:
				case EmfPlusRecordType.EmfGlsRecord:
				case EmfPlusRecordType.EmfGlsBoundedRecord:
				case EmfPlusRecordType.EmfPixelFormat:
				case EmfPlusRecordType.EmfDrawEscape:
				case EmfPlusRecordType.EmfExtEscape:
				case EmfPlusRecordType.EmfStartDoc:
				case EmfPlusRecordType.EmfForceUfiMapping:
				case EmfPlusRecordType.EmfNamedEscpae:
				case EmfPlusRecordType.EmfColorCorrectPalette:
				case EmfPlusRecordType.EmfSetIcmProfileA:
				case EmfPlusRecordType.EmfSetIcmProfileW:
				case EmfPlusRecordType.Invalid:
				case EmfPlusRecordType.EndOfFile:
				case EmfPlusRecordType.MultiFormatStart:
				case EmfPlusRecordType.MultiFormatSection:
				case EmfPlusRecordType.MultiFormatEnd:
				case EmfPlusRecordType.BeginContainer:
				case EmfPlusRecordType.BeginContainerNoParams:
				case EmfPlusRecordType.EndContainer:
				case EmfPlusRecordType.Total:
					break;
			}

			// The reader is disposed only when the record had data.
			m_lastRecordType = recordType;

			if (br != null) br.Dispose ();

			// continue enumeration
			return true;
		}

		private void EmfPlusOffsetClip(BinaryReader br)
		{
			// Moves the clip by the record's offsets; with no clip set nothing changes.
			float dx = br.ReadSingle();
			float dy = br.ReadSingle();
			m_clipRegion.Translate(dx, dy);
		}

		private void EmfPlusResetClip()
		{
			m_clipRegion.Reset();
		}

		private void EmfPlusSetClipPath(int flags)
		{
			// Record flags carry the combine mode in bits 8-11 and the path object id in the low
			// byte; a missing id leaves the clip unchanged. Example: flags 0x0103 combine path 3
			// using mode 1, Intersect.
			int combineMode = (flags & PS_ENDCAP_MASK) >> 8;
			int index = flags & 0x000000FF;

			if (m_objects.ContainsKey(index))
			{
				GraphicsPath path =  m_objects[index] as GraphicsPath;

				switch ((CombineMode) combineMode)
				{
					case CombineMode.Replace:
						m_clipRegion.Replace(path);
						break;
					case CombineMode.Union:
						m_clipRegion.Union(path);
						break;
					case CombineMode.Intersect:
						m_clipRegion.Intersect(path);
						break;
					case CombineMode.Xor:
						m_clipRegion.Xor(path);
						break;
					case CombineMode.Exclude:
						m_clipRegion.Exclude(path);
						break;
					case CombineMode.Complement:
						m_clipRegion.Add(path);
						break;
				}
			}
		}

		private void EmfPlusSetClipRect(int flags, BinaryReader br)
		{
			// Same combine-mode bits as SetClipPath, but the rectangle comes from the record data
			// instead of the object table.
			int combineMode = (flags & PS_ENDCAP_MASK) >> 8;
			RectangleF rect = ReadRectangleF(br);

			switch ((CombineMode)combineMode)
			{
				case CombineMode.Replace:
					m_clipRegion.Replace(rect);
					break;
				case CombineMode.Union:
					m_clipRegion.Union(rect);
					break;
				case CombineMode.Intersect:
					m_clipRegion.Intersect(rect);
					break;
				case CombineMode.Xor:
					m_clipRegion.Xor(rect);
					break;
				case CombineMode.Exclude:
					m_clipRegion.Exclude(rect);
					break;
				case CombineMode.Complement:
					m_clipRegion.Add(rect);
					break;
			}
		}

		private void EmfPlusSetClipRegion(int flags)
		{
			// Same layout as SetClipPath, with a Region object taken from the object table.
			int combineMode = (flags & PS_ENDCAP_MASK) >> 8;
			int index = flags & 0x000000FF;

			if (m_objects.ContainsKey(index))
			{
				Region region =  m_objects[index] as Region;
				switch ((CombineMode) combineMode)
				{
					case CombineMode.Replace:
						m_clipRegion.Replace(region);
						break;
					case CombineMode.Union:
						m_clipRegion.Union(region);
						break;
					case CombineMode.Intersect:
						m_clipRegion.Intersect(region);
						break;
					case CombineMode.Xor:
						m_clipRegion.Xor(region);
						break;
					case CombineMode.Exclude:
						m_clipRegion.Exclude(region);
						break;
					case CombineMode.Complement:
						m_clipRegion.Add(region);
						break;
				}
			}
		}

		private void EmfPlusComment(BinaryReader br)
		{
		}

		private void EmfPlusGetDC()
		{
		}

		private void EmfPlusHeader(int flags, BinaryReader br)
		{
			// Flag bit 15 records dual mode and bit 31 of the EMF+ flags sets m_emfPlus; the
			// header DPI replaces the metafile resolution and the page unit becomes World, so
			// ConvertUnitsHI then scales by DPI/96.
			m_dualMode = (flags & 0x00008000) != 0;
			m_headerFlags = br.ReadUInt32();
			uint emfPlusFlags = br.ReadUInt32();
			m_emfPlus = (emfPlusFlags & 0x80000000) != 0;
			int dpiX = br.ReadInt32();
			int dpiY = br.ReadInt32();
			m_mmResolution = new PointF(dpiX, dpiY);
			m_pageUnit = GraphicsUnit.World;
		}

		// Draws the arc of an ellipse defined by a bounding rectangle.
		private void EmfPlusDrawArc(int flags, BinaryReader br)
		{
			// The stroke-only EMF+ handlers share a pattern: the brush becomes transparent so only
			// outlines are drawn, the pen comes from the object id in the low flag byte when
			// present, and both are restored after the subclass call. Bit 14 (0x4000) selects
			// 16-bit coordinates.
			bool bCompressed = (flags & 0x00004000) != 0;
			Brush brushOld = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen penOld = m_pen;
			int objid = flags & 0x000000FF;
			if (m_objects.ContainsKey(objid))
				m_pen = m_objects[objid] as Pen;

			float startAngle = br.ReadSingle();
			float sweepAngle = br.ReadSingle();
			RectangleF rect = bCompressed ? ReadRectangleS(br) : ReadRectangleF(br);

			EmfPieArc(rect, startAngle, sweepAngle, false, false);

			m_brush = brushOld;
			m_pen = penOld;
		}

		// Draws a series of Bezier splines from the specified array of points.
		private void EmfPlusDrawBeziers(int flags, BinaryReader br)
		{
			bool bCompressed = (flags & 0x00004000) != 0;
			// Bit 8 (0x100) marks relative points, read as signed byte offsets added to the
			// current point; otherwise bit 14 chooses 16-bit or float points.
			bool bRelative = (flags & 0x00000100) != 0;
			Brush brushOld = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen penOld = m_pen;
			int objid = flags & 0x000000FF;
			if (m_objects.ContainsKey(objid))
				m_pen = m_objects[objid] as Pen;

			int cpt = br.ReadInt32();
			var pointfs = new List<PointF>();
			for (int i = 0; i < cpt; ++i)
			{
				if (bRelative)
					pointfs.Add(PointF.Add(m_currPoint, ReadSizeByte(br)));
				else if (bCompressed)
					pointfs.Add(ReadPointShort(br));
				else
					pointfs.Add(ReadPointF(br));
			}
			EmfPolyBezier(pointfs.ToArray());

			m_brush = brushOld;
			m_pen = penOld;
		}

		// Draws a closed cardinal spline defined by an array of points.
		private void EmfPlusDrawClosedCurve(int flags, BinaryReader br)
		{
			bool bCompressed = (flags & 0x00004000) != 0;
			bool bRelative = (flags & 0x00000100) != 0;
			Brush brushOld = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen penOld = m_pen;
			int objid = flags & 0x000000FF;
			if (m_objects.ContainsKey(objid))
				m_pen = m_objects[objid] as Pen;

			// m_currPoint is appended after the read points. Tension 0, fewer than four points, or
			// a count other than one plus a multiple of three draws straight segments; otherwise
			// the points go to EmfPolyBezier. Example: 7 points pass because 7 % 3 is 1.
			float tension = br.ReadSingle();
			int cpt = br.ReadInt32();
			var pointfs = new List<PointF>();
			for (int i = 0; i < cpt; ++i)
			{
				if (bRelative)
					pointfs.Add(PointF.Add(m_currPoint, ReadSizeByte(br)));
				else if (bCompressed)
					pointfs.Add(ReadPointShort(br));
				else
					pointfs.Add(ReadPointF(br));
			}
			pointfs.Add(m_currPoint);
			PointF[] pointfArr = pointfs.ToArray();

			if (tension == 0 || pointfs.Count < 4 || pointfs.Count % 3 != 1)
				EmfPolygon(pointfArr, false);
			else
				EmfPolyBezier(pointfArr);

			m_brush = brushOld;
			m_pen = penOld;
		}

		// Draws a cardinal spline through a specified array of points
		private void EmfPlusDrawCurve(int flags, BinaryReader br)
		{
			bool bCompressed = (flags & 0x00004000) != 0;
			Brush brushOld = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen penOld = m_pen;
			int objid = flags & 0x000000FF;
			if (m_objects.ContainsKey(objid))
				m_pen = m_objects[objid] as Pen;

			// Points from offset onward are collected until the collected count plus one reaches
			// numSegments. Example: offset 1, numSegments 4 and six points collect points 1, 2 and
			// 3, which then draw as straight segments since there are fewer than four.
			float tension = br.ReadSingle();
			int offset = br.ReadInt32();
			int numSegments = br.ReadInt32();
			int cpt = br.ReadInt32();
			var pointfs = new List<PointF>();
			for (int i = 0; i < cpt; ++i)
			{
				if (bCompressed)
					pointfs.Add(ReadPointShort(br));
				else
					pointfs.Add(ReadPointF(br));
			}

			var segment = new List<PointF>();
			for (int i = offset; i < cpt; ++i)
			{
				segment.Add(pointfs[i]);
				if (segment.Count + 1 >= numSegments)
					break;
			}
			PointF[] pointfArr = segment.ToArray();

			if (tension == 0 || pointfArr.Length < 4 || pointfArr.Length % 3 != 1)
				EmfPolygon(pointfArr, false);
			else
				EmfPolyBezier(pointfArr);

			m_brush = brushOld;
			m_pen = penOld;
		}

		private void EmfPlusDrawDriverString(int flags, BinaryReader br)
		{
			// Bit 15 means the brush is an inline ARGB color instead of an object id; the font id
			// is in the low byte. Glyph values are cast directly to characters, and
			// ETO_GLYPH_INDEX is set unless option bit 0 is set, leaving the subclass to interpret
			// them.
			bool bColor = (flags & 0x00008000) != 0;
			int fontId = flags & 0x000000FF;
			if (m_objects.ContainsKey(fontId))
				f_knownFont = m_objects[fontId] as Font;

			Brush brushOld = m_brush;
			if (bColor)
			{
				m_brush = new SolidBrush(ReadColor(br));
			}
			else
			{
				Int32 brushId = br.ReadInt32();
				if (m_objects.ContainsKey(brushId))
					m_brush = m_objects[brushId] as Brush;
			}

			int options = br.ReadInt32();
			bool hasMatrix = br.ReadInt32() == 1;
			int glyphCount = br.ReadInt32();
			var glyphs = new List<ushort>();
			for (int i = 0; i < glyphCount; ++i)
				glyphs.Add(br.ReadUInt16());

			// realized advance: only the first position is stored
			int positionCount = (options & 0x00000004) != 0 ? 1 : glyphCount;
			var positions = new List<PointF>();
			for (int i = 0; i < positionCount; ++i)
				positions.Add(ReadPointF(br));

			if (hasMatrix)
				ReadTransform(br);

			PointF origin = m_renderOriginPoint;
			RectangleF rect = RectangleF.Empty;
			StringBuilder sb = new StringBuilder();
			int textOptions = 0;

			if ((options & 0x00000001) == 0)
				textOptions |= ETO_GLYPH_INDEX;

			for (int i = 0; i < glyphs.Count; ++i)
				sb.Append((char) glyphs[i]);

			// With no logical font selected, the EMF+ font is wrapped so the text handler has a
			// MetaFont.
			if (m_metaFont == null)
				m_metaFont = new MetaFont(this, f_knownFont);

			string text = sb.ToString();
			using (var bitmap = new Bitmap(1, 1))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					// Tabs and no-break spaces are replaced only in the builder used for
					// measuring; the text passed on was taken before. The measured box, in points
					// and enlarged by 10 percent, is placed at the rendering origin.
					sb.Replace("\t", "    ");
					sb.Replace('\u00A0', ' ');
					graphics.PageUnit = GraphicsUnit.Point;
					SizeF size = graphics.MeasureString(sb.ToString(), f_knownFont);
					rect = new RectangleF(origin.X, origin.Y, size.Width * 1.1f, size.Height * 1.1f);
				}
			}

			EmfExtTextOut(origin, rect, rect, text, textOptions, null, null);
			m_brush = brushOld;
		}

		private void EmfPlusDrawEllipse(int flags, BinaryReader br)
		{
			bool bCompressed = (flags & 0x00004000) != 0;
			Brush brushOld = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen penOld = m_pen;
			int objid = flags & 0x000000FF;
			if (m_objects.ContainsKey(objid))
				m_pen = m_objects[objid] as Pen;

			RectangleF rect = bCompressed ? ReadRectangleS(br) : ReadRectangleF(br);

			EmfPieArc(rect, 0f, 360f, false, false);

			m_brush = brushOld;
			m_pen = penOld;
		}

		private void EmfPlusDrawImage(int flags, BinaryReader br)
		{
			// The image attributes id is skipped and the source unit and rectangles read. An empty
			// destination takes the source size. During the draw the clip rectangle is set to the
			// destination, after pushing the previous one on the clip stack, and popped back
			// afterwards.
			bool bCompressed = (flags & 0x00004000) != 0;
			int imageId = flags & 0x000000FF;
			br.ReadInt32(); // image attributes id

			GraphicsUnit gu = (GraphicsUnit) br.ReadInt32();
			RectangleF rectSource = ReadRectangleF(br);
			RectangleF rectDest = bCompressed ? ReadRectangleS(br) : ReadRectangleF(br);

			if (m_objects.ContainsKey(imageId))
			{
				Image img = m_objects[imageId] as Image;
				if (img != null)
				{
					RectangleF rcd = rectDest;
					if (rcd.IsEmpty)
						rcd = new RectangleF(rectDest.Location, rectSource.Size);

					if (m_clipStack == null)
						m_clipStack = new Stack<RectangleF>();

					m_clipStack.Push(m_clipRect);
					m_clipRect = rcd;

					EmfDrawImage(rcd, img, gu);

					if (m_clipStack != null && m_clipStack.Count > 0)
						m_clipRect = m_clipStack.Pop();
					else
						m_clipRect = RectangleF.Empty;
				}
			}
		}

		private void EmfPlusDrawImagePoints(int flags, BinaryReader br)
		{
			bool bCompressed = (flags & 0x00004000) != 0;
			bool bRelative = (flags & 0x00000100) != 0;
			int imageId = flags & 0x000000FF;

			ImageAttributes iatt = null;
			int hAtt = br.ReadInt32();
			if (m_objects.ContainsKey(hAtt))
				iatt = m_objects[hAtt] as ImageAttributes;

			GraphicsUnit gu = (GraphicsUnit) br.ReadInt32();
			RectangleF rectSource = ReadRectangleF(br);

			int cpt = br.ReadInt32();
			var pointfs = new List<PointF>();
			for (int i = 0; i < cpt; ++i)
			{
				if (bRelative)
					pointfs.Add(PointF.Add(m_currPoint, ReadSizeByte(br)));
				else if (bCompressed)
					pointfs.Add(ReadPointShort(br));
				else
					pointfs.Add(ReadPointF(br));
			}

			if (m_objects.ContainsKey(imageId) && pointfs.Count >= 3)
			{
				Image img = m_objects[imageId] as Image;
				if (img != null)
				{
					// assume 3 points of a rectangle: left top, right top, left bottom
					PointF[] pts = pointfs.ToArray();
					PointF pt0 = pts[0];
					PointF pt10 = pts[1];
					PointF pt01 = pts[2];

					// Width comes from the top-right X and height from the bottom-left Y; a
					// negative value marks a mirrored target, so the image is flipped on that
					// axis. Example: (0,0),(50,0),(0,-30) give height -30 and a vertical flip.
					RectangleF rcd = new RectangleF(pt0.X, pt0.Y, pt10.X - pt0.X, pt01.Y - pt0.Y);
					if (rcd.IsEmpty)
						rcd = new RectangleF(pt0, rectSource.Size);

					// Image attributes are applied by redrawing a bitmap through them into a new
					// one.
					if (iatt != null)
						img = TransformImage(img, iatt);

					if (rcd.Height < 0f)
						img.RotateFlip(RotateFlipType.RotateNoneFlipY);
					if (rcd.Width < 0f)
						img.RotateFlip(RotateFlipType.RotateNoneFlipX);

					if (m_clipStack == null)
						m_clipStack = new Stack<RectangleF>();

					m_clipStack.Push(m_clipRect);
					m_clipRect = rcd;

					EmfDrawImage(rcd, img, gu);

					if (m_clipStack != null && m_clipStack.Count > 0)
						m_clipRect = m_clipStack.Pop();
					else
						m_clipRect = RectangleF.Empty;
				}
			}
		}

		private void EmfPlusDrawLines(int flags, BinaryReader br)
		{
			bool bCompressed = (flags & 0x00004000) != 0;
			// Bit 13 (0x2000) marks a closed figure, passed on as the close flag.
			bool bClosed = (flags & 0x00002000) != 0;
			bool bRelative = (flags & 0x00000100) != 0;
			Brush brushOld = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen penOld = m_pen;
			int objid = flags & 0x000000FF;
			if (m_objects.ContainsKey(objid))
				m_pen = m_objects[objid] as Pen;

			int cpt = br.ReadInt32();
			var pointfs = new List<PointF>();
			for (int i = 0; i < cpt; ++i)
			{
				if (bRelative)
					pointfs.Add(PointF.Add(m_currPoint, ReadSizeByte(br)));
				else if (bCompressed)
					pointfs.Add(ReadPointShort(br));
				else
					pointfs.Add(ReadPointF(br));
			}
			EmfPolygon(pointfs.ToArray(), bClosed);

			m_brush = brushOld;
			m_pen = penOld;
		}

		private void EmfPlusDrawPath(int flags, BinaryReader br)
		{
			// The path id is in the low flag byte and the pen id in the record data; a missing or
			// non-path object draws nothing.
			int objid = flags & 0x000000FF;
			// clear brush
			Brush brushOld = m_brush;
			m_brush = new SolidBrush(Color.Transparent);

			Pen penOld = m_pen;
			int penId = br.ReadInt32 ();
			if (m_objects.ContainsKey(penId))
				m_pen = m_objects[penId] as Pen;

			if (m_objects.ContainsKey(objid))
			{
				GraphicsPath path = m_objects[objid] as GraphicsPath;
				if (path != null)
					EmfPath(path, true);
			}

			m_brush = brushOld;
			m_pen = penOld;
		}

		// Draws a pie shape defined by an ellipse and two radial lines.
		private void EmfPlusDrawPie(int flags, BinaryReader br)
		{
			bool bCompressed = (flags & 0x00004000) != 0;
			Brush brushOld = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen penOld = m_pen;
			int objid = flags & 0x000000FF;
			if (m_objects.ContainsKey(objid))
				m_pen = m_objects[objid] as Pen;

			float startAngle = br.ReadSingle();
			float sweepAngle = br.ReadSingle();
			RectangleF rect = bCompressed ? ReadRectangleS(br) : ReadRectangleF(br);

			EmfPieArc(rect, startAngle, sweepAngle, true, false);

			m_brush = brushOld;
			m_pen = penOld;
		}

		private void EmfPlusDrawRects(int flags, BinaryReader br)
		{
			bool bCompressed = (flags & 0x00004000) != 0;
			Brush brushOld = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen penOld = m_pen;
			int objid = flags & 0x000000FF;
			if (m_objects.ContainsKey(objid))
				m_pen = m_objects[objid] as Pen;

			// Rectangles are read first, then drawn one by one with the record's pen and a
			// transparent brush.
			int cRects = br.ReadInt32();
			List<RectangleF> rects = new List<RectangleF>();
			for (int i = 0; i < cRects; ++i)
			{
				if (bCompressed)
					rects.Add(ReadRectangleS(br));
				else
					rects.Add(ReadRectangleF(br));
			}

			for (int i=0; i<rects.Count; i++)
			{
				EmfDrawRectangle(rects[i]);
			}

			m_brush = brushOld;
			m_pen = penOld;
		}

		// DrawString: draws to draw a string to the drawing surface.
		private void EmfPlusDrawString(int flags, BinaryReader br)
		{
			// The font comes from the object id in the low flag byte, else the last known font.
			// With a world transform whose vertical offset is zero, the size becomes the
			// transformed height of a size-tall vector, and old/new size is passed as the width
			// coefficient. Example: size 10 under a 2x scale becomes 20 with coefficient 0.5.
			bool bColor = (flags & 0x00008000) == 0x00008000;
			Font fontOld = f_knownFont;
			float rev = 1f;
			int cbo = flags & 0x000000FF;

			if (m_objects.ContainsKey(cbo))
				fontOld = m_objects[cbo] as Font;

			// check angle
			Matrix matrix = this.m_transform;
			if (matrix != null && matrix.OffsetY == 0)
			{
				PointF[] rotation = { new System.Drawing.PointF(0, fontOld.Size) };
				matrix.TransformPoints(rotation);
				float world = Math.Abs(rotation[0].Y);

				if (fontOld.Size != world)
				{
					rev = fontOld.Size / world;
					fontOld = new Font(fontOld.FontFamily, world, fontOld.Style);
				}
			}

			Brush brush = m_brush;

			if (bColor)
			{
				brush = new SolidBrush(ReadColor(br));
			}
			else
			{
				Int32 objid = br.ReadInt32();
				if (m_objects.ContainsKey(objid))
					brush = m_objects[objid] as Brush;
			}

			// StringFormat.GenericDefault is used when the format id is absent.
			StringFormat stringFormat = StringFormat.GenericDefault;
			Int32 objid2 = br.ReadInt32 ();
			if (m_objects.ContainsKey(objid2))
				stringFormat = m_objects[objid2] as StringFormat;

			int cbo3 = br.ReadInt32 ();
			RectangleF rectF = ReadRectangleF(br);

			StringBuilder sb = new StringBuilder(cbo3);
			for (int i=0; i<cbo3; ++i)
			{
				sb.Append((char)br.ReadUInt16());
			}

			// FitBlackBox adds NoWrap, and an empty layout rectangle adds NoClip so text with no
			// box is not clipped away.
			if ((stringFormat.FormatFlags & StringFormatFlags.FitBlackBox) != 0)
				stringFormat.FormatFlags |= StringFormatFlags.NoWrap;

			if (rectF.IsEmpty)
				stringFormat.FormatFlags |= StringFormatFlags.NoClip;

			EmfDrawString(sb.ToString(), fontOld, brush, rectF, stringFormat, rev);
			m_brush = brush;
		}

		// Fills the interior of a closed cardinal spline curve defined by an array of points.
		private void EmfPlusFillClosedCurve(int flags, BinaryReader br)
		{
			// Fill handlers mirror the stroke ones: the pen is cleared, the brush is an inline
			// color (bit 15) or an object, and both are restored afterwards. Here the first point
			// is repeated to close the outline; tension 0 fills straight segments, otherwise the
			// points go to EmfPolyBezier.
			bool bColor = (flags & 0x00008000) != 0;
			bool bCompressed = (flags & 0x00004000) != 0;
			bool bRelative = (flags & 0x00000100) != 0;

			// clear pen
			Pen penOld = m_pen;
			m_pen = null;

			Brush brushOld = m_brush;
			if (bColor)
			{
				m_brush = new SolidBrush(ReadColor(br));
			}
			else
			{
				Int32 objid = br.ReadInt32 ();
				if (m_objects.ContainsKey(objid))
					m_brush = m_objects[objid] as Brush;
			}

			float tension = br.ReadSingle();
			int cpt = br.ReadInt32();
			var pointfs = new List<PointF>();
			for (int i = 0; i < cpt; ++i)
			{
				if (bRelative)
					pointfs.Add(PointF.Add(m_currPoint, ReadSizeByte(br)));
				else if (bCompressed)
					pointfs.Add(ReadPointShort(br));
				else
					pointfs.Add(ReadPointF(br));
			}

			if (pointfs.Count > 0)
				pointfs.Add(pointfs[0]);

			PointF[] pointfArr = pointfs.ToArray();

			if (tension == 0f)
				EmfPolygon(pointfArr, true);
			else
				EmfPolyBezier(pointfArr);

			m_brush = brushOld;
			m_pen = penOld;
		}

		private void EmfPlusFillEllipse(int flags, BinaryReader br)
		{
			bool bCompressed = (flags & 0x00004000) == 0x00004000;
			bool bColor = (flags & 0x00008000) == 0x00008000;

			// clear pen
			Pen penOld = m_pen;
			m_pen = null;

			Brush brushOld = m_brush;
			if (bColor)
			{
				m_brush = new SolidBrush(ReadColor(br));
			}
			else
			{
				Int32 objid = br.ReadInt32 ();
				if (m_objects.ContainsKey(objid))
					m_brush = m_objects[objid] as Brush;
			}

			// A full 360-degree sweep with fill set draws the filled ellipse.
			RectangleF rect = bCompressed ? ReadRectangleS(br) : ReadRectangleF(br);

			EmfPieArc(rect, 0f, 360f, false, true);

			m_brush = brushOld;
			m_pen = penOld;
		}

		private void EmfPlusFillPath(int flags, BinaryReader br)
		{
			// The path id is in the low flag byte; the brush is an inline color or an object id
			// from the record data.
			bool bColor = (flags & 0x00008000) == 0x00008000;
			Int32 objid = (flags & 0x000000FF);

			// clear pen
			Pen penOld = m_pen;
			m_pen = null;

			Brush brushOld = m_brush;
			if (bColor)
			{
				m_brush = new SolidBrush(ReadColor(br));
			}
			else
			{
				int objectid = br.ReadInt32();
				if (m_objects.ContainsKey(objectid))
					m_brush = m_objects[objectid] as Brush;
			}

			if (m_objects.ContainsKey(objid))
			{
				GraphicsPath path = m_objects[objid] as GraphicsPath;
				EmfPath(path, true);
			}

			m_brush = brushOld;
			m_pen = penOld;
		}

		// Fills the interior of a pie section defined by an ellipse and two radial lines.
		private void EmfPlusFillPie(int flags, BinaryReader br)
		{
			bool bColor = (flags & 0x00008000) != 0;
			bool bCompressed = (flags & 0x00004000) != 0;

			// clear pen
			Pen penOld = m_pen;
			m_pen = null;

			Brush brushOld = m_brush;
			if (bColor)
			{
				m_brush = new SolidBrush(ReadColor(br));
			}
			else
			{
				Int32 objid = br.ReadInt32 ();
				if (m_objects.ContainsKey(objid))
					m_brush = m_objects[objid] as Brush;
			}

			float startAngle = br.ReadSingle();
			float sweepAngle = br.ReadSingle();
			RectangleF rect = bCompressed ? ReadRectangleS(br) : ReadRectangleF(br);

			// Pie and fill both set, so the wedge is filled with the chosen brush.
			EmfPieArc(rect, startAngle, sweepAngle, true, true);

			m_brush = brushOld;
			m_pen = penOld;
		}

		private void EmfPlusFillPolygon(int flags, BinaryReader br)
		{
			bool bColor = (flags & 0x00008000) != 0;
			bool bCompressed = (flags & 0x00004000) != 0;
			bool bRelative = (flags & 0x00000100) != 0;

			// clear pen
			Pen penOld = m_pen;
			m_pen = null;

			Brush brushOld = m_brush;
			if (bColor)
			{
				m_brush = new SolidBrush(ReadColor(br));
			}
			else
			{
				Int32 objid = br.ReadInt32 ();
				if (m_objects.ContainsKey(objid))
					m_brush = m_objects[objid] as Brush;
			}

			int  cpt = br.ReadInt32 ();
			var pointfs = new List<PointF>();
			for (int i = 0; i < cpt; ++i)
			{
				if (bRelative)
					pointfs.Add(PointF.Add(m_currPoint, ReadSizeByte (br)));
				else if (bCompressed)
					pointfs.Add(ReadPointShort(br));
				else
					pointfs.Add(ReadPointF(br));
			}

			// The first point is repeated so the polygon passed on is explicitly closed.
			if (pointfs.Count > 0)
				pointfs.Add(pointfs[0]);

			PointF[] pointfArr = pointfs.ToArray();

			EmfPolygon(pointfArr, true);

			m_brush = brushOld;
			m_pen = penOld;
		}

		// FillRects: draws to fill several rectangles to the drawing surface.
		private void EmfPlusFillRects(int flags, BinaryReader br)
		{
			bool bColor = (flags & 0x00008000) == 0x00008000;
			bool bCompressed = (flags & 0x00004000) == 0x00004000;

			// clear pen
			Pen penOld = m_pen;
			m_pen = null;

			Brush brushOld = m_brush;
			if (bColor)
			{
				m_brush = new SolidBrush(ReadColor(br));
			}
			else
			{
				Int32 objid = br.ReadInt32 ();
				if (m_objects.ContainsKey(objid))
					m_brush = m_objects[objid] as Brush;
			}

			// Rectangles are read first, then each is filled with the chosen brush.
			Int32 cRects = br.ReadInt32 ();
			List<RectangleF> rects = new List<RectangleF>();

			for (int i = 0; i < cRects; ++i)
			{
				if (bCompressed)
					rects.Add(ReadRectangleS(br));
				else
					rects.Add(ReadRectangleF(br));
			}

			for (int i=0; i<rects.Count; i++)
			{
				EmfFillRectangle(rects[i]);
			}

			m_brush = brushOld;
			m_pen = penOld;
		}

		private void EmfPlusFillRegion(int flags, BinaryReader br)
		{
			bool bColor = (flags & 0x00008000) != 0;

			// clear pen
			Pen penOld = m_pen;
			m_pen = null;

			Brush brushOld = m_brush;
			if (bColor)
			{
				m_brush = new SolidBrush(ReadColor(br));
			}
			else
			{
				Int32 objId = br.ReadInt32 ();
				if (m_objects.ContainsKey(objId))
					m_brush = m_objects[objId] as Brush;
			}

			m_brush = brushOld;
			m_pen = penOld;
		}

		private void EmfPlusObject(int flags, BinaryReader br)
		{
			// The object type is in flag bits 8-14 and the id in the low byte. An existing entry
			// for the id is removed first, so ids can be redefined; an unknown type leaves the id
			// empty. Example: flags 0x0203 stores a pen under id 3.
			byte objectType = (byte) ((flags & 0x00007F00) >> 8);
			byte objectId = (byte) (flags & 0x000000FF);

			if (m_objects.ContainsKey(objectId))
				m_objects.Remove(objectId);

			switch (objectType)
			{
				case 1:
					m_objects.Add(objectId, ReadPlusBrush(br));
					break;
				case 2:
					m_objects.Add(objectId, ReadPlusPen(br));
					break;
				case 3:
					m_objects.Add(objectId, ReadPlusPath(br));
					break;
				case 4:
					m_objects.Add(objectId, ReadPlusRegion(br));
					break;
				case 5:
					m_objects.Add(objectId, ReadPlusImage(br));
					break;
				case 6:
					m_objects.Add(objectId, ReadPlusFont(br));
					break;
				case 7:
					m_objects.Add(objectId, ReadPlusStringFormat(br));
					break;
				case 8:
					m_objects.Add(objectId, ReadPlusImageAttributes(br));
					break;
				case 9:
					m_objects.Add(objectId, ReadPlusCustomLineCap(br));
					break;
			}
		}

		private Color ReadColor(BinaryReader br)
		{
			// EMF+ colors are stored as 32-bit ARGB.
			return Color.FromArgb(br.ReadInt32());
		}

		/// <summary>
		/// Decodes the brush type after the version word; unrecognized types, and path gradients
		/// without flag bit 0 or without boundary points, give a black solid brush. Hatch arguments
		/// are evaluated left to right, so style, foreground and background are read in that order.
		/// </summary>
		private Brush ReadPlusBrush(BinaryReader br)
		{
			br.ReadUInt32(); // version
			int brushType = br.ReadInt32();
			switch (brushType)
			{
				case 0: // solid
					return new SolidBrush(ReadColor(br));

				case 1: // hatch
					return new HatchBrush((HatchStyle) (int) br.ReadUInt32(), ReadColor(br), ReadColor(br));

				case 2: // texture
				{
					int brushFlags = br.ReadInt32();
					WrapMode wrapMode = (WrapMode) br.ReadInt32();
					Matrix matrix = null;
					// Bit 1 of the brush flags says a transform matrix precedes the texture image.
					if ((brushFlags & 0x00000002) != 0)
						matrix = new Matrix(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
					TextureBrush textureBrush = new TextureBrush(new Bitmap(ReadPlusImage(br)), wrapMode);
					if (matrix != null)
						textureBrush.MultiplyTransform(matrix);
					return textureBrush;
				}

				case 3: // path gradient
				{
					int brushFlags = br.ReadInt32();
					if ((brushFlags & 0x00000001) != 0)
					{
						WrapMode wrapMode = (WrapMode) br.ReadInt32();
						Color centerColor = ReadColor(br);
						PointF centerPoint = ReadPointF(br);
						int surroundingCount = br.ReadInt32();
						// surrounding colors and points are not used
						for (int i = 0; i < surroundingCount; i++)
						{
							ReadColor(br);
							ReadPointF(br);
						}
						// The boundary points become the gradient outline; with none, the case
						// ends in the black default.
						PointF[] boundary = ReadPath(br);
						if (boundary.Length != 0)
						{
							PathGradientBrush gradientBrush = new PathGradientBrush(boundary, wrapMode);
							gradientBrush.CenterColor = centerColor;
							gradientBrush.CenterPoint = centerPoint;
							if ((brushFlags & 0x00000002) != 0)
							{
								Matrix matrix = new Matrix(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
								gradientBrush.MultiplyTransform(matrix);
							}
							return gradientBrush;
						}
					}
					break;
				}

				case 4: // linear gradient
				{
					br.ReadInt32(); // brush flags
					WrapMode wrapMode = (WrapMode) br.ReadInt32();
					RectangleF rect = ReadRectangleF(br);
					Color startColor = ReadColor(br);
					Color endColor = ReadColor(br);
					br.ReadInt64(); // reserved
					// Rectangle, start and end colors and wrap mode are kept, with a horizontal
					// gradient direction.
					return new LinearGradientBrush(rect, startColor, endColor, LinearGradientMode.Horizontal) { WrapMode = wrapMode };
				}
			}
			return new SolidBrush(Color.Black);
		}

		/// <summary>
		/// The width is converted to output units immediately. Optional fields follow in a fixed
		/// order, each present only when its flag bit is set, so the tests must keep this order or
		/// the reader loses its place; the pen's brush comes last.
		/// </summary>
		private Pen ReadPlusPen(BinaryReader br)
		{
			br.ReadUInt32(); // version
			br.ReadUInt32(); // type
			uint penFlags = br.ReadUInt32();
			br.ReadInt32(); // unit
			float width = ConvertSize(br.ReadSingle());
			// The pen starts from the current brush; its color or brush is replaced by the pen's
			// own brush at the end.
			Pen pen = new Pen(m_brush, width);

			if ((penFlags & 0x0001) != 0)
			{
				Matrix matrix = new Matrix(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
				pen.MultiplyTransform(matrix);
			}
			if ((penFlags & 0x0002) != 0)
				pen.StartCap = (LineCap) br.ReadInt32();
			if ((penFlags & 0x0004) != 0)
				pen.EndCap = (LineCap) br.ReadInt32();
			if ((penFlags & 0x0008) != 0)
				pen.LineJoin = (LineJoin) br.ReadInt32();
			if ((penFlags & 0x0010) != 0)
				pen.MiterLimit = br.ReadSingle();
			if ((penFlags & 0x0020) != 0)
				pen.DashStyle = (DashStyle) br.ReadInt32();
			if ((penFlags & 0x0040) != 0)
				pen.DashCap = (DashCap) br.ReadInt32();
			if ((penFlags & 0x0080) != 0)
				pen.DashOffset = br.ReadSingle();
			if ((penFlags & 0x0100) != 0)
			{
				uint dashCount = br.ReadUInt32();
				List<float> dashes = new List<float>();
				for (int i = 0; i < dashCount; i++)
					dashes.Add(br.ReadSingle());
				pen.DashPattern = dashes.ToArray();
			}
			if ((penFlags & 0x0200) != 0)
				pen.Alignment = (PenAlignment) br.ReadInt32();
			if ((penFlags & 0x0400) != 0)
			{
				uint compoundCount = br.ReadUInt32();
				List<float> compounds = new List<float>();
				for (int i = 0; i < compoundCount; i++)
					compounds.Add(br.ReadSingle());
				pen.CompoundArray = compounds.ToArray();
			}
			if ((penFlags & 0x0800) != 0)
			{
				br.ReadUInt32(); // data size
				pen.CustomStartCap = ReadPlusCustomLineCap(br);
			}
			if ((penFlags & 0x1000) != 0)
			{
				br.ReadUInt32(); // data size
				pen.CustomEndCap = ReadPlusCustomLineCap(br);
			}

			// A linear gradient is reduced to its first color; any other brush, solid included, is
			// assigned as the pen brush.
			Brush brush = ReadPlusBrush(br);
			if (brush is SolidBrush)
				pen.Color = ((SolidBrush) brush).Color;
			if (brush is LinearGradientBrush)
				pen.Color = ((LinearGradientBrush) brush).LinearColors[0];
			else
				pen.Brush = brush;
			return pen;
		}

		/// <summary>
		/// Points are relative (bit 8), 16-bit (bit 14) or float, followed by one type byte each
		/// when bit 12 is set. Without type bytes all points form one closed line figure.
		/// </summary>
		private GraphicsPath ReadPlusPath(BinaryReader br)
		{
			br.ReadUInt32(); // version
			GraphicsPath path = new GraphicsPath();
			int count = br.ReadInt32();
			ushort pathFlags = br.ReadUInt16();
			br.ReadUInt16();
			bool bCompressed = (pathFlags & 0x4000) != 0;
			bool bTypes = (pathFlags & 0x1000) != 0;
			bool bRelative = (pathFlags & 0x0100) != 0;

			PointF[] points = new PointF[count];
			for (int i = 0; i < count; i++)
			{
				if (bRelative)
					points[i] = PointF.Add(m_currPoint, ReadSizeByte(br));
				else if (bCompressed)
					points[i] = ReadPointShort(br);
				else
					points[i] = ReadPointF(br);
			}

			byte[] types = new byte[count];
			if (bTypes)
			{
				for (int i = 0; i < points.Length; i++)
					types[i] = br.ReadByte();

				// Consecutive points sharing a type byte form a run, emitted when a point with a
				// different type arrives. A start point (type 0) is not cleared, so it opens the
				// following run. Example: types 0,1,1 put the start point and both line points
				// into one AddLines call.
				byte current = 0;
				List<PointF> figure = new List<PointF>();
				for (int i = 0; i < points.Length; i++)
				{
					if (current == types[i])
					{
						figure.Add(points[i]);
					}
					else
					{
						switch (current)
						{
							case 1: // line
								path.AddLines(figure.ToArray());
								figure.Clear();
								break;
							case 3: // bezier
								path.AddBeziers(figure.ToArray());
								figure.Clear();
								break;
							// Runs with the high bit set are added as lines and then closed.
							case 129: // closed line
							case 131: // closed bezier
								path.AddLines(figure.ToArray());
								path.CloseFigure();
								figure.Clear();
								break;
						}
						current = types[i];
						figure.Add(points[i]);
					}
				}
			}
			else
			{
				path.AddLines(points);
				path.CloseFigure();
			}
			return path;
		}

		/// <summary>
		/// The node count is one more than the stored count. A rectangle or path node is held as
		/// pending and the next combine node applies it to the region, which starts infinite as a
		/// new Region does; a combine node with nothing pending does nothing. Empty and infinite
		/// nodes reset the region directly.
		/// </summary>
		private Region ReadPlusRegion(BinaryReader br)
		{
			br.ReadUInt32(); // version
			Region region = new Region();
			GraphicsPath path = null;
			RectangleF rect = RectangleF.Empty;
			int nodeCount = 1 + br.ReadInt32();
			for (int i = 0; i < nodeCount; i++)
			{
				switch (br.ReadInt32())
				{
					case 1: // intersect
						if (path != null)
						{
							region.Intersect(path);
							path = null;
						}
						else if (rect != RectangleF.Empty)
						{
							region.Intersect(rect);
							rect = RectangleF.Empty;
						}
						break;
					case 2: // union
						if (path != null)
						{
							region.Union(path);
							path = null;
						}
						else if (rect != RectangleF.Empty)
						{
							region.Union(rect);
							rect = RectangleF.Empty;
						}
						break;
					case 3: // xor
						if (path != null)
						{
							region.Xor(path);
							path = null;
						}
						else if (rect != RectangleF.Empty)
						{
							region.Xor(rect);
							rect = RectangleF.Empty;
						}
						break;
					case 4: // exclude
						if (path != null)
						{
							region.Exclude(path);
							path = null;
						}
						else if (rect != RectangleF.Empty)
						{
							region.Exclude(rect);
							rect = RectangleF.Empty;
						}
						break;
					case 5: // complement
						if (path != null)
						{
							region.Complement(path);
							path = null;
						}
						else if (rect != RectangleF.Empty)
						{
							region.Complement(rect);
							rect = RectangleF.Empty;
						}
						break;
					case 0x10000000: // rectangle
						rect = ReadRectangleF(br);
						break;
					case 0x10000001: // path
						br.ReadInt32(); // path length
						path = ReadPlusPath(br);
						break;
					case 0x10000002: // empty
						region.MakeEmpty();
						break;
					case 0x10000003: // infinite
						region.MakeInfinite();
						break;
				}
			}
			return region;
		}

		/// <summary>
		/// The family name length is in characters, read as UTF-16 so twice as many bytes. Unit and
		/// style are kept, and the size is not converted to output units.
		/// </summary>
		private Font ReadPlusFont(BinaryReader br)
		{
			br.ReadUInt32(); // version
			float emSize = br.ReadSingle();
			GraphicsUnit unit = (GraphicsUnit) br.ReadInt32();
			FontStyle style = (FontStyle) br.ReadInt32();
			br.ReadUInt32(); // reserved
			int length = br.ReadInt32();
			return new Font(Encoding.Unicode.GetString(br.ReadBytes(length * 2)), emSize, style, unit);
		}

		private Image ReadPlusImage(BinaryReader br)
		{
			br.ReadUInt32(); // version
			// fullsize is the length of the whole record data, not of the image.
			int fullsize = (int) br.BaseStream.Length;
			int imgtype = br.ReadInt32();
			Image img = null;

			if (imgtype == 0x00000001) // bitmap
			{
				int imgWidth = br.ReadInt32();
				int imgHeight = br.ReadInt32();
				int imgStride = br.ReadInt32();
				uint imgFormat = br.ReadUInt32();
				bool imgCompressed = br.ReadInt32() == 1;

				byte[] bits = br.ReadBytes(fullsize - 24);

				// Compressed bitmap data is a complete encoded image, decoded by Image.FromStream.
				if (imgCompressed)
				{
					using (var ms = new MemoryStream(bits))
					{
						img = Image.FromStream(ms);
					}
				}
				else
				{
					var pfi = (PixelFormat) (int) imgFormat;
					int bpp = Image.GetPixelFormatSize(pfi);
					// Raw pixels are wrapped only after checking that the stride covers a row and
					// that stride times height fits in the data. Example: width 10 at 24 bpp needs
					// a stride of at least 30, and height 5 then needs 150 bytes.
					if (imgWidth > 0 && imgHeight > 0 && bpp > 0 &&
						imgStride >= ((long) imgWidth * bpp + 7) / 8 &&
						(long) imgStride * imgHeight <= bits.Length)
					{
						// The array is pinned only while the wrapping bitmap exists; copying it
						// into a new Bitmap makes the result independent of the array before the
						// handle is freed.
						GCHandle handle = GCHandle.Alloc(bits, GCHandleType.Pinned);
						try
						{
							using (var bmp = new Bitmap(imgWidth, imgHeight, imgStride, pfi, handle.AddrOfPinnedObject()))
							{
								img = new Bitmap(bmp);
							}
						}
						finally
						{
							handle.Free();
						}
					}
				}
			}
			else if (imgtype == 0x00000002) // metafile
			{
				// For metafile data one integer is skipped, then the length and bytes are read; a
				// decoding failure yields null.
				br.ReadInt32();
				var mfLen = br.ReadInt32();
				using (var ms = new MemoryStream(br.ReadBytes(mfLen)))
				{
					try
					{
						img = Image.FromStream(ms);
					}
					catch (Exception)
					{
						img = null;
					}
				}
			}
			return img;
		}

		/// <summary>
		/// Tab-stop and range counts come before their values, so both arrays are sized first and
		/// filled after the fixed fields.
		/// </summary>
		private StringFormat ReadPlusStringFormat(BinaryReader br)
		{
			br.ReadUInt32(); // version
			StringFormatFlags formatFlags = (StringFormatFlags) br.ReadInt32();
			int language = br.ReadInt32();
			StringAlignment alignment = (StringAlignment) br.ReadInt32();
			StringAlignment lineAlignment = (StringAlignment) br.ReadInt32();
			StringDigitSubstitute digitSubstitution = (StringDigitSubstitute) br.ReadInt32();
			int digitLanguage = br.ReadInt32();
			float firstTabOffset = br.ReadSingle();
			HotkeyPrefix hotkeyPrefix = (HotkeyPrefix) br.ReadInt32();
			br.ReadSingle(); // leading margin
			br.ReadSingle(); // trailing margin
			br.ReadSingle(); // tracking
			StringTrimming trimming = (StringTrimming) br.ReadInt32();
			int tabStopCount = br.ReadInt32();
			float[] tabStops = new float[tabStopCount];
			int rangeCount = br.ReadInt32();
			CharacterRange[] ranges = new CharacterRange[rangeCount];

			for (int i = 0; i < tabStopCount; i++)
				tabStops[i] = br.ReadSingle();

			for (int i = 0; i < rangeCount; i++)
			{
				ranges[i].First = br.ReadInt32();
				ranges[i].Length = br.ReadInt32();
			}

			StringFormat stringFormat = new StringFormat(formatFlags, language);
			stringFormat.Trimming = trimming;
			stringFormat.Alignment = alignment;
			stringFormat.LineAlignment = lineAlignment;
			stringFormat.HotkeyPrefix = hotkeyPrefix;
			stringFormat.SetTabStops(firstTabOffset, tabStops);
			stringFormat.SetDigitSubstitution(digitLanguage, digitSubstitution);
			if (rangeCount > 0)
				stringFormat.SetMeasurableCharacterRanges(ranges);
			return stringFormat;
		}

		/// <summary>
		/// Wrap mode and clamp color are the only settings applied to the attributes.
		/// </summary>
		private ImageAttributes ReadPlusImageAttributes(BinaryReader br)
		{
			br.ReadUInt32(); // version
			br.ReadInt32(); // reserved
			WrapMode wrapMode = (WrapMode) br.ReadInt32();
			Color clampColor = ReadColor(br);
			br.ReadInt32(); // object clamp
			br.ReadInt32(); // reserved
			ImageAttributes attributes = new ImageAttributes();
			attributes.SetWrapMode(wrapMode, clampColor);
			return attributes;
		}

		/// <summary>
		/// Type 1 is an adjustable arrow cap; any other type is read as a custom cap whose fill and
		/// stroke paths are present per capFlags bits 0 and 1, each preceded by its byte length.
		/// </summary>
		private CustomLineCap ReadPlusCustomLineCap(BinaryReader br)
		{
			br.ReadUInt32(); // version
			if (br.ReadInt32() == 1) // adjustable arrow cap
			{
				float width = br.ReadSingle();
				float height = br.ReadSingle();
				float middleInset = br.ReadSingle();
				bool filled = br.ReadInt32() == 1;
				LineCap startCap = (LineCap) br.ReadInt32();
				LineCap endCap = (LineCap) br.ReadInt32();
				LineJoin lineJoin = (LineJoin) br.ReadInt32();
				br.ReadSingle(); // miter limit
				float widthScale = br.ReadSingle();
				ReadPointF(br);
				ReadPointF(br);
				AdjustableArrowCap arrowCap = new AdjustableArrowCap(width, height) { MiddleInset = middleInset, Filled = filled, WidthScale = widthScale, StrokeJoin = lineJoin };
				arrowCap.SetStrokeCaps(startCap, endCap);
				return arrowCap;
			}

			int capFlags = br.ReadInt32();
			LineCap baseCap = (LineCap) br.ReadInt32();
			float baseInset = br.ReadSingle();
			LineCap strokeStartCap = (LineCap) br.ReadInt32();
			LineCap strokeEndCap = (LineCap) br.ReadInt32();
			LineJoin strokeJoin = (LineJoin) br.ReadInt32();
			br.ReadSingle(); // miter limit
			float scale = br.ReadSingle();
			ReadPointF(br);
			ReadPointF(br);
			GraphicsPath fillPath = null;
			GraphicsPath strokePath = null;
			if ((capFlags & 0x00000001) != 0)
			{
				br.ReadInt32(); // path length
				fillPath = ReadPlusPath(br);
			}
			if ((capFlags & 0x00000002) != 0)
			{
				br.ReadInt32(); // path length
				strokePath = ReadPlusPath(br);
			}
			CustomLineCap lineCap = new CustomLineCap(fillPath, strokePath, baseCap) { BaseInset = baseInset, StrokeJoin = strokeJoin, WidthScale = scale };
			lineCap.SetStrokeCaps(strokeStartCap, strokeEndCap);
			return lineCap;
		}

		private void EmfPlusSetAntiAliasMode(int flags)
		{
			// Smoothing mode comes from bits 8-14 and the high-speed flag from bit 15.
			this.m_smoothingMode = (SmoothingMode)((flags & 0x00007F00) >> 8);
			this.m_highSpeed = ((flags & 0x00008000) != 0);
		}

		private void EmfPlusSetCompositingMode(int flags)
		{
			// These handlers take the mode from bits 8-15 of the record flags and store it.
			this.m_compositingMode = (CompositingMode)((flags & 0x0000FF00) >> 8);
		}

		private void EmfPlusSetCompositingQuality(int flags)
		{
			this.m_compositingQuality = (CompositingQuality)((flags & 0x0000FF00) >> 8);
		}

		private void EmfPlusSetInterpolationMode(int flags)
		{
			this.m_interpolationMode = (InterpolationMode)((flags & 0x0000FF00) >> 8);
		}

		private void EmfPlusSetPixelOffsetMode(int flags)
		{
			this.m_pixelOffsetMode = (PixelOffsetMode)((flags & 0x0000FF00) >> 8);
		}

		private void EmfPlusSetRenderingOrigin(BinaryReader br)
		{
			m_renderOriginPoint = ReadPoint(br);
		}

		private void EmfPlusSetTextContrast(int flags)
		{
			// Contrast occupies bits 4-15. Example: flags 0x3E80 give 1000, the constructor's
			// default.
			m_textContrast = (flags & 0x0000FFF0) >> 4;
		}

		private void EmfPlusSetTextRenderingHint(int flags)
		{
			this.m_textRenderingHint = (TextRenderingHint)((flags & 0x0000FF00) >> 8);
		}

		private void EmfPlusSave(int flags, BinaryReader br)
		{
			// The save id is read and not used; Save and Restore pair by order, pushing and
			// popping the current world transform reference.
			br.ReadInt32();
			m_matrixStack.Push(this.m_transform);
		}

		private void EmfPlusRestore(BinaryReader br)
		{
			br.ReadInt32();
			this.m_transform = m_matrixStack.Pop();
		}

		private void EmfPlusMultiplyWorldTransform(int flags, BinaryReader br)
		{
			m_transform = new Matrix(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
		}

		private void EmfPlusResetWorldTransform()
		{
			// Null stands for identity in ConvertPoint, so resetting disposes and drops the
			// matrix.
			if (m_transform != null) m_transform.Dispose ();
			m_transform = null;
		}

		private void EmfPlusRotateWorldTransform(int flags, BinaryReader br)
		{
			// The rotation is appended, so it applies after the existing transform; a missing
			// transform starts as identity.
			float angle = br.ReadSingle();
			if (m_transform == null) m_transform = new Matrix ();
			m_transform.Rotate(angle, MatrixOrder.Append);
		}

		private void EmfPlusScaleWorldTransform(int flags, BinaryReader br)
		{
			// Matrix.Scale uses its default prepend order, applying before the existing transform.
			float dx = br.ReadSingle();
			float dy = br.ReadSingle();
			if (m_transform == null) m_transform = new Matrix ();
			m_transform.Scale(dx, dy);
		}

		private void EmfPlusSetPageTransform(int flags, BinaryReader br)
		{
			// The page unit is the low flag byte and feeds ConvertUnitsHI.
			m_pageUnit = (GraphicsUnit) (flags & 0x000000FF);
			m_pageScale = br.ReadSingle();
		}

		private void EmfPlusSetWorldTransform(BinaryReader br)
		{
			// Replaces the world transform with the six matrix elements from the record.
			m_transform = new Matrix(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
		}

		private void EmfPlusTranslateWorldTransform(int flags, BinaryReader br)
		{
			float dx = br.ReadSingle();
			float dy = br.ReadSingle();
			// Matrix.Translate uses its default prepend order, applying before the existing
			// transform.
			if (m_transform == null) m_transform = new Matrix ();
			m_transform.Translate(dx, dy);
		}

		/// <summary>
		/// Metafiles and calls without attributes return the same image. Bitmaps are redrawn at
		/// their pixel size through the attributes into a new Bitmap, leaving the original
		/// untouched.
		/// </summary>
		internal static Image TransformImage(Image img, ImageAttributes iatt)
		{
			if (iatt == null || img is Metafile) return img;

			int width  = img.Width;
			int height = img.Height;
			Bitmap newimg = new Bitmap(width, height);
			using (Graphics gx = Graphics.FromImage(newimg))
			{
				gx.DrawImage(img, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, iatt);
			}
			return newimg;
		}

		internal float GetCurrentAngle()
		{
			return GetAngle(m_transform);
		}

		/// <summary>
		/// Returns atan2(m12, m22) in degrees, wrapped into 0-360. Example: a 30-degree rotation
		/// has m12 = sin 30 and m22 = cos 30 and gives 30; a -30-degree rotation gives 330. A null
		/// matrix gives 0.
		/// </summary>
		internal static float GetAngle(Matrix m)
		{
			if (m == null || m.Elements == null || m.Elements.Length != 6)
				return 0;

			float[] arr = m.Elements;

			float angle = (float) (Math.Atan2(arr[1], arr[3]) * 180 / Math.PI);
			while (angle < 0)
			{
				angle = 360 + angle;
			}

			return angle;
		}

		/// <summary>
		/// Forwards only comments of at least 20 data bytes carrying the expected identifier: a
		/// bounding rectangle, a character count, and that many UTF-16 characters.
		/// </summary>
		private void EmfGdiComment(BinaryReader br)
		{
			if (br.ReadInt32 () < 20)
				return; // comment is too short
			if (br.ReadUInt32 () != 0x88880001)
				return; // not a known comment
			RectangleF rcBounds = ReadRectangle (br);
			int nLength = br.ReadInt32 ();
			byte[] btc = br.ReadBytes(nLength*2);
			string text = Encoding.Unicode.GetString(btc);

			EmfGdiComment(rcBounds, text);
		}

		private void EmfExtSelectClipRgn(BinaryReader br)
		{
			// A region size of 0 resets the clip. Otherwise the region header is skipped and the
			// bounds read; bounds ending left of or above zero also reset the clip.
			Int32 cbRgnData = br.ReadInt32();
			Int32 mode = br.ReadInt32();
			if (cbRgnData == 0)
			{
				this.m_clipRegion.Reset();
				return;
			}

			// clipping in DeviceContext coordinates
			br.ReadInt32(); // Size of the RegionData structure in bytes.
			br.ReadInt32(); // Type of clipping Region.
			Int32 nCount = br.ReadInt32(); // Number of rectangles.
			br.ReadInt32(); // ignored

			// clipping region
			RectangleF rcBounds = ReadRectangle(br);
			if (rcBounds.Bottom < 0 || rcBounds.Right < 0)
			{
				this.m_clipRegion.Reset();
				return;
			}

			// Bounds thinner than one unit are widened by 0.5 on each side. Example: width 0.4
			// becomes 1.4, starting 0.5 further left.
			float inflW = rcBounds.Width < 1.0f ? 0.5f : 0;
			float inflH = rcBounds.Height < 1.0f ? 0.5f : 0;
			rcBounds.Inflate(inflW, inflH);
			PointF[] autorect = ClipRegion.RectToPoints(rcBounds);

			// With several rectangles an outline is built around the bounds' vertical middle:
			// rectangles starting at or above it add top corners, those ending below it add bottom
			// corners, left corners in x and right corners in y. Appending y reversed runs down
			// the left side and back up the right. Example: (0,0,10,5) and (0,5,20,5) give
			// (0,0),(0,5),(0,10),(20,10),(20,5),(10,0).
			if (nCount > 1)
			{
				List<PointF> x = new List<PointF>();
				List<PointF> y = new List<PointF>();
				float h = rcBounds.Top + rcBounds.Height / 2;
				for (Int32 i = 0; i < nCount; ++i)
				{
					var r = ReadRectangle(br);
					if (r.Top <= h)
					{
						x.Add(new PointF(r.Left, r.Top));
						y.Add(new PointF(r.Right, r.Top));
					}
					if (r.Bottom > h)
					{
						x.Add(new PointF(r.Left, r.Bottom));
						y.Add(new PointF(r.Right, r.Bottom));
					}
				}
				for (int i = y.Count - 1; i >= 0; i--)
				{
					x.Add(y[i]);
				}
				autorect = x.ToArray();
			}

			// map to existed region using region operation
			switch (mode)
			{
				case 1: //RGN_AND = 0x00000001
					m_clipRegion.Intersect(autorect);
					break;
				case 2: // RGN_OR = 0x00000002
					m_clipRegion.Union(autorect);
					break;
				case 3: // RGN_XOR = 0x00000003
					m_clipRegion.Xor(autorect);
					break;
				case 4: // RGN_DIFF = 0x00000004
					m_clipRegion.Exclude(autorect);
					break;
				case 5: // RGN_COPY = 0x00000005
					m_clipRegion.Replace(autorect);
					break;
			}
		}

		private void EmfSmallTextOut(BinaryReader br)
		{
			// Decodes the small text record: reference point, character count, options, graphics
			// mode and scales, then an optional rectangle and the characters. ETO_NO_RECT absent
			// means a rectangle follows; ETO_SMALL_CHARS present means one byte per character
			// decoded with Encoding.Default, otherwise UTF-16.
			PointF ptlRef = ReadPoint(br);
			Int32 cChars = br.ReadInt32();
			Int32 fOptions = br.ReadInt32();
			Int32 graphicsMode = br.ReadInt32();
			br.ReadSingle(); // x scale
			br.ReadSingle(); // y scale

			bool hasRect = (fOptions & ETO_NO_RECT) != ETO_NO_RECT;
			bool bUnicode = (fOptions & ETO_SMALL_CHARS) != ETO_SMALL_CHARS;

			RectangleF rcl = RectangleF.Empty;
			if (hasRect)
			{
				rcl = ReadRectangle(br);
				// When the record has its own rectangle the clipped flag is cleared, so the clip
				// is chosen below.
				fOptions &= ~ETO_CLIPPED;
			}

			// Opaque output paints the rectangle with the background brush first, swapped into
			// m_brush for the subclass call; this happens even with no characters.
			if ((fOptions & ETO_OPAQUE) != 0)
			{
				var brOld = m_brush;
				m_brush = m_bkBrush;
				EmfFillRectangle(rcl);
				m_brush = brOld;
			}

			if (cChars == 0)
				return;

			PointF[] poly = null;
			var rc = rcl.IsEmpty;

			// For unclipped records a clip is chosen: advanced mode with m_clipAllStrings uses the
			// clip rectangle, intersected with any record rectangle, else the clip region outline;
			// compatible mode with no options and no rectangle uses the clip rectangle, else the
			// region outline, else the top saved clip when the outline is empty.
			if ((fOptions & ETO_CLIPPED) != ETO_CLIPPED)
			{
				if (graphicsMode == GM_ADVANCED && m_clipAllStrings)
				{
					if (m_clipRect != RectangleF.Empty)
					{
						rcl = rc ? m_clipRect : RectangleF.Intersect(rcl, m_clipRect);
						fOptions |= ETO_CLIPPED;
					}

					if (rcl.IsEmpty && m_clipRegion != null && !m_clipRegion.IsEmpty)
					{
						poly = m_clipRegion.GetPoints();
						fOptions |= ETO_CLIPPED;
					}
				}
				else if (graphicsMode == GM_COMPATIBLE && fOptions == 0 && rc)
				{
					if (!m_clipRect.IsEmpty)
					{
						rcl = m_clipRect;
						fOptions |= ETO_CLIPPED;
					}
					else if (m_clipRegion != null && !m_clipRegion.IsEmpty)
					{
						poly = m_clipRegion.GetPoints();
						fOptions |= ETO_CLIPPED;
						if (poly.Length == 0 && m_clipStack != null && m_clipStack.Count > 0)
						{
							poly = null;
							rcl = m_clipStack.Peek();
						}
					}
				}
				else if (graphicsMode == GM_COMPATIBLE && rc && ptlRef.IsEmpty && !m_currPoint.IsEmpty)
				{
					// A compatible-mode string at (0,0) with no rectangle and options that block
					// the branches above is placed at the current position instead.
					ptlRef = m_currPoint;
				}
			}

			// The clipped flag is dropped when neither a rectangle nor a polygon backs it, so the
			// subclass does not see a clip without a shape.
			if (rcl.IsEmpty && poly == null)
				fOptions &= ~ETO_CLIPPED;

			string text = string.Empty;

			if (bUnicode)
			{
				byte[] btc = br.ReadBytes(cChars*2);
				text = Encoding.Unicode.GetString(btc);
			}
			else
			{
				byte[] btc = br.ReadBytes(cChars);
				text = Encoding.Default.GetString(btc);
			}

			// Whitespace-only text, or text with no logical font selected, draws nothing.
			if (text.Trim().Length == 0 || m_metaFont == null)
				return;

			EmfExtTextOut(ptlRef, RectangleF.Empty, rcl, text, fOptions, null, poly);
		}

		private void EmfExtTextOut(BinaryReader br, bool bUnicode)
		{
			// Decodes the extended text record: bounds, graphics mode, scales, then reference
			// point, count, string offset, options, rectangle and advance offset. Offsets count
			// from the record start, which includes the 8-byte header absent from the buffer,
			// hence the -8. Example: offString 76 seeks to position 68.
			RectangleF rcBounds = ReadDeviceRect(br);
			Int32 graphicsMode = br.ReadInt32();
			br.ReadSingle(); // x scale
			br.ReadSingle(); // y scale
			PointF ptlRef = ReadPoint(br);
			Int32 cChars = br.ReadInt32();
			Int32 offString = br.ReadInt32();
			Int32 fOptions = br.ReadInt32();
			RectangleF rcl = ReadRectangle(br);
			Int32 offDx = br.ReadInt32();

			// With TA_UPDATECP set, the text starts at the current position and the record's point
			// is not used.
			if ((m_textAlign & TA_UPDATECP) == TA_UPDATECP)
			{
				ptlRef = m_currPoint;
			}

			int[] dx = null;
			// Advances are read only when their offset lies past the header and all cChars
			// integers fit in the data; otherwise dx stays null.
			if (offDx > 8 && offDx - 8 + 4 * cChars <= br.BaseStream.Length)
			{
				dx = new int[cChars];
				br.BaseStream.Position = offDx - 8;
				for (int i=0; i<cChars; i++)
				{
					dx[i] = br.ReadInt32();
				}
			}

			if ((fOptions & ETO_OPAQUE) != 0)
			{
				var brOld = m_brush;
				m_brush = m_bkBrush;
				EmfFillRectangle(rcl);
				m_brush = brOld;
			}

			if (cChars == 0)
				return;

			PointF[] poly = null;
			var rc = rcl.IsEmpty;

			if ((fOptions & ETO_CLIPPED) != ETO_CLIPPED)
			{
				// In advanced mode with m_clipAllStrings, a record with no options clips to its
				// bounds. A clip rectangle is then intersected in, and when the result's corner
				// lies within one unit of the bounds' corner it is stretched back to that corner.
				// Example: bounds at (10,10) and clip (10.5,10.4,50,20) become (10,10,50.5,20.4).
				if (graphicsMode == GM_ADVANCED && m_clipAllStrings)
				{
					if (fOptions == 0)
					{
						rcl = rcBounds;
						fOptions |= ETO_CLIPPED;
					}

					if (m_clipRect != RectangleF.Empty)
					{
						rcl = rc ? m_clipRect : RectangleF.Intersect(rcl, m_clipRect);
						if (Math.Abs(rcBounds.X - rcl.X) < 1f && Math.Abs(rcBounds.Y - rcl.Y) < 1f)
						{
							float left = Math.Min(rcBounds.X, rcl.X);
							float top = Math.Min(rcBounds.Y, rcl.Y);
							rcl = new RectangleF(left, top, rcl.Width + rcl.X - left, rcl.Height + rcl.Y - top);
						}
						fOptions |= ETO_CLIPPED;
					}

					if (rcl.IsEmpty && m_clipRegion != null && !m_clipRegion.IsEmpty)
					{
						poly = m_clipRegion.GetPoints();
						fOptions |= ETO_CLIPPED;
					}
				}
				else if (graphicsMode == GM_COMPATIBLE && (fOptions == 0 || fOptions == ETO_IGNORELANGUAGE) && rc)
				{
					// Compatible mode with no options, or only ETO_IGNORELANGUAGE, and no
					// rectangle: with a clip rectangle, empty bounds use it directly, bounds under
					// 0.2 units on a side skip the text, and otherwise the clip rectangle is used
					// when its overlap with the bounds matches their corner or their size within
					// one unit.
					if (!m_clipRect.IsEmpty)
					{
						if (rcBounds.IsEmpty)
						{
							rcl = m_clipRect;
							fOptions |= ETO_CLIPPED;
						}
						else
						{
							if (rcBounds.Width < 0.2 || rcBounds.Height < 0.2)
								return;

							RectangleF common = RectangleF.Intersect(m_clipRect, rcBounds);
							if (!common.IsEmpty &&
								(Math.Abs(common.X - rcBounds.X) < 1f && Math.Abs(common.Y - rcBounds.Y) < 1f ||
								 Math.Abs(common.Width - rcBounds.Width) < 1f && Math.Abs(common.Height - rcBounds.Height) < 1f))
							{
								rcl = m_clipRect;
								fOptions |= ETO_CLIPPED;
							}
						}
					}
					else if (m_clipRegion != null && !m_clipRegion.IsEmpty)
					{
						// With only a clip region its outline clips the text; an empty outline
						// falls back to the top saved clip rectangle, then to the bounds, and the
						// text is skipped when neither exists.
						poly = m_clipRegion.GetPoints();
						fOptions |= ETO_CLIPPED;
						if (poly.Length == 0)
						{
							if (m_clipStack != null && m_clipStack.Count > 0)
							{
								poly = null;
								rcl = m_clipStack.Peek();
								if (rcl.IsEmpty)
								{
									if (rcBounds.IsEmpty)
										return;
									rcl = rcBounds;
								}
							}
							else
							{
								return;
							}
						}
					}
				}
			}
			else if (rcBounds.Contains(rcl))
			{
				// For records that request clipping themselves, a clip rectangle inside the bounds
				// is widened to the bounds.
				rcl = rcBounds;
			}
			else if (!rcBounds.IsEmpty && rcl.IsEmpty)
			{
				rcl = RectangleF.Intersect(rcl, rcBounds);
			}

			if (rcl.IsEmpty && poly == null)
				fOptions &= ~ETO_CLIPPED;

			// The string is read by seeking to its offset, so the position left by the advances
			// does not matter.
			br.BaseStream.Position = offString - 8;

			string text = string.Empty;

			if (bUnicode)
			{
				byte[] btc = br.ReadBytes(cChars*2);
				text = Encoding.Unicode.GetString(btc);
			}
			else
			{
				byte[] btc = br.ReadBytes(cChars);
				text = Encoding.Default.GetString(btc);
			}

			if (text.Trim().Length == 0 || m_metaFont == null)
				return;

			EmfExtTextOut(ptlRef, rcBounds, rcl, text, fOptions, dx, poly);
		}

		private void ChordArc(BinaryReader br, bool pie, bool fill)
		{
			// Reads the bounding box and the two radial end points, all converted, and hands them
			// to the point form of EmfPieArc.
			RectangleF rc = ReadRectangle(br);
			PointF ptStart = ReadPoint(br);
			PointF ptEnd = ReadPoint(br);
			EmfPieArc(rc, ptStart, ptEnd, pie, fill);
		}

		private void Polygon(BinaryReader br, bool fSmall, bool fClose, bool fPointPosition)
		{
			// For the -To variants the current point is prepended in an extra slot and the last
			// point becomes the new current point. Example: a PolylineTo with 3 points draws 4,
			// starting at m_currPoint. The bounds are read and discarded.
			ReadRectangle(br); // bounds
			Int32 cpt = br.ReadInt32();
			if (fPointPosition) cpt++;
			PointF[] pointf = new PointF[cpt];
			int ipt = 0;
			// start from the current position
			if (fPointPosition) pointf[ipt++] = m_currPoint;
			for (int i = ipt; i < cpt; i++)
			{
				pointf[i] = fSmall ? ReadPointShort(br) : ReadPoint(br);
			}
			EmfPolygon(pointf, fClose);
			if (fPointPosition)
				m_currPoint = pointf[cpt-1];
		}

		private void PolyPolygon(BinaryReader br, bool fSmall, bool fClose)
		{
			// All polygon point counts precede any points, so arrays are sized first and then
			// filled in order.
			ReadRectangle(br); // bounds
			int nPolys = br.ReadInt32();
			br.ReadInt32(); // total number of points
			PointF[][] polys = new PointF[nPolys][];
			for (int i = 0; i < nPolys; i++)
			{
				polys[i] = new PointF[br.ReadInt32()];
			}
			for (int i = 0; i < nPolys; i++)
			{
				for (int j = 0; j < polys[i].Length; j++)
				{
					polys[i][j] = fSmall ? ReadPointShort(br) : ReadPoint(br);
				}
			}
			EmfPolyPolygon(polys, fClose);
		}

		private void PolyBezier(BinaryReader br, bool fSmall, bool fPointPosition)
		{
			// For the -To variants the current point becomes the first control point, and the last
			// point becomes the new current point.
			ReadRectangle(br); // bounds
			Int32 cpt = br.ReadInt32();
			if (fPointPosition) cpt++;
			PointF[] pointf = new PointF[cpt];
			int ipt = 0;
			// start from the current position
			if (fPointPosition) pointf[ipt++] = m_currPoint;
			for (int i = ipt; i < pointf.Length; i++)
			{
				pointf[i] = fSmall ? ReadPointShort(br) : ReadPoint(br);
			}
			EmfPolyBezier(pointf);
			if (fPointPosition)
				m_currPoint = pointf[pointf.Length-1];
		}

		private void FillRgn(BinaryReader br)
		{
			// The brush handle follows the bounds and region size, with high-bit handles taken as
			// stock objects. Each rectangle is read after an integer size: 8 reads 16-bit corners,
			// 16 reads 32-bit corners, other sizes read nothing more. Only solid brushes fill.
			ReadDeviceRect(br); // bounds
			br.ReadInt32(); // region data size
			int brushId = br.ReadInt32();
			object gdiObject = (brushId & 0x80000000) == 0 ? m_hgdi[brushId] : GetStockObject(brushId);
			br.ReadInt32(); // header size
			br.ReadInt32(); // region type
			int nCount = br.ReadInt32();

			Brush brush = (Brush) gdiObject;
			if (brush != null && brush is SolidBrush)
			{
				Brush brushOld = m_brush;
				m_brush = brush;
				for (int i = 0; i < nCount; i++)
				{
					RectangleF rc;
					int size = br.ReadInt32();
					if (size == 8)
					{
						rc = ReadRectShort(br);
						EmfFillRectangle(rc);
					}
					else if (size == 16)
					{
						rc = ReadRectangle(br);
						EmfFillRectangle(rc);
					}
				}
				m_brush = brushOld;
			}
		}

		/// <summary>
		/// Device rectangles bypass ConvertPoint: pixels are scaled to points by resolution and the
		/// factors, and right and bottom are treated as inclusive by adding one. Example: 0 to 95
		/// at 96 DPI with factor 1 gives a width of 72 points.
		/// </summary>
		public RectangleF ReadDeviceRect(BinaryReader br)
		{
			float left = br.ReadInt32() * 72f / m_mmResolution.X * XFactor;
			float top = br.ReadInt32() * 72f / m_mmResolution.Y * YFactor;
			float right = (br.ReadInt32() + 1) * 72f / m_mmResolution.X * XFactor;
			float bottom = (br.ReadInt32() + 1) * 72f / m_mmResolution.Y * YFactor;
			return new RectangleF(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// The position is converted as a point and the size through ReadSizeF, so translation
		/// affects only the position.
		/// </summary>
		public RectangleF ReadRectangleF(BinaryReader br)
		{
			PointF pt = ReadPointF(br);
			SizeF sz = ReadSizeF(br);
			return new RectangleF(pt.X, pt.Y, sz.Width, sz.Height);
		}

		public RectangleF ReadRectangleS(BinaryReader br)
		{
			PointF pt = ReadPointShort(br);
			SizeF sz = ReadSizeShort(br);
			return new RectangleF(pt.X, pt.Y, sz.Width, sz.Height);
		}

		public PointF ReadPointF(BinaryReader br)
		{
			PointF pt = PointF.Empty;
			pt.X = br.ReadSingle();
			pt.Y = br.ReadSingle();
			return ConvertPoint(pt);
		}

		/// <summary>
		/// Converts the size as a point and subtracts the converted origin, so translations cancel
		/// and only scaling acts.
		/// </summary>
		public SizeF ReadSizeF(BinaryReader br)
		{
			PointF origin = ConvertPoint(PointF.Empty);
			PointF pt = ReadPointF(br);
			return new SizeF(pt.X - origin.X, pt.Y - origin.Y);
		}

		/// <summary>
		/// Two corners as 16-bit points; the size is their difference after conversion.
		/// </summary>
		public RectangleF ReadRectShort(BinaryReader br)
		{
			PointF pt1 = ReadPointShort(br);
			PointF pt2 = ReadPointShort(br);
			return new RectangleF(pt1.X, pt1.Y, pt2.X - pt1.X, pt2.Y - pt1.Y);
		}

		/// <summary>
		/// Two corners as 32-bit points; the size is their difference after conversion.
		/// </summary>
		public RectangleF ReadRectangle(BinaryReader br)
		{
			PointF pt1 = ReadPoint(br);
			PointF pt2 = ReadPoint(br);
			return new RectangleF(pt1.X, pt1.Y, pt2.X - pt1.X, pt2.Y - pt1.Y);
		}

		public PointF ReadPoint(BinaryReader br)
		{
			Point pt = Point.Empty;
			pt.X = br.ReadInt32();
			pt.Y = br.ReadInt32();
			return ConvertPoint(pt);
		}

		public PointF ReadPointShort(BinaryReader br)
		{
			Point pt = Point.Empty;
			pt.X = br.ReadInt16();
			pt.Y = br.ReadInt16();
			return ConvertPoint(pt);
		}

		/// <summary>
		/// Relative offsets are signed bytes, from -128 to 127 before conversion.
		/// </summary>
		public SizeF ReadSizeByte(BinaryReader br)
		{
			Point pt = Point.Empty;
			pt.X = br.ReadSByte();
			pt.Y = br.ReadSByte();
			PointF ptf = ConvertPoint(pt);
			return new SizeF(ptf.X, ptf.Y);
		}

		public SizeF ReadSizeShort(BinaryReader br)
		{
			PointF origin = ConvertPoint(PointF.Empty);
			PointF pt = ReadPointShort(br);
			return new SizeF(pt.X - origin.X, pt.Y - origin.Y);
		}

		public SizeF ReadSize(BinaryReader br)
		{
			PointF origin = ConvertPoint(PointF.Empty);
			PointF pt = ReadPoint(br);
			return new SizeF(pt.X - origin.X, pt.Y - origin.Y);
		}

		/// <summary>
		/// A point count followed by that many float points, each converted.
		/// </summary>
		public PointF[] ReadPath(BinaryReader br)
		{
			List<PointF> points = new List<PointF>();
			int count = br.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				points.Add(ReadPointF(br));
			}
			return points.ToArray();
		}

		/// <summary>
		/// Every style except BS_NULL becomes a solid brush of the record color; the hatch value is
		/// read only to advance.
		/// </summary>
		private Brush ReadBrushIndirect(BinaryReader br)
		{
			int style = br.ReadInt32();
			int color = br.ReadInt32();
			br.ReadInt32(); // hatch
			return new SolidBrush(style == BS_NULL ? Color.Transparent : ColorTranslator.FromWin32(color));
		}

		/// <summary>
		/// The width is read as a point and its X part used; the style is masked to its dash bits
		/// before CreatePen.
		/// </summary>
		private Pen ReadPen(BinaryReader br)
		{
			int style = br.ReadInt32();
			SizeF width = ReadSize(br);
			int color = br.ReadInt32();
			return CreatePen(color, width.Width, style & PS_STYLE_MASK, new float[0]);
		}

		/// <summary>
		/// The bitmap brush fields are skipped; width and custom dash entries are converted to
		/// output units, and the pen is built with the full style so end-cap and join bits take
		/// effect.
		/// </summary>
		protected Pen ReadExtPen(BinaryReader br)
		{
			br.ReadInt32(); // offBmi
			br.ReadInt32(); // cbBmi
			br.ReadInt32(); // offBits
			br.ReadInt32(); // cbBits
			int style = br.ReadInt32();
			int width = br.ReadInt32();
			br.ReadInt32(); // brush style
			int color = br.ReadInt32();
			br.ReadInt32(); // hatch
			int numEntries = br.ReadInt32();
			float[] pattern = new float[numEntries];
			for (int i = 0; i < numEntries; i++)
			{
				pattern[i] = ConvertSize((float) br.ReadInt32());
			}
			return CreatePen(color, ConvertSize((float) width), style, pattern);
		}

		/// <summary>
		/// Builds a GDI+ pen from a GDI style word: a style equal to PS_NULL gives a transparent
		/// pen, the low nibble picks the dash style, bits 8-11 the caps and bits 12-15 the join.
		/// Values matching no case keep the GDI+ defaults.
		/// </summary>
		protected Pen CreatePen(int color, float width, int style, float[] pattern)
		{
			Pen pen = new Pen(style == PS_NULL ? Color.Transparent : ColorTranslator.FromWin32(color), width);

			switch (style & PS_STYLE_MASK)
			{
				case PS_DASH:
					pen.DashStyle = DashStyle.Dash;
					break;
				case PS_DOT:
					pen.DashStyle = DashStyle.Dot;
					break;
				case PS_DASHDOT:
					pen.DashStyle = DashStyle.DashDot;
					break;
				case PS_DASHDOTDOT:
					pen.DashStyle = DashStyle.DashDotDot;
					break;
				case PS_USERSTYLE:
					for (int i = 0; i < pattern.Length; i++)
					{
						// Zero entries in a user dash pattern become 1e-08, so every value given
						// to DashPattern is positive.
						if (pattern[i] == 0f)
							pattern[i] = 1e-08f;
					}
					pen.DashStyle = DashStyle.Custom;
					pen.DashPattern = pattern;
					break;
			}

			switch (style & PS_ENDCAP_MASK)
			{
				case PS_ENDCAP_ROUND:
					pen.StartCap = pen.EndCap = LineCap.Round;
					pen.DashCap = DashCap.Round;
					break;
				case PS_ENDCAP_SQUARE:
					pen.StartCap = pen.EndCap = LineCap.Square;
					pen.DashCap = DashCap.Flat;
					break;
				case PS_ENDCAP_FLAT:
					pen.StartCap = pen.EndCap = LineCap.Flat;
					pen.DashCap = DashCap.Flat;
					break;
			}

			switch (style & PS_JOIN_MASK)
			{
				case PS_JOIN_ROUND:
					pen.LineJoin = LineJoin.Round;
					break;
				case PS_JOIN_BEVEL:
					pen.LineJoin = LineJoin.Bevel;
					break;
				case PS_JOIN_MITER:
					pen.LineJoin = LineJoin.Miter;
					break;
			}

			return pen;
		}

		protected MetaFont ReadFont(BinaryReader br)
		{
			return new MetaFont(this, br);
		}

		/// <summary>
		/// Six floats in the order passed as an XFORM to SetWorldTransform.
		/// </summary>
		protected float[] ReadTransform(BinaryReader br)
		{
			float[] trans = new float[6];
			for (int i = 0; i < trans.Length; i++)
			{
				trans[i] = br.ReadSingle();
			}
			return trans;
		}

		private object GetStockObject(int objId)
		{
			// The table is built once under s_stockLock and shared by all converters. The high bit
			// is masked off before lookup, and a handle without it returns null. Example:
			// 0x80000007 gives Pens.Black.
			lock (s_stockLock)
			{
				if (s_stockObjects == null)
				{
					Font fixedFont = new Font(FontFamily.GenericMonospace, 12f);
					Font variableFont = new Font(FontFamily.GenericSansSerif, 12f);
					s_stockObjects = new Dictionary<int, object>();
					s_stockObjects.Add(0, Brushes.White);
					s_stockObjects.Add(1, Brushes.LightGray);
					s_stockObjects.Add(2, Brushes.Gray);
					s_stockObjects.Add(3, Brushes.DarkGray);
					s_stockObjects.Add(4, Brushes.Black);
					s_stockObjects.Add(5, Brushes.Transparent);
					s_stockObjects.Add(6, Pens.White);
					s_stockObjects.Add(7, Pens.Black);
					s_stockObjects.Add(8, Pens.Transparent);
					s_stockObjects.Add(10, fixedFont);
					s_stockObjects.Add(11, fixedFont);
					s_stockObjects.Add(12, variableFont);
					s_stockObjects.Add(13, variableFont);
					s_stockObjects.Add(14, variableFont);
					s_stockObjects.Add(15, variableFont);
					s_stockObjects.Add(16, fixedFont);
					s_stockObjects.Add(17, variableFont);
					s_stockObjects.Add(18, Brushes.White);
					s_stockObjects.Add(19, Pens.White);
				}
			}
			if ((objId & 0x80000000) != 0)
			{
				objId &= int.MaxValue;
				return s_stockObjects[objId];
			}
			return null;
		}

#endregion // EMF+ parsing functions.

		/// <summary>
		/// Exposes the reference DC during Render, used by MetaFont to resolve logical fonts; zero
		/// otherwise.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public IntPtr HdcXform
		{ get { return m_hdcXform; } }

#region Coordinate conversions.

		/// <summary>
		/// SaveDC first writes text alignment and colors into the reference DC so the DC's own save
		/// stack keeps them, then saves the DC and pushes the clip rectangle and last world matrix.
		/// RestoreDC restores by the record's index, reads the text state back, and pops both
		/// stacks, clearing the values when nothing was saved.
		/// </summary>
		protected virtual void EmfPlusSaveRestoreDC(EmfPlusRecordType recordType, BinaryReader br)
		{
			IntPtr hdc = m_hdcXform;
			switch (recordType)
			{
				case EmfPlusRecordType.EmfSaveDC:
				{
					SetTextAlign(hdc, m_textAlign);
					SetTextColor(hdc, ColorTranslator.ToWin32(m_textBrush.Color));
					SetBkColor(hdc, ColorTranslator.ToWin32(m_bkBrush.Color));

					SaveDC(hdc);
					// save clip region
					if (m_clipStack == null)
						m_clipStack = new System.Collections.Generic.Stack<RectangleF>();
					m_clipStack.Push(m_clipRect);
					if (m_prevMapsStack == null)
						m_prevMapsStack = new System.Collections.Generic.Stack<float[]>();
					m_prevMapsStack.Push(m_prevMap);
				}
				break;

				case EmfPlusRecordType.EmfRestoreDC:
				{
					RestoreDC(hdc, br.ReadInt32 ());

					m_textAlign = GetTextAlign(hdc);
					m_textBrush = new SolidBrush(ColorTranslator.FromWin32(GetTextColor(hdc)));
					m_bkBrush = new SolidBrush(ColorTranslator.FromWin32(GetBkColor(hdc)));

					// restore clip region
					if (m_clipStack != null && m_clipStack.Count > 0)
						m_clipRect = m_clipStack.Pop();
					else
						m_clipRect = RectangleF.Empty;
					if (m_prevMapsStack != null && m_prevMapsStack.Count > 0)
						m_prevMap = m_prevMapsStack.Pop();
					else
						m_prevMap = null;
				}
				break;
			}
		}

		private void EmfTransform(EmfPlusRecordType recordType, BinaryReader br)
		{
			// Set replaces the DC world transform and remembers the matrix in m_prevMap; Modify
			// combines it on the DC using the mode read after the matrix.
			IntPtr hdc = m_hdcXform;
			// get our matrix
			float[] map = ReadTransform (br);
			// apply transform
			switch(recordType)
			{
				// Set a new DC's transformation matrix
				case EmfPlusRecordType.EmfSetWorldTransform:
				{
					SetWorldTransform(hdc, map);
					m_prevMap = map;
				}
				break;

				// Modify the DC's transformation matrix
				case EmfPlusRecordType.EmfModifyWorldTransform:
				{
					ModifyWorldTransform(hdc, map, br.ReadInt32());
				}
				break;
			}
		}

		private void EmfSetMapping(EmfPlusRecordType recordType, BinaryReader br)
		{
			// Extents, origins and scale factors are applied to the reference DC with the record
			// values unchanged.
			IntPtr hdc = m_hdcXform;
			switch(recordType)
			{
				case EmfPlusRecordType.EmfSetWindowExtEx:
				case EmfPlusRecordType.EmfSetViewportExtEx:
				{
					Int32 x = br.ReadInt32 ();
					Int32 y = br.ReadInt32 ();
					if (recordType == EmfPlusRecordType.EmfSetViewportExtEx)
						SetViewportExtEx(hdc, x, y, IntPtr.Zero);
					else
						SetWindowExtEx(hdc, x, y, IntPtr.Zero);
				}
				break;

				case EmfPlusRecordType.EmfSetWindowOrgEx:
				case EmfPlusRecordType.EmfSetViewportOrgEx:
				{
					Int32 x = br.ReadInt32 ();
					Int32 y = br.ReadInt32 ();
					if (recordType == EmfPlusRecordType.EmfSetViewportOrgEx)
						SetViewportOrgEx(hdc, x, y, IntPtr.Zero);
					else
						SetWindowOrgEx(hdc, x, y, IntPtr.Zero);
				}
				break;

				case EmfPlusRecordType.EmfScaleViewportExtEx:
				case EmfPlusRecordType.EmfScaleWindowExtEx:
				{
					Int32 xNum = br.ReadInt32 ();
					Int32 xDen = br.ReadInt32 ();
					Int32 yNum = br.ReadInt32 ();
					Int32 yDen = br.ReadInt32 ();
					if (recordType == EmfPlusRecordType.EmfScaleViewportExtEx)
						ScaleViewportExtEx(hdc, xNum, xDen, yNum, yDen, IntPtr.Zero);
					else
						ScaleWindowExtEx(hdc, xNum, xDen, yNum, yDen, IntPtr.Zero);
				}
				break;
			}
		}

		private void EmfSetMapMode(BinaryReader br)
		{
			// The map mode is applied to the reference DC, changing how LPtoDP maps later points.
			SetMapMode(m_hdcXform, br.ReadInt32());
		}

		/// <summary>
		/// Converts a logical point to output units in stages: EMF+ world transform, page unit to
		/// pixels via ConvertUnitsHI, rounding, LPtoDP through the reference DC carrying the
		/// replayed map mode, window, viewport and world transform, then pixels to points times the
		/// factors.
		/// </summary>
		public PointF ConvertPoint(PointF ptf)
		{
			if (m_transform != null)
			{
				PointF[] pts = new PointF[] { ptf };
				m_transform.TransformPoints (pts);
				ptf = pts [0];
			}

			ptf.X = ConvertUnitsHI(ptf.X, m_mmResolution.X);
			ptf.Y = ConvertUnitsHI(ptf.Y, m_mmResolution.Y);

			// Rounding to integers drops fractions below one unit before LPtoDP. Example: page
			// unit Inch at 96 DPI maps 1.0 to 96, default mapping keeps 96, and the result is 72
			// points times XFactor.
			Point pt = Point.Round(ptf);
			lPtoDP(m_hdcXform, ref pt, 1);
			ptf.X = pt.X;
			ptf.Y = pt.Y;

			if (m_prevMap != null && GetGraphicsMode(m_hdcXform) != GM_ADVANCED)
			{
				ptf.X = ptf.X * m_prevMap[0] + ptf.X * m_prevMap[1] + m_prevMap[4];
				ptf.Y = ptf.X * m_prevMap[2] + ptf.Y * m_prevMap[3] + m_prevMap[5];
			}

			ptf.X = ptf.X * 72f / m_mmResolution.X * XFactor;
			ptf.Y = ptf.Y * 72f / m_mmResolution.Y * YFactor;

			return ptf;
		}

		/// <summary>
		/// Converts both corners and returns the absolute difference, so translation cancels and
		/// mirrored axes still give positive sizes.
		/// </summary>
		public SizeF ConvertSize(SizeF szf)
		{
			PointF aPt = ConvertPoint(PointF.Empty);
			PointF bPt = ConvertPoint(new PointF(szf.Width, szf.Height));

			return new SizeF(Math.Abs(bPt.X - aPt.X), Math.Abs(bPt.Y - aPt.Y));
		}

		/// <summary>
		/// Only the vertical difference is returned, so a non-uniform scale uses the Y scale.
		/// Example: if (0,0) converts to (0,0) and (10,10) to (5,20), the result is 20.
		/// </summary>
		public float ConvertSize(float size)
		{
			PointF aPt = ConvertPoint(PointF.Empty);
			PointF bPt = ConvertPoint(new PointF(size, size));

			// take difference
			return (Single) Math.Abs(bPt.Y - aPt.Y);
		}

		/// <summary>
		/// Scales a page-unit value to pixels at the given resolution: units per inch are 75 for
		/// Display, 300 for Document, 25.4 for Millimeter, 72 for Point and 96 for World; Pixel and
		/// other units pass through. Example: 25.4 millimeters at 96 DPI give 96.
		/// </summary>
		private Single ConvertUnitsHI(float x, float factor)
		{
			switch (m_pageUnit)
			{
				case GraphicsUnit.Display : return x * factor / 75f;
				case GraphicsUnit.Document : return x * factor / 300f;
				case GraphicsUnit.Inch : return x * factor;
				case GraphicsUnit.Millimeter : return x * factor / 25.4f;
				case GraphicsUnit.Point : return x * factor / 72f;
				case GraphicsUnit.World : return x * factor / 96f;
			}
			return x;
		}

#endregion

	}

}
