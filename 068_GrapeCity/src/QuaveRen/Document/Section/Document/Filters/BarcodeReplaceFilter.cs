/*
 * Renders one barcode control from a page's canvas items into a bitmap. FilterCanvasItems reads
 * the enumerator from its current item, collects the items from a Barcode ControlInfo through its
 * ControlInfoEnd, and hands them to CreateImage. CreateImage replays that run onto a Bitmap sized
 * to the control's bounds. UpdateContext tracks colours, font, alignment and angle in _state, and
 * UpdateClip keeps a clip stack. ApplyRotationTransform and CalcRectRotation place rotated text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Globalization;

namespace GrapeCity.QuaveRen.Document.Section.Document.Filters
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class BarcodeReplaceFilter
	{
		private readonly IFilteredPage _page;
		/// <summary>
		/// Shared by UpdateContext and CreateImage and kept for the life of the filter, so state
		/// items seen before a barcode run still apply inside it.
		/// </summary>
		private RenderState _state = new RenderState();

		public BarcodeReplaceFilter(IFilteredPage page)
		{
			_page = page;
		}

		public Image FilterCanvasItems(IEnumerator<CanvasItem> initCanvasItems, Action<CanvasItem> action = null)
		{
			var isCurrentBarcode = false;
			IList<CanvasItem> canvasItems = new List<CanvasItem>();
			do
			{
				// Current is read before MoveNext, so the caller must already have positioned the
				// enumerator on the item to test.
				var canvasItem = initCanvasItems.Current;

				if (canvasItem.Type == CanvasType.ControlInfo &&
					((ControlInfo) canvasItem).ControlType == ControlType.Barcode)
				{
					isCurrentBarcode = true;
				}

				if (!isCurrentBarcode)
				{
					// If the first item is not a Barcode ControlInfo, nothing is consumed and null
					// is returned; once set, the flag stays true for the rest of the run.
					break;
				}

				canvasItems.Add(canvasItem);

				if (isCurrentBarcode && canvasItem.Type == CanvasType.ControlInfoEnd)
				{
					canvasItems.Add(canvasItem);
					// Returns while the enumerator still sits on ControlInfoEnd, and before the
					// action would see that item.
					return CreateImage(canvasItems);
				}

				if (action != null && canvasItem.Type != CanvasType.ControlInfo)
				{
					action(canvasItem);
				}
			} while (initCanvasItems.MoveNext());

			// Reached when the items run out before a ControlInfoEnd, so the partial run is
			// dropped.
			return null;
		}

		public void UpdateContext(CanvasItem canvasItem)
		{
			switch (canvasItem.Type)
			{
				case CanvasType.BackColor:
					_state.BackColor = ((BackColor) canvasItem).Color;
					break;
				case CanvasType.ForeColor:
					_state.ForeColor = ((ForeColor) canvasItem).Color;
					break;
				case CanvasType.SelectFont:
					// FontIndex indexes the page's own Fonts collection, so the filter must be
					// built for the page that owns these items.
					_state.Font = _page.Fonts[((SelectFont) canvasItem).FontIndex];
					break;
				case CanvasType.AlignLeft:
					_state.TextAlignment = TextAlignment.Left;
					break;
				case CanvasType.AlignRight:
					_state.TextAlignment = TextAlignment.Right;
					break;
				case CanvasType.AlignCenter:
					_state.TextAlignment = TextAlignment.Center;
					break;
				case CanvasType.TextAngle:
					_state.TextAngle = ((TextAngle) canvasItem).Angle;
					break;
			}
		}

		private Image CreateImage(IEnumerable<CanvasItem> canvasItems)
		{
			// The first item of the run is the barcode ControlInfo, so First cannot fail here.
			// Bounds are multiplied by dots per inch: 2 x 0.5 at 96 dpi gives a 192 x 48 bitmap,
			// with fractions truncated.
			var bounds = ToDisplayBounds(canvasItems.OfType<ControlInfo>().First().Bounds);
			var result = new Bitmap((int) bounds.Width, (int) bounds.Height);
			using (var g = Graphics.FromImage(result))
			{
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

				var clipStack = new Stack<Region>();
				foreach (var canvasItem in canvasItems)
				{
					// State and clip are updated before drawing, so each item affects only the
					// items after it.
					UpdateContext(canvasItem);
					UpdateClip(canvasItem, g, clipStack, bounds);

					switch (canvasItem.Type)
					{
						case CanvasType.FillRect:
							using (Brush b = new SolidBrush(_state.BackColor))
							{
								// FillRect and EnhMeta scale by the Graphics' own DPI, while text
								// and clip rectangles scale by Globals.
								var rect = ToDisplayBounds(((FillRect) canvasItem).Bounds, g.DpiX, g.DpiY);
								// Shifts page coordinates so the control's top-left lands on the
								// bitmap origin.
								rect.Offset(-bounds.X, -bounds.Y);
								g.FillRectangle(b, rect);
							}
							break;
						case CanvasType.EnhMeta:
							{
								var enhMetaData = (ResourcedCanvasItem) canvasItem;
								using (var gc = enhMetaData.GetImage(GcImagePersistenceService.Instance))
								using (var ms = new System.IO.MemoryStream())
								{
									// The resourced image is re-encoded as PNG in memory, then
									// drawn stretched into its target rectangle.
									gc.Image.Save(ms, ImageFormat.Png);
									ms.Position = 0;
									var rect = ToDisplayBounds(enhMetaData.Bounds, g.DpiX, g.DpiY);
									rect.Offset(-bounds.X, -bounds.Y);
									g.DrawImage(Image.FromStream(ms), rect);
								}
							}
							break;
						case CanvasType.DrawText2:
							{
								var textData = (DrawText2) canvasItem;
								var pBounds = ToDisplayBounds(textData.Bounds);
								pBounds.Offset(-bounds.X, -bounds.Y);

								// Save and Restore in finally keep a rotation transform from
								// leaking into later items.
								var gs = g.Save();
								try
								{
									// local transform simplifies math next
									if (!ApplyRotationTransform(g, pBounds, _state.TextAngle, _state.TextAlignment))
									{
										// non-rotated case
										var size = g.MeasureString(textData.Text, _state.Font);

										// adjust alignment
										switch (_state.TextAlignment)
										{
											case TextAlignment.Center:
												// For a box at X=10 that is 100 wide, 60-wide text
												// gives 10+50-30=30; Max keeps wider text starting
												// at the left edge.
												pBounds.X = Math.Max(pBounds.X, pBounds.Left + pBounds.Width /2f - size.Width /2f);
												break;
											case TextAlignment.Right:
												pBounds.X = Math.Max(pBounds.X, pBounds.Right - size.Width);
												break;
										}
									}

									using (Brush b = new SolidBrush(_state.ForeColor))
									{
										g.DrawString(textData.Text, _state.Font, b, pBounds.X, pBounds.Y);
									}
								}
								finally
								{
									g.Restore(gs);
								}
							}
							break;

						// clip is ok, rest is not needed for barcode rendering
						default:
							continue;
					}
				}
			}

			return result;
		}

		private static RectangleF ToDisplayBounds(RectangleF bounds)
		{
			return ToDisplayBounds(bounds, Globals.DotsPerInchX, Globals.DotsPerInchY);
		}

		private static RectangleF ToDisplayBounds(RectangleF bounds, float dpiX, float dpiY)
		{
			return new RectangleF(
				bounds.X * dpiX,
				bounds.Y * dpiY,
				bounds.Width * dpiX,
				bounds.Height * dpiY);
		}

		private static bool ApplyRotationTransform(Graphics g, RectangleF bounds, int textAngle, TextAlignment alignment)
		{
			// Angle 0 leaves the transform alone, and the caller aligns the text itself.
			if (textAngle == 0) return false;

			// approximately get 'no-rot' rect size, for vertical text the bounds sides are swapped
			var isFlat = textAngle == 90 || textAngle == 270;
			var unrotWidth = isFlat ? bounds.Height : bounds.Width;
			var unrotHeight = isFlat ? bounds.Width : bounds.Height;

			float dxLocalLTUnrotated, dyLocalLTUnrotated, dxRect, dyRect;
			// The negated angle gives the rotated box's left and top offsets relative to the
			// unrotated corner, plus its width dxRect.
			CalcRectRotation(unrotWidth, unrotHeight, -textAngle,
				out dxLocalLTUnrotated, out dyLocalLTUnrotated,
				out dxRect, out dyRect);

			var dxyLocalLTUnrotated = new PointF(dxLocalLTUnrotated, dyLocalLTUnrotated);
			var pPr_LTLocal_LTUnrotated = new[] {
				(PointF) bounds.Location,
				bounds.Location - new SizeF(dxyLocalLTUnrotated),
			};

			// Points go from world to page space, because the translations below are appended and
			// so act in page coordinates.
			g.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, pPr_LTLocal_LTUnrotated);
			var pPr_LTLocal = pPr_LTLocal_LTUnrotated[0];
			var pPr_LTUnrotatedLocal = pPr_LTLocal_LTUnrotated[0] - new SizeF(pPr_LTLocal_LTUnrotated[1]);

			float dxAdjust = 0;
			switch (alignment)
			{
				case TextAlignment.Center:
					// Alignment slack is the bounds width minus the rotated box width, halved for
					// centre.
					dxAdjust = (bounds.Width - dxRect) / 2f;
					break;
				case TextAlignment.Right:
					dxAdjust = bounds.Width - dxRect;
					break;
			}

			var pAdjust_Local_Local_World = new[]
			{
				new PointF(dxAdjust, 0),
				PointF.Empty,
			};
			g.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, pAdjust_Local_Local_World);
			pAdjust_Local_Local_World[0] -= new SizeF(pAdjust_Local_Local_World[1]);

			// Moves the text origin to the page origin, rotates by the negated angle, then moves
			// back with the corner shift and alignment offset added.
			g.TranslateTransform(-pPr_LTLocal.X, -pPr_LTLocal.Y, MatrixOrder.Append);
			g.RotateTransform(-textAngle, MatrixOrder.Append);
			g.TranslateTransform(
				pPr_LTLocal.X - pPr_LTUnrotatedLocal.X + pAdjust_Local_Local_World[0].X,
				pPr_LTLocal.Y - pPr_LTUnrotatedLocal.Y,
				MatrixOrder.Append);

			return true;
		}

		/// <summary>
		/// Rotates three corners of a width x height box about the origin (0,0). Width 10, height 4
		/// at angle 90 gives (0,10), (-4,0) and (-4,10), so leftMostX=-4, dx=4, topMostY=0 and
		/// dy=10.
		/// </summary>
		private static void CalcRectRotation(
			float width, float height, float angle,
			out float leftMostX, out float topMostY, out float dx, out float dy)
		{
			// width along X, height along Y
			var vTR = new PointF(width, 0);
			var vBL = new PointF(0, height);
			var vBR = new PointF(width, height);

			PointF vr = default, vbl = default, vbr = default;
			var ca = Math.Cos(angle * Math.PI / 180);
			var sa = Math.Sin(angle * Math.PI / 180);
			Rotate(ref vr, vTR, ca, sa);
			Rotate(ref vbl, vBL, ca, sa);
			Rotate(ref vbr, vBR, ca, sa);

			leftMostX = (float) Math.Min(0, Math.Min(vr.X, Math.Min(vbl.X, vbr.X)));
			dx = (float) Math.Max(0, Math.Max(vr.X, Math.Max(vbl.X, vbr.X))) - leftMostX;
			topMostY = (float) Math.Min(0, Math.Min(vr.Y, Math.Min(vbl.Y, vbr.Y)));
			dy = (float) Math.Max(0, Math.Max(vr.Y, Math.Max(vbl.Y, vbr.Y))) - topMostY;
		}

		/// <summary>
		/// Standard 2D rotation, with the cosine and sine computed once by the caller.
		/// </summary>
		private static void Rotate(ref PointF result, PointF vector, double cos, double sin)
		{
			result.X = (float) (vector.X * cos - vector.Y * sin);
			result.Y = (float) (vector.X * sin + vector.Y * cos);
		}

		/// <summary>
		/// Pushes and pops must balance: a PopClipRect with an empty stack makes Stack.Pop throw.
		/// </summary>
		private static void UpdateClip(CanvasItem canvasItem, Graphics g, Stack<Region> clipStack, RectangleF barcodeRect)
		{
			switch (canvasItem.Type)
			{
				case CanvasType.PushClipRect:
					{
						var clip = g.Clip;
						clipStack.Push(clip);
						break;
					}
				case CanvasType.PopClipRect:
					{
						var clip = clipStack.Pop();
						g.SetClip(clip, CombineMode.Replace);
						break;
					}
				case CanvasType.IntersectClip:
					{
						// Uses the same Globals scaling and control offset as the bitmap bounds,
						// so the clip lines up with the drawn items.
						var rect = ToDisplayBounds(((IntersectClip) canvasItem).Rectangle);
						rect.Offset(-barcodeRect.X, -barcodeRect.Y);
						g.IntersectClip(rect);
						break;
					}
			}
		}

		/// <summary>
		/// Starts as black on transparent, left-aligned, unrotated, with no font until a SelectFont
		/// item arrives.
		/// </summary>
		private class RenderState
		{
			public Color ForeColor;
			public Color BackColor;
			public int TextAngle;
			public TextAlignment TextAlignment;
			public Font Font;

			internal RenderState()
			{
				ForeColor = Color.Black;
				BackColor = Color.Transparent;
				TextAngle = 0;
				TextAlignment = TextAlignment.Left;
				Font = null;
			}
		}
	}
}
