/*
 * Finds the run of canvas items that make up one barcode control in a page's item stream and
 * rasterizes it into a bitmap. FilterCanvasItems reads from the enumerator's current item and, if
 * that item is a Barcode WriteControl, gathers items up to the EndControl and passes them to
 * CreateImage. CreateImage replays each item through UpdateContext, which keeps colors, pen width,
 * font, alignment and angle in _state, and through UpdateClip, which keeps a clip stack. It then
 * draws text, ellipses, SVG polygons, rectangles and images shifted so the control's top-left
 * corner lands at the bitmap origin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Document.Internal;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Drawing;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section.Document.Filters
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class BarcodeReplaceFilter
	{
		/// <summary>
		/// Used only to resolve SelectFont indexes through its Fonts list.
		/// </summary>
		private readonly IFilteredPage _page;
		/// <summary>
		/// Drawing context shared by the public UpdateContext and by CreateImage; it persists
		/// between calls until a BeginControl item replaces it with defaults.
		/// </summary>
		private BarcodeRenderState _state = new BarcodeRenderState();

		public BarcodeReplaceFilter(IFilteredPage page)
		{
			_page = page;
		}

		/// <summary>
		/// The enumerator must already be positioned on an item, because Current is read before any
		/// MoveNext. Returns null without advancing when the current item is not a Barcode
		/// WriteControl, and also returns null if the stream ends before an EndControl, in which
		/// case the items read so far stay consumed.
		/// </summary>
		public Image FilterCanvasItems(IEnumerator<CanvasItem> initCanvasItems, System.Action<CanvasItem> action = null)
		{
			bool replaced = false;
			IList<CanvasItem> condition = new List<CanvasItem>();
			while (initCanvasItems.Current is CanvasItem obj)
			{
				switch (obj.Type)
				{
					case CanvasType.WriteControl:
						switch (((ControlInfo)obj).ControlType)
						{
							case ControlType.Barcode:
								// Stays true once set, so every later item is collected until
								// EndControl.
								replaced = true;
								break;
						}
						break;
				}

				if (!replaced)
					break;
				condition.Add(obj);
				if (replaced && obj.Type == CanvasType.EndControl)
				{
					condition.Add(obj);
					return CreateImage(condition);
				}
				// The callback sees each collected item except the WriteControl and the
				// EndControl, because the method returns before reaching this point for an
				// EndControl.
				if (action != null && obj.Type != CanvasType.WriteControl)
					action(obj);
				if (!initCanvasItems.MoveNext())
					break;
			}

			return null;
		}

		public void UpdateContext(CanvasItem canvasItem)
		{
			switch (canvasItem.Type)
			{
				case CanvasType.ForeColor:
					_state.ForeColor = ((ForeColor)canvasItem).Color;
					break;
				case CanvasType.BackColor:
					_state.BackColor = ((BackColor)canvasItem).Color;
					break;
				case CanvasType.PenWidth:
					_state.PenWidth = ((PenWidth)canvasItem).PenThickness;
					break;
				case CanvasType.TextAngle:
					// Divides by -10 and flips the sign; for example, an Angle of -900 gives 90.
					_state.TextAngle = ((TextAngle)canvasItem).Angle / -10;
					break;
				case CanvasType.TextAlignLeft:
					_state.TextAlignment = TextAlignment.Left;
					break;
				case CanvasType.TextAlignCenter:
					_state.TextAlignment = TextAlignment.Center;
					break;
				case CanvasType.TextAlignRight:
					_state.TextAlignment = TextAlignment.Right;
					break;
				case CanvasType.SelectFont:
					_state.Font = _page.Fonts[((SelectFont)canvasItem).FontIndex];
					break;
				case CanvasType.BeginControl:
					// Each control starts from the defaults: black fore color, transparent back
					// color, no rotation, left alignment and no font.
					_state = new BarcodeRenderState();
					break;
			}
		}

		[SuppressMessage("Microsoft.Usage", "CA2202:Do not Dispose objects multiple times")]
		private Image CreateImage(IEnumerable<CanvasItem> canvasItems)
		{
			// The first ControlInfo sets the bitmap size and the origin that every drawn item is
			// offset by. With a control at X=1, Y=1, W=2, H=0.5 and a factor of 96, the bitmap is
			// 192x48 and its origin is at (96,96).
			var bounds = ToDisplayBounds(canvasItems.OfType<ControlInfo>().First().Bounds);
			var image = new Bitmap((int)bounds.Width, (int)bounds.Height);
			using (var g = Graphics.FromImage(image))
			{
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
				var clipStack = new Stack<Region>();
				foreach (var canvasItem in canvasItems)
				{
					// The context and clip are updated before drawing, so a state item affects
					// only the items after it.
					UpdateContext(canvasItem);
					UpdateClip(canvasItem, g, clipStack, bounds);
					switch (canvasItem.Type)
					{
						case CanvasType.DrawText2:
							var textItem = (DrawText2)canvasItem;
							var textBounds = ToDisplayBounds(textItem.Bounds);
							textBounds.Offset(-bounds.X, -bounds.Y);
							// The saved state is restored in finally, so a rotation applied for
							// one text item never carries over to later items.
							var state = g.Save();
							try
							{
								// With no rotation, alignment is applied by hand. Math.Max keeps
								// the text from starting left of the box: for a box at X=10 with
								// width 100 and text 40 wide, Center gives 40 and Right gives 70.
								// Text wider than the box stays at 10.
								if (!ApplyRotationTransform(g, textBounds, _state.TextAngle, _state.TextAlignment))
								{
									var width = g.MeasureString(textItem.Text, _state.Font).Width;
									switch (_state.TextAlignment)
									{
										case TextAlignment.Center:
											textBounds.X = Math.Max(textBounds.X, textBounds.Left +
												textBounds.Width / 2f - width / 2);
											break;
										case TextAlignment.Right:
											textBounds.X = Math.Max(textBounds.X, textBounds.Right - width);
											break;
									}
								}

								using (var brush = new System.Drawing.SolidBrush(_state.ForeColor))
									g.DrawString(textItem.Text, _state.Font, brush, textBounds.X, textBounds.Y);
							}
							finally
							{
								g.Restore(state);
							}

							break;
						case CanvasType.Ellipse:
							var ellipseItem = (Ellipse)canvasItem;
							var ellipseBounds = ToDisplayBounds(ellipseItem.Bounds, g.DpiX, g.DpiY);
							ellipseBounds.Offset(-bounds.X, -bounds.Y);
							// Color.Transparent has alpha 0, so the fill is skipped only for fully
							// transparent colors, and the outline below is handled the same way.
							if (_state.BackColor.A != Color.Transparent.A)
								using (var brush = new System.Drawing.SolidBrush(_state.BackColor))
									g.FillEllipse(brush, ellipseBounds);

							if (_state.ForeColor.A != Color.Transparent.A)
								using (var pen = new Pen(_state.ForeColor, _state.PenWidth * g.DpiX / 144))
									g.DrawEllipse(pen, ellipseBounds);
							break;
						case CanvasType.SVG:
							var svgItem = (SVG)canvasItem;
							var svgBounds = ToDisplayBounds(svgItem.Bounds, g.DpiX, g.DpiY);
							svgBounds.Offset(-bounds.X, -bounds.Y);
							XElement polygon;
							// DTDs are parsed but no external resource is resolved, because
							// XmlResolver is null.
							var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
							using (var reader = XmlReader.Create(new StringReader(svgItem.SvgData), readerSettings))
								polygon = XDocument.Load(reader).Root
									?.Element("polygon");
							if (polygon == null)
								continue;
							var points = polygon.Attribute("points");
							var fill = polygon.Attribute("fill");
							if (points == null || fill == null)
								continue;
							// Points are space-separated "x,y" pairs, parsed with the invariant
							// culture and added to the scaled SVG origin without being scaled
							// themselves.
							var pointsToAdd = points.Value.Split(' ')
								.Select(xy =>
								{
									var str = xy.Split(',');
									return new PointF(svgBounds.X + float.Parse(str[0], System.Globalization.CultureInfo.InvariantCulture),
										svgBounds.Y + float.Parse(str[1], System.Globalization.CultureInfo.InvariantCulture));
								})
								.ToArray();

							using (var brush = new System.Drawing.SolidBrush(fill.Value.ToColor()))
								g.FillPolygon(brush, pointsToAdd);
							break;
						case CanvasType.FillRect:
							// Unlike ellipses, rectangles are filled even when BackColor is
							// transparent.
							using (var brush = new System.Drawing.SolidBrush(_state.BackColor))
							{
								var fillRectBounds = ToDisplayBounds(((FillRect)canvasItem).Bounds, g.DpiX, g.DpiY);
								fillRectBounds.Offset(-bounds.X, -bounds.Y);
								g.FillRectangle(brush, fillRectBounds);
							}

							break;
						case CanvasType.DrawImage2:
						case CanvasType.DrawImages:
							var item = (ResourcedCanvasItem)canvasItem;
							using (var image2 = item.GetImage(GcImagePersistenceService.Instance))
							{
								using (var memoryStream = new System.IO.MemoryStream())
								{
									// The image is re-encoded as PNG, and the bitmap loaded from
									// that stream is drawn while the stream is still open inside
									// the using block.
									image2.Image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
									memoryStream.Position = 0;
									var bounds2 = ToDisplayBounds(item.Bounds, g.DpiX, g.DpiY);
									bounds2.Offset(-bounds.X, -bounds.Y);
									g.DrawImage(System.Drawing.Image.FromStream(memoryStream), bounds2);
								}
							}

							break;
					}
				}
			}

			return image;
		}

		private static RectangleF ToDisplayBounds(RectangleF bounds)
		{
			return ToDisplayBounds(bounds, DeviceInfoDefaults.DotsPerInchX, DeviceInfoDefaults.DotsPerInchY);
		}

		/// <summary>
		/// Multiplies position and size by the given dots-per-inch factors; for example, X=0.5 at
		/// 96 becomes 48.
		/// </summary>
		private static RectangleF ToDisplayBounds(RectangleF bounds, float dpiX, float dpiY)
		{
			return new RectangleF(bounds.X * dpiX, bounds.Y * dpiY, bounds.Width * dpiX, bounds.Height * dpiY);
		}

		/// <summary>
		/// Returns false for angle 0 so the caller aligns the text itself. Otherwise it appends a
		/// translate, rotate, translate sequence to the current transform so the text rotates by
		/// -textAngle about the box's top-left corner. The rotated extent is then moved back inside
		/// the box and shifted for Center or Right alignment.
		/// </summary>
		private static bool ApplyRotationTransform(Graphics g, RectangleF bounds, int textAngle, TextAlignment alignment)
		{
			if (textAngle == 0)
				return false;
			// At 90 and 270 degrees the box's sides are swapped before the rotated extent is
			// computed.
			var sideways = textAngle == 90 || textAngle == 270;
			var width = sideways ? bounds.Height : bounds.Width;
			var height = sideways ? bounds.Width : bounds.Height;
			CalcRectRotation(width, height, -textAngle, out var dx, out var dy, out var tw, out var th);
			var leftTop = new PointF(dx, dy);
			var leftTopRotated = new PointF[] { bounds.Location, bounds.Location - new SizeF(leftTop) };
			// Transforming two points and subtracting them turns a world-space offset into a
			// page-space vector without the translation part.
			g.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, leftTopRotated);
			var leftTopRotatedDiff = leftTopRotated[0] - new SizeF(leftTopRotated[1]);
			var offsetX = 0f;
			switch (alignment)
			{
				case TextAlignment.Center: offsetX = (bounds.Width - tw) / 2; break;
				case TextAlignment.Right: offsetX = bounds.Width - tw; break;
			}
			// The offset is converted the same way, using the origin as its second point.
			var offset = new PointF[] { new PointF(offsetX, 0), default(PointF) };
			g.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, offset);
			offset[0] -= new SizeF(offset[1]);
			g.TranslateTransform(-leftTopRotated[0].X, -leftTopRotated[0].Y, System.Drawing.Drawing2D.MatrixOrder.Append);
			g.RotateTransform(-textAngle, System.Drawing.Drawing2D.MatrixOrder.Append);
			g.TranslateTransform(leftTopRotated[0].X - leftTopRotatedDiff.X +  offset[0].X, leftTopRotated[0].Y - leftTopRotatedDiff.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
			return true;
		}

		/// <summary>
		/// Rotates the corners of a width by height rectangle about (0,0) and returns the minimum X
		/// and Y, clamped to at most 0, together with the width and height of the bounding box. For
		/// 10x2 at 90 degrees, the corners become (0,10), (-2,0) and (-2,10), giving leftMostX -2,
		/// topMostY 0, dx 2 and dy 10.
		/// </summary>
		private static void CalcRectRotation(float width, float height, float angle, out float leftMostX, out float topMostY, out float dx, out float dy)
		{
			PointF[] pointFArray = new PointF[3]
			{
				new PointF(width, 0.0f),
				new PointF(0.0f, height),
				new PointF(width, height)
			};
			PointF pointF1 = new PointF();
			PointF pointF2 = new PointF();
			PointF pointF3 = new PointF();
			double num1 = Math.Cos((double)angle * System.Math.PI / 180.0);
			double num2 = Math.Sin((double)angle * System.Math.PI / 180.0);
			pointF1.X = (float)((double)pointFArray[0].X * num1 - (double)pointFArray[0].Y * num2);
			pointF1.Y = (float)((double)pointFArray[0].X * num2 + (double)pointFArray[0].Y * num1);
			pointF2.X = (float)((double)pointFArray[1].X * num1 - (double)pointFArray[1].Y * num2);
			pointF2.Y = (float)((double)pointFArray[1].X * num2 + (double)pointFArray[1].Y * num1);
			pointF3.X = (float)((double)pointFArray[2].X * num1 - (double)pointFArray[2].Y * num2);
			pointF3.Y = (float)((double)pointFArray[2].X * num2 + (double)pointFArray[2].Y * num1);
			leftMostX = Math.Min(0.0f, Math.Min(pointF1.X, Math.Min(pointF2.X, pointF3.X)));
			float num3 = Math.Max(0.0f, Math.Max(pointF1.X, Math.Max(pointF2.X, pointF3.X))) - leftMostX;
			topMostY = Math.Min(0.0f, Math.Min(pointF1.Y, Math.Min(pointF2.Y, pointF3.Y)));
			float num4 = Math.Max(0.0f, Math.Max(pointF1.Y, Math.Max(pointF2.Y, pointF3.Y))) - topMostY;
			dx = num3;
			dy = num4;
		}

		/// <summary>
		/// IntersectClip rectangles use the default DPI factors and the same bitmap-origin offset
		/// as the control bounds.
		/// </summary>
		private static void UpdateClip(CanvasItem canvasItem, Graphics g, Stack<Region> clipStack, RectangleF barcodeRect)
		{
			switch (canvasItem.Type)
			{
				case CanvasType.IntersectClip:
					var rect = ToDisplayBounds(((IntersectClip)canvasItem).Rectangle);
					rect.Offset(-barcodeRect.X, -barcodeRect.Y);
					g.IntersectClip(rect);
					break;
				case CanvasType.SaveClip:
					clipStack.Push(g.Clip);
					break;
				case CanvasType.RestoreClip:
					// A RestoreClip without an earlier SaveClip makes Stack.Pop throw
					// InvalidOperationException.
					var clip = clipStack.Pop();
					g.SetClip(clip, System.Drawing.Drawing2D.CombineMode.Replace);
					break;
			}
		}
		/// <summary>
		/// Mutable drawing context replayed from canvas items. PenWidth is not set in the
		/// constructor, so it starts at 0.
		/// </summary>
		private class BarcodeRenderState
		{
			public short PenWidth;
			public Color ForeColor;
			public Color BackColor;
			public int TextAngle;
			public TextAlignment TextAlignment;
			public Font Font;

			internal BarcodeRenderState()
			{
				ForeColor = Color.Black;
				BackColor = Color.Transparent;
				TextAngle = 0;
				TextAlignment = TextAlignment.Left;
				Font = null;
			}
		};
	}
}
