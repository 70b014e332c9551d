using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.IO;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using GrapeCity.QuaveRen.Drawing;
using StringFormat = System.Drawing.StringFormat;
using StringFormatFlags = System.Drawing.StringFormatFlags;
using StringTrimming = System.Drawing.StringTrimming;

namespace DataDynamics.QuaveRen.Export.InternalC
{
	/// <summary>
	/// Geometry and text-measuring helpers for page export. Coordinates are in inches and padding
	/// is in points, converted with /72.
	/// </summary>
	internal static class CanvasUtils
	{
		private const float DEFAULTPIXELSPERINCH = 96.0f;

		/// <summary>
		/// Tolerance for InsideRect, so an item that overshoots the clip edge by float noise still
		/// counts as inside.
		/// </summary>
		private static readonly float threshold = 0.00001f;

		/// <summary>
		/// Wraps one page in a new SectionDocument so the document filter can run on it. Any page
		/// count other than one throws.
		/// </summary>
		internal static IFilteredPage ConvertToFilteredPage(global::GrapeCity.QuaveRen.Document.Section.Page page)
		{
			IFilteredDocument filtDoc = FilteredDocumentFactory.ConvertToFilteredDocument(new SectionDocument {Pages = {page}});
			if (filtDoc.PagesCount != 1)
			{
				throw new InvalidDataException("IFilteredDocument contains not one pages!");
			}
			return filtDoc.Pages.First();
		}

		/// <summary>
		/// Rounds each coordinate to thousandths before comparing. For example, 1.2344 becomes
		/// (int)(1.2349*1000) = 1234. X, Y and Width must match exactly after rounding. Height may
		/// differ by up to 35 units, which is 0.035.
		/// </summary>
		public static bool AreBoundsClose(RectangleF a, RectangleF b)
		{
			var ax = (int)((a.X + 0.0005f) * 1000f);
			var bx = (int)((b.X + 0.0005f) * 1000f);
			if (ax != bx)
				return false;
			var ay = (int)((a.Y + 0.0005f) * 1000f);
			var by = (int)((b.Y + 0.0005f) * 1000f);
			if (ay != by)
				return false;
			var aw = (int)((a.Width + 0.0005f) * 1000f);
			var bw = (int)((b.Width + 0.0005f) * 1000f);
			if (aw != bw)
				return false;
			var ah = (int)((a.Height + 0.0005f) * 1000f);
			var bh = (int)((b.Height + 0.0005f) * 1000f);
			// y-axis is different, all other seems to be accurate
			if (Math.Abs(ah - bh) > 35)
				return false;
			return true;
		}

		/// <summary>
		/// Touching an edge counts as overlapping, so a zero-size point on the border is not
		/// outside. A negative width or height always returns false.
		/// </summary>
		internal static bool OutsideRect(RectangleF pcr, float elementX, float elementY, float elementWidth, float elementHeight)
		{
			if (elementWidth < 0 || elementHeight < 0)
				return false;

			if (((elementX + elementWidth >= pcr.Left) && (elementX <= pcr.Right)) &&
				((elementY + elementHeight >= pcr.Top) && (elementY <= pcr.Bottom)))
				return false;
			return true;
		}

		/// <summary>
		/// An edge may overshoot the clip rectangle by up to threshold and still count as inside. A
		/// negative width or height returns false.
		/// </summary>
		internal static bool InsideRect(RectangleF pcr, float x, float y, float w , float h)
		{
			if (w < 0 || h < 0)
				return false;
			var bounds = new RectangleF(x, y, w, h);
			if ((pcr.Left - bounds.Left) > threshold)
					return false;
			if ((bounds.Right - pcr.Right) > threshold)
				return false;
			if ((bounds.Bottom - pcr.Bottom) > threshold)
				return false;
			if ((pcr.Top - bounds.Top) > threshold)
				return false;
			return true;
		}

		/// <summary>
		/// Returns true when the line is dropped (pNew is null) and false when pNew holds the
		/// visible part. A clip rectangle with zero width or height drops every line.
		/// </summary>
		internal static bool ClipLine(RectangleF pCR, out LineItem pNew, LineItem pOld)
		{
			if (pCR.Height == 0 || pCR.Width == 0)
			{
				pNew = null;
				return true;
			}

			float ol = Math.Min(pOld.X1, pOld.X2);
			float or = Math.Max(pOld.X1, pOld.X2);
			float ot = Math.Min(pOld.Y1, pOld.Y2);
			float ob = Math.Max(pOld.Y1, pOld.Y2);

			float ow = or - ol;
			float oh = ob - ot;

			// The bounding box is used instead of the segment, so a diagonal is kept whole only if
			// both ends lie inside.
			if (CanvasUtils.InsideRect(pCR, ol, ot, ow, oh))
			{
				pNew = new LineItem(pOld.X1, pOld.Y1, pOld.X2, pOld.Y2);
				return false;
			}

			if (CanvasUtils.OutsideRect(pCR, ol, ot, ow, oh))
			{
				pNew = null;
				return true;
			}


			// A vertical line lying on a left or right clip edge is trimmed to the clip's vertical
			// span without computing intersections.
			if ((ol == pCR.Left || ol == pCR.Right) && 0 == ow)
			{
				pNew = new LineItem(ol, Math.Max(Math.Min(pCR.Bottom, pCR.Top), Math.Min(pOld.Y1, pOld.Y2)), ol,
									Math.Min(Math.Max(pCR.Bottom, pCR.Top), Math.Max(pOld.Y1, pOld.Y2)));
				return false;
			}

			// Same for a horizontal line on the top or bottom edge, trimmed to the clip's
			// horizontal span.
			if ((ot == pCR.Top || ot == pCR.Bottom) && 0 == oh)
			{
				pNew = new LineItem(Math.Max(Math.Min(pOld.X1, pOld.X2), pCR.Left), ot,
									Math.Min(Math.Max(pOld.X1, pOld.X2), pCR.Right), ot);
				return false;
			}


			List<PointF> tmpPtsList;
            PointF pt3, pt;
			
			// Both ends are outside but the bounding box overlaps. The visible part is found from
			// where the line crosses the four edge lines.
			if (CanvasUtils.OutsideRect(pCR, pOld.X1, pOld.Y1, 0, 0) &&
				CanvasUtils.OutsideRect(pCR, pOld.X2, pOld.Y2, 0, 0))
			{

				#region

				tmpPtsList = new List<PointF>();

				if (CanvasUtils.IntersectLines(out pt3, pOld.X1, pOld.Y1, pOld.X2, pOld.Y2,
					pCR.Left, pCR.Top, pCR.Left, pCR.Bottom))
				{
					tmpPtsList.Add(pt3);
				}

				if (CanvasUtils.IntersectLines(out pt3, pOld.X1, pOld.Y1, pOld.X2, pOld.Y2,
					pCR.Right, pCR.Top, pCR.Right, pCR.Bottom))
				{
					tmpPtsList.Add(pt3);
				}

				if (CanvasUtils.IntersectLines(out pt3, pOld.X1, pOld.Y1, pOld.X2, pOld.Y2,
					pCR.Left, pCR.Top, pCR.Right, pCR.Top))
				{
					tmpPtsList.Add(pt3);
				}

				if (CanvasUtils.IntersectLines(out pt3, pOld.X1, pOld.Y1, pOld.X2, pOld.Y2,
					pCR.Left, pCR.Bottom, pCR.Right, pCR.Bottom))
				{
					tmpPtsList.Add(pt3);
				}

				// IntersectLines works on infinite lines, so hits can fall beyond the rectangle.
				// Only hits on the rectangle are kept. The rectangle grows by 0.01 each pass until
				// at least two distinct points have been collected, which absorbs rounding at
				// corners.
				int processN = tmpPtsList.Count;
				RectangleF checkRect = pCR;
				var pts = new List<PointF>();
				for (int nTry = 0; nTry < 2; )
				{
					for (int pi = 0; pi < processN; ++pi)
					{
						pt = tmpPtsList[pi];
						if (CanvasUtils.IsRectangleIncludesPoint(checkRect, pt))
						{
							if (!pts.Contains(pt))
							{
								pts.Add(pt);
								tmpPtsList.RemoveAt(pi);
								pi--;
								processN--;
							}
						}
					}

					nTry = pts.Count;
					checkRect.Inflate(new SizeF(0.01f, 0.01f));
				}

				// The loop above found at least two points. A line through a corner meets two edges
				// there, so the ends are the two points farthest apart.
				pt = pts[0];
				pt3 = pts[1];
				foreach (PointF p in pts)
					if (Math.Abs(p.X - pt.X) + Math.Abs(p.Y - pt.Y) > Math.Abs(pt3.X - pt.X) + Math.Abs(pt3.Y - pt.Y))
						pt3 = p;
				foreach (PointF p in pts)
					if (Math.Abs(p.X - pt3.X) + Math.Abs(p.Y - pt3.Y) > Math.Abs(pt.X - pt3.X) + Math.Abs(pt.Y - pt3.Y))
						pt = p;
				// A line passing outside a corner yields hits whose midpoint lies off the clip.
				if (!CanvasUtils.IsRectangleIncludesPoint(pCR, new PointF((pt.X + pt3.X) / 2f, (pt.Y + pt3.Y) / 2f)))
				{
					pNew = null;
					return true;
				}
				pNew = new LineItem(pt.X, pt.Y, pt3.X, pt3.Y);

				#endregion

				return false;
			}




			// From here on exactly one end is inside the clip, and the line crosses the clip
			// boundary once.
			tmpPtsList = new List<PointF>();

			if (CanvasUtils
				.IntersectLines(out pt3, pOld.X1, pOld.Y1, pOld.X2, pOld.Y2, pCR.Left, pCR.Top, pCR.Left, pCR.Bottom))
			{
				tmpPtsList.Add(pt3);
			}

			if (CanvasUtils
				.IntersectLines(out pt3, pOld.X1, pOld.Y1, pOld.X2, pOld.Y2, pCR.Right, pCR.Top, pCR.Right, pCR.Bottom))
			{
				tmpPtsList.Add(pt3);
			}

			if (CanvasUtils
				.IntersectLines(out pt3, pOld.X1, pOld.Y1, pOld.X2, pOld.Y2, pCR.Left, pCR.Top, pCR.Right, pCR.Top))
			{
				tmpPtsList.Add(pt3);
			}

			if (CanvasUtils
				.IntersectLines(out pt3, pOld.X1, pOld.Y1, pOld.X2, pOld.Y2, pCR.Left, pCR.Bottom, pCR.Right, pCR.Bottom))
			{
				tmpPtsList.Add(pt3);
			}

			// Same widening search as above, here against checkRectX.
			int processNX = tmpPtsList.Count;
			RectangleF checkRectX = pCR;
			var ptsX = new List<PointF>();
			for (int nTry = 0; nTry < 2; )
			{
				for (int pi = 0; pi < processNX; ++pi)
				{
					pt = tmpPtsList[pi];
					if (CanvasUtils.IsRectangleIncludesPoint(checkRectX, pt))
					{
						if (!ptsX.Contains(pt))
						{
							ptsX.Add(pt);
							tmpPtsList.RemoveAt(pi);
							pi--;
							processNX--;
						}
					}
				}

				nTry = ptsX.Count;
				checkRectX.Inflate(0.01f, 0.01f);
			}


			// Of the edge hits, only the one inside the line's own bounding box lies on the
			// segment. If the first hit is off the segment, the second is used.
			var clipRect = new RectangleF(ol, ot, ow, oh);

			pt = ptsX[0];
			if (CanvasUtils.OutsideRect(clipRect, pt.X, pt.Y, 0, 0))
			{
				pt = ptsX[1];
			}
			else
			{
				// Both hits lie on the segment, so they form the visible part directly.
				PointF ppt2 = ptsX[1];
				if (CanvasUtils.InsideRect(clipRect, ppt2.X, ppt2.Y, 0, 0))
				{
					pNew = new LineItem(pt.X, pt.Y, ppt2.X, ppt2.Y);
					return false;
				}
			}

			// The visible part runs from the boundary hit to whichever original end is inside the
			// clip.
			PointF ppt3;
			if (CanvasUtils.OutsideRect(pCR, pOld.X1, pOld.Y1, 0, 0))
			{
				ppt3 = new PointF(pOld.X2,pOld.Y2);
			}
			else
			{
				ppt3 = new PointF(pOld.X1,pOld.Y1);
			}

			pNew = new LineItem(pt.X, pt.Y, ppt3.X, ppt3.Y);
			return false;
		}

		//проверяет. лежит ли точка в измерении прямоугольника
		private static bool IsRectangleIncludesPoint(RectangleF r, PointF p)
		{
			float threh = 0.000001f;
			float threl = -0.000001f;
			return (p.X - r.X >= threl) && (p.X - r.Right <= threh)
				&& (p.Y - r.Y >= threl) && (p.Y - r.Bottom <= threh);
		}

		//проверяет, пересекаются ли 2 линии
		internal static bool IntersectLines(out PointF ppointout,
			float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
		{
			// Treats both segments as infinite lines: a returned point need not lie on either
			// segment. Collinear inputs return the first segment's start point.
			float ax1 = x1, ax2 = x2, ax3 = x3, ax4 = x4;
			float ay1 = y1, ay2 = y2, ay3 = y3, ay4 = y4;

			float a, b;
			// Vertical lines have no slope, so they are handled first to avoid dividing by zero.
			if (x1 == x2)
			{
				if (x3 == x4)
				{
					if (x3 == x2)
					{
						ppointout = new PointF(x1, y1);
						return true;
					}
					ppointout = PointF.Empty;
					return false;
				}
				float y = ay3 + (ax1 - ax3)*(ay4 - ay3)/(ax4 - ax3);
				ppointout = new PointF(x1, y);
				return true;
			}
			if (x3 == x4)
			{
				float y = ay1 + (ax3 - ax1)*(ay2 - ay1)/(ax2 - ax1);
				ppointout = new PointF(x3, y);
				return true;
			}

			a = (ay2 - ay1)/(ax2 - ax1);
			b = (ay4 - ay3)/(ax4 - ax3);

			// Equal slopes mean parallel lines. Both lines are evaluated at x = 1, and equal
			// values there mean the lines coincide.
			if (1 == a/b)
			{
				float tmpv1 = ay1 + (1 - ax1)*(ay2 - ay1)/(ax2 - ax1);
				float tmpv2 = ay3 + (1 - ax3)*(ay4 - ay3)/(ax4 - ax3);
				if (tmpv1 == tmpv2)
				{
					ppointout = new PointF(x1, y1);
					return true;
				}
				ppointout = PointF.Empty;
				return false;
			}

			// Solves a*(x - x1) + y1 = b*(x - x3) + y3 for x. The y value then comes from the
			// first line.
			float x = (ay3 - ay1)/(a - b) - ax3/(a/b - 1) + ax1/(1 - b/a);
			float y1_ = (x - ax1)*a + ay1;
			ppointout = new PointF(x, y1_);
			return true;
		}

		/// <summary>
		/// Clip Canvas BorderItem if it's visible only partially.
		/// </summary>
		/// <param name="oBorder">A border item to clip</param>
		/// <param name="clipRect">The clipping rectangle</param>
		/// <returns>true if the item is visible and false otherwise</returns>
		internal static bool ClipBorderItem(BorderItem oBorder, RectangleF clipRect)
		{
			#region Clip border

			// Each side cut by the clip loses its border style, so no line is drawn where the box
			// was cut.
			if (clipRect.Contains(oBorder.Bounds))
			{
				return true;
			}

			if (CanvasUtils.OutsideRect(clipRect, oBorder.Bounds.Left, oBorder.Bounds.Top, oBorder.Bounds.Width,
			                            oBorder.Bounds.Height))
			{
				return false;
			}
			
			if (oBorder.Bounds.Top < clipRect.Top)
			{
				oBorder.Bounds = RectangleF.FromLTRB(oBorder.Bounds.Left, clipRect.Top,
				                                     oBorder.Bounds.Right, oBorder.Bounds.Bottom);
				oBorder.InternalBorder.TopStyle = BorderLineStyle.None;
			}

			if (oBorder.Bounds.Left < clipRect.Left)
			{
				oBorder.Bounds = RectangleF.FromLTRB(clipRect.Left, oBorder.Bounds.Top,
				                                     oBorder.Bounds.Right, oBorder.Bounds.Bottom);
				oBorder.InternalBorder.LeftStyle = BorderLineStyle.None;
			}

			if (oBorder.Bounds.Right > clipRect.Right)
			{
				oBorder.Bounds = RectangleF.FromLTRB(oBorder.Bounds.Left, oBorder.Bounds.Top,
				                                     clipRect.Right, oBorder.Bounds.Bottom);
				oBorder.InternalBorder.RightStyle = BorderLineStyle.None;
			}

			if (oBorder.Bounds.Bottom > clipRect.Bottom)
			{
				oBorder.Bounds = RectangleF.FromLTRB(oBorder.Bounds.Left, oBorder.Bounds.Top,
				                                     oBorder.Bounds.Right, clipRect.Bottom);
				oBorder.InternalBorder.BottomStyle = BorderLineStyle.None;
			}

			#endregion

			return true;
		}

		/// <summary>
		/// Clip shape if it's visible only partially.
		/// See also comments to ClipImage.
		/// </summary>
		/// <param name="itemBounds">bounds of CanvasItem(Image or Shape) to clip</param>
		/// <param name="clipRect">The coordinates of the lain to clip</param>
		/// <returns>true if the item is visible and false otherwise</returns>
		public static bool ClipShapeBounds(ref RectangleF itemBounds, RectangleF clipRect)
		{
			// Returns false when nothing is visible. Otherwise itemBounds is narrowed to its
			// intersection with clipRect, or left as is when wholly inside.
			var l = itemBounds.X;
			var t = itemBounds.Y;
			var w = itemBounds.Width;
			var h = itemBounds.Height;
			if (CanvasUtils.OutsideRect(clipRect, l, t, w, h))
			{
				return false;
			}
			if (CanvasUtils.InsideRect(clipRect, l, t, w, h))
			{
				return true;
			}
			// A rectangle that only touches the clip passes OutsideRect but intersects with zero
			// area, so it is rejected here.
			var intersect = RectangleF.Intersect(clipRect, itemBounds);
			if (intersect.Height <= 0 || intersect.Width <= 0)
			{
				return false;
			}
			itemBounds = intersect;
			return true;
		}

		/// <summary>
		/// Clip image if it's visible only partially.
		/// </summary>
		/// <param name="sourceImage">image to clip</param>
		/// <param name="imageBounds">bounds of CanvasItem(Image or Shape) to clip</param>
		/// <param name="clipRect">The coordinates of the lain to clip</param>
		/// <returns>whether the image is invisible, wholly visible or clipped</returns>
		public static ClipResult ClipImage(ref Image sourceImage, ref RectangleF imageBounds, RectangleF clipRect)
		{
			var l = imageBounds.X;
			var t = imageBounds.Y;
			var w = imageBounds.Width;
			var h = imageBounds.Height;
			if (CanvasUtils.OutsideRect(clipRect, l, t, w, h))
			{
				return ClipResult.Invisible;
			}
			if (CanvasUtils.InsideRect(clipRect, l, t, w, h))
			{
				return ClipResult.WholePicture;
			}
			var intersect = RectangleF.Intersect(clipRect, imageBounds);
			if (intersect.Height <= 0 || intersect.Width <= 0)
			{
				return ClipResult.Invisible;
			}

			try
			{
				// The clipped bitmap is sized at 96 DPI from the visible area in inches. For
				// example, a 1.5 in by 0.5 in area gives 144 by 48 pixels. An area under half a
				// pixel rounds to 0 and is treated as invisible.
				var wPix = CanvasUtils.InchesToPixels(intersect.Width, CanvasUtils.DEFAULTPIXELSPERINCH);
				var hPix = CanvasUtils.InchesToPixels(intersect.Height);
				if (wPix == 0 || hPix == 0)
				{
					return ClipResult.Invisible;
				}
				var clippedImage = new Bitmap(wPix, hPix, PixelFormat.Format32bppArgb);
				// SelectObject will resample image, so this will keep the original resolution
				clippedImage.SetResolution(sourceImage.HorizontalResolution, sourceImage.VerticalResolution);
				var gClippedImage = Graphics.FromImage(clippedImage);
				var compressedX = intersect.X - imageBounds.X;
				var compressedY = intersect.Y - imageBounds.Y;
				// The source rectangle takes the same fraction of the image as intersect takes of
				// imageBounds. For example, a 200 px wide image in 2 in bounds, clipped to start
				// 0.5 in in and 1 in wide, uses source x = 50 and width = 100.
				gClippedImage.DrawImage(sourceImage,
				                        new RectangleF(0, 0, wPix, hPix),
				                        new RectangleF(
				                            (sourceImage.Width*compressedX)/imageBounds.Width,
				                            (sourceImage.Height*compressedY)/imageBounds.Height,
				                            (sourceImage.Width*intersect.Width)/imageBounds.Width,
				                            (sourceImage.Height*intersect.Height)/imageBounds.Height)
					, GraphicsUnit.Pixel);
				gClippedImage.Dispose();
				// The caller's image and bounds are replaced only on success. The original image
				// is not disposed here.
				sourceImage = clippedImage;
				imageBounds = intersect;
				return ClipResult.Partial;
			}
			catch (Exception e)
			{
				throw new ApplicationException("An unexpected error occured while clipping a CanvasItem.", e);
			}
		}

		public enum ClipResult
		{
			Invisible = 0,
			WholePicture = 1,
			Partial = 2
		}

		/// <summary>
		/// Convert inches to pixels.
		/// </summary>
		/// <param name="inches">The inches.</param>
		/// <param name="dpi">The dpi.</param>
		/// <returns>pixels</returns>
		private static int InchesToPixels(float inches, float dpi)
		{
			// Convert.ToInt32 rounds to the nearest integer, with halves going to even, rather
			// than truncating.
			return Convert.ToInt32(inches*dpi);
		}

		/// <summary>
		/// OVERLOADED. Convert inches to pixels.
		/// Used DefaultPixelPerInch = 96 as dpi by default.
		/// </summary>
		/// <param name="inches">Количество дюймов</param>
		/// <returns>pixels</returns>
		private static int InchesToPixels(float inches)
		{
			return InchesToPixels(inches, CanvasUtils.DEFAULTPIXELSPERINCH);
		}


		/// <summary>
		/// Gets the text from CanvasItem.
		/// If CanvasItems doesn't draw any text - returns String.Empty
		/// </summary>
		/// <param name="canvasItem">CanvasItem like DrawText2, DrawTextLink, TextOut, DrawText</param>
		/// <returns></returns>
		public static string GetTextFromCanvasItem(CanvasItem canvasItem)
		{
			// Returns String.Empty for any item type not listed, never null from this branch.
			if (canvasItem is DrawText2)
				return (canvasItem as DrawText2).Text;
			if (canvasItem is DrawTextLink)
				return (canvasItem as DrawTextLink).Text;
			if (canvasItem is TextOut)
				return (canvasItem as TextOut).Text;
			if (canvasItem is DrawText)
				return (canvasItem as DrawText).Text;

			return String.Empty;
		}

		//Method prevents AV
		private static void SafeDispose(Object objectToDispose)
		{
			if (objectToDispose == null) return;
			try
			{
				((IDisposable) objectToDispose).Dispose();
			}
			catch (System.InvalidCastException)
			{
			}
			catch (Exception)
			{
			}
		}

		public static StringFormat InitStringFormat()
		{
			// Cloned so the shared GenericTypographic instance is never changed by the flags set
			// here.
			var stringFormat = (StringFormat) StringFormat.GenericTypographic.Clone();
			stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
			stringFormat.Trimming = StringTrimming.Character;
			return stringFormat;
		}


		/// <summary>
		/// Determines the amount of given text which fits with in the specified layout area.
		/// Includes character spacing into an account
		/// </summary>
		/// <param name="referenceGraphics">The graphics context.</param>
		/// <param name="text">The text string to measure.</param>
		/// <param name="font">The <see cref="System.Drawing.Font"/> definition to apply to the text string. </param>
		/// <param name="size">A <see cref="SizeF"/> structure that specifies the maximum layout area for the text. </param>
		/// <param name="stringFormat">A <see cref="StringFormat"/> that specifies text formatting information.</param>
		/// <param name="characterSpacing">A float value that represents the additional character spacing of the text.</param>
		/// <param name="padding">A <see cref="PaddingEx"/> that specifies the space to add to the measured size.</param>
		/// <param name="charactersFitted">The actual number of text characters that will fit within an enclosed area.</param>
		/// <param name="linesFilled">The number of text lines that get displayed within an enclosed area.</param>
		/// <param name="scaleX">Value needed for correct text wrapping in case of scale canvas</param>
		/// <returns>A <see cref="SizeF"/> structure representing the size of the string.</returns>
		internal static SizeF MeasureString(Graphics referenceGraphics, string text,
											System.Drawing.Font font, SizeF size, StringFormat stringFormat,
											float characterSpacing, PaddingEx padding,
											out int charactersFitted, out int linesFilled,
											float scaleX = 1f)
		{
			// The width is divided by scaleX so wrapping on a scaled canvas matches unscaled
			// measurement. Character spacing is scaled back up to match.
			size.Width /= scaleX;
			SizeF strSize = referenceGraphics.MeasureString(text, font, size, stringFormat,
															out charactersFitted, out linesFilled);

			if (characterSpacing != 0)
			{
				characterSpacing *= scaleX;
				// Spacing is added between characters only, so n fitted characters add n - 1 gaps.
				// For example, 10 characters with 0.01 spacing add 0.09 to the width.
				if (charactersFitted > 1)
					strSize.Width += characterSpacing*(charactersFitted - 1);
				if (strSize.Width > size.Width)
				{
					// When spacing pushes the width past the limit, characters are dropped from
					// the end until the width fits. The result can reach 0.
					string sub = text.Substring(0, charactersFitted - 1);
					for (; sub.Length > 0; sub = sub.Substring(0, sub.Length - 1))
					{
						strSize = referenceGraphics.MeasureString(sub, font, size, stringFormat);
						if (sub.Length > 1)
							strSize.Width += characterSpacing*(sub.Length - 1);
						if (strSize.Width <= size.Width)
							break;
					}
					charactersFitted = sub.Length;
				}
			}

			return strSize;

		}

		/// <summary>
		/// Splits text into lines that each fit the visible width, for justified output. The
		/// PageUnit is switched to inches while measuring and restored afterwards.
		/// </summary>
		private static string[] GetLinesForJustify(string text, RectangleF visibleArea, ExportContext context, Graphics referenceGraphics, StringFormat stringFormat, Func<int, string, ExportContext, int> handleWrapMode)
		{
			if (string.IsNullOrEmpty(text))
				return new string[0];

			var lines = new List<string>();
			// Set PageUnit to Inches
			GraphicsUnit oldGraphicsUnit = referenceGraphics.PageUnit;
			referenceGraphics.PageUnit = GraphicsUnit.Inch;
			var fontFamily = context.Font.FontFamily;
			int lineSpace1 = fontFamily.GetLineSpacing(context.Font.Style);
			// calculate needed sizes
			var fsPt = context.Font.SizeInPoints / 72f; // pt -> inch

			// Extra leading is the font's line spacing over its em height, minus one, times the
			// size in inches. For example, a 12 pt font (0.1667 in) with a ratio of 1.15 gives
			// 0.025 in.
			var lineSpacingInInches = ((float)lineSpace1 / (float)fontFamily.GetEmHeight(context.Font.Style) - 1) * fsPt;

			var s1LineHeightInches = fsPt + lineSpacingInInches;

			var size = new SizeF(visibleArea.Width, Math.Max(s1LineHeightInches, visibleArea.Height));

			switch (context.WrapMode)
			{
				case WrapMode.WordWrap:
					stringFormat.Trimming = StringTrimming.Word;
					break;
				case WrapMode.CharWrap:
					stringFormat.Trimming = StringTrimming.Character;
					break;
			}

			while (!string.IsNullOrEmpty(text))
			{
				int linesFilled, charactersFitted;
				MeasureString(referenceGraphics, text, context.Font, size, stringFormat, context.CharacterSpacing, context.Padding, out charactersFitted, out linesFilled);
				// handleWrapMode must return at least 1 while text remains. Otherwise the loop
				// never advances.
				charactersFitted = handleWrapMode.Invoke(charactersFitted, text, context);

				lines.Add(text.Substring(0, charactersFitted));
				text = text.Substring(charactersFitted);
			}

			referenceGraphics.PageUnit = oldGraphicsUnit;
			return lines.ToArray();
		}

		/// <summary>
		/// Returns null when the control is outside the clip or no line is visible. Otherwise
		/// controlRect becomes the padded, clipped visible area.
		/// </summary>
		internal static string[] GetClippedTextLines(string text,
			Graphics referenceGraphics,
			StringFormat stringFormat, ref RectangleF controlRect,
			ExportContext context, out float outLineHeightInches)
		{
			return GetClippedTextLines(text, referenceGraphics, stringFormat, ref controlRect, context, out outLineHeightInches, null);
		}

		internal static string[] GetClippedTextLines(string text,
			Graphics referenceGraphics,
			StringFormat stringFormat, ref RectangleF controlRect,
			ExportContext context, out float outLineHeightInches, Func<int, string, ExportContext, int> handleWrapMode)
		{
			string[] allLines;
			var visibleArea = DeflateRect(controlRect, context.Padding);
			// Without justify or a wrap handler, lines come only from explicit '\n' breaks.
			if (context.TextAlignment != TextAlignment.Justify || handleWrapMode == null)
				allLines = text.Split(new[] { '\n' }, Int32.MaxValue);
			else
				allLines = GetLinesForJustify(text, visibleArea, context, referenceGraphics, stringFormat, handleWrapMode);

			if (context.IsClipActive)
			{
				if (CanvasUtils.OutsideRect(context.ClipRect, controlRect.Left, controlRect.Top, controlRect.Width, controlRect.Height))
				{
					outLineHeightInches = 0;
					return null;
				}
				if (!CanvasUtils.InsideRect(context.ClipRect, controlRect.Left, controlRect.Top, controlRect.Width, controlRect.Height))
				{
					visibleArea.Intersect(context.ClipRect);
				}
			}
			var fontFamily = context.Font.FontFamily;
			int lineSpace1 = fontFamily.GetLineSpacing(context.Font.Style);
			// calculate needed sizes
			var fsPt = context.Font.SizeInPoints / 72f; // pt -> inch

			var lineSpacingInInches = ((float)lineSpace1 / (float)fontFamily.GetEmHeight(context.Font.Style) - 1) * fsPt;

			// The control's own LineSpacing is added on top of the font's leading, unlike in
			// GetLinesForJustify.
			lineSpacingInInches += context.LineSpacing;
			var ascentInInches = (float)fontFamily.GetCellAscent(context.Font.Style) / (float)fontFamily.GetEmHeight(context.Font.Style) * fsPt;
			var s1LineHeightInches = fsPt + lineSpacingInInches;
			outLineHeightInches = fsPt + lineSpacingInInches;
			// Trailing empty lines are not drawn and do not count toward the block height used for
			// vertical alignment.
			var nLinesToDraw = Enumerable.Reverse(allLines).SkipWhile(s => string.IsNullOrEmpty(s)).Count();
			float horzOffset = 0, heightOfAllLines = nLinesToDraw * fsPt;
			if (nLinesToDraw > 1) heightOfAllLines += (nLinesToDraw - 1) * lineSpacingInInches;
			switch (context.VerticalTextAlignment)
			{
				case global::GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Middle:
					// Despite its name, horzOffset is the vertical offset of the text block inside
					// the control.
					horzOffset = (controlRect.Height - heightOfAllLines) / 2f;
					break;
				case global::GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Bottom:
					horzOffset = controlRect.Height - heightOfAllLines - context.Padding.Vertical / 72f;
					break;
			}
			// Set PageUnit to Inches
			GraphicsUnit oldGraphicsUnit = referenceGraphics.PageUnit;
			referenceGraphics.PageUnit = GraphicsUnit.Inch;
			var resultLines = new List<string>();
			for (int i = 0; i < nLinesToDraw; i++)
			{
				// size to measure string
				var size = new SizeF(visibleArea.Width, Math.Max(s1LineHeightInches, visibleArea.Height));

				// clone string format object to prevent delete lineLimitFormat flag from count lines
				StringFormat strF = null;
				if (stringFormat != null)
				{
					// Cloned so removing LineLimit does not change the caller's format. With
					// LineLimit, a partly fitting line would be measured as zero characters.
					strF = (StringFormat) stringFormat.Clone();
					if ((strF.FormatFlags & StringFormatFlags.LineLimit) != 0)
						strF.FormatFlags ^= StringFormatFlags.LineLimit; // delete LineLimit flag
				}

				// String's size before (in) measure process...
				int linesFilled;
				int charactersFitted;
				SizeF lineMeasuredSize =
					MeasureString(referenceGraphics, allLines[i], context.Font, size, strF, context.CharacterSpacing, context.Padding, out charactersFitted, out linesFilled, context.ScaleX);

				if (strF != null)
				{
					strF.Dispose();
					strF = null;
				}

				float tmpHorzOffset = controlRect.Left + context.Padding.Left/72f;

				var tmpTop = outLineHeightInches * i + controlRect.Top + horzOffset + context.Padding.Top / 72f;
				var lineRect = new RectangleF(tmpHorzOffset, (float)tmpTop,
					lineMeasuredSize.Width, lineMeasuredSize.Height);

				// Draw this line only if its top is visible enough (otherwise - drop corresponding text)

				const float threshold = 0.25f;
				const float quorum = 0.5f;
				var left = lineRect.Height * threshold;
				var right = ascentInInches * quorum;
				// A line is kept only if its top is at most a quarter of its height above the
				// visible top, and the visible bottom lies more than half the ascent below its
				// top.
				if (visibleArea.Top <= lineRect.Top + left && visibleArea.Bottom > lineRect.Top + right)
				{
					// Text beyond the fitted width is cut off, since NoWrap formats keep each line
					// on a single row.
					if (charactersFitted < allLines[i].Length)
						resultLines.Add(allLines[i].Substring(0, charactersFitted));
					else
						resultLines.Add(allLines[i]);
				}
			}

			referenceGraphics.PageUnit = oldGraphicsUnit;
			if (resultLines.Count > 0)
			{
				controlRect = visibleArea;
				return resultLines.ToArray();
			}

			return null;
		}

		/// <summary>
		/// Padding is in points and the rectangle is in inches, so each side is divided by 72. For
		/// example, 9 pt of padding is 0.125 in.
		/// </summary>
		internal static RectangleF DeflateRect(RectangleF rect, PaddingEx padding)
		{
			rect.X += padding.Left / 72f;
			rect.Y += padding.Top / 72f;
			rect.Width -= padding.Horizontal / 72f;
			rect.Height -= padding.Vertical / 72f;
			return rect;
		}
	}
}
