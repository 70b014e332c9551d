/*
 * Renders a PDF visual shape tree onto a GcGraphics surface. DrawVisualShapePrivate moves the
 * graphics transform into each shape's local box and applies clipping, rotation and flips. It then
 * fills and strokes the shape's geometries, draws its text layout with the text's own flip,
 * revolution and overflow clip, and recurses into children before restoring the clip and
 * transform. FillPath layers combined brushes and cancels an accumulated group transform. GetBrush
 * resolves group fills from ancestors and rebuilds image brushes as stretched or tiled bitmaps,
 * placing them through a brush transform. Each transform change is prepended, so the last one
 * pushed acts first on local coordinates.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Svg;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Printing;
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Numerics;
using G = GrapeCity.Documents.Drawing;
using DrawingRectangle = System.Drawing.Rectangle;
using DrawingRectangleF = System.Drawing.RectangleF;
using Rectangle = GrapeCity.Drawing.Rectangle;
using Point = GrapeCity.Drawing.Point;
using Brush = GrapeCity.Drawing.Brush;
using ST = GrapeCity.Documents.Text;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
    #region PdfPrintingContext.PdfDrawingContext

	internal sealed partial class PdfPrintingContext
	{
		internal sealed partial class PdfDrawingContext : IDrawingContext
		{
			/// <summary>
			/// Draws one visual shape and, when isCompatible is true, its children; rect is the
			/// shape's box in the caller's coordinates. When given, accumulateTransform follows the
			/// same local transforms as graphics.Transform, but measured from the nearest group
			/// that resets it, so FillPath can map group brushes back. paintEffectOnly is only
			/// passed down to children.
			/// </summary>
			private void DrawVisualShapePrivate(
				G.GcGraphics graphics,
				IVisualShape visualShape,
				Rectangle rect,
				bool paintEffectOnly,
				bool isCompatible,
				Matrix3x2? accumulateTransform = null)
			{
				// PDF
				var pdfVisualShape = (PdfVisualShape)visualShape;

				Rectangle bounds = rect;
				// Saved so that every transform pushed below, including the text transforms, is
				// undone at the end by one assignment; clips are popped separately.
				var prev = graphics.Transform;

				// Prepending the translation makes (0,0) the shape's top-left corner, so
				// everything below works in local coordinates from (0,0) to (Width,Height).
				graphics.Transform = Matrix3x2.Multiply(Matrix3x2.CreateTranslation(
					(float)bounds.X, (float)bounds.Y), graphics.Transform);

				if (accumulateTransform != null)
				{
					// Kept in step with graphics.Transform so the group-relative transform is
					// known without reading the full page transform.
					accumulateTransform = Matrix3x2.Multiply(
						Matrix3x2.CreateTranslation((float)bounds.X, (float)bounds.Y),
						accumulateTransform.Value);
				}


				// Stays null when ClipToBounds is off, which tells the end of the method whether a
				// clip must be popped.
				IClipRegion clipRegion = null;
				// rotate
				var angle = pdfVisualShape.Rotation;

				if (visualShape.ClipToBounds)
				{
					// The clip is created before the rotation is added, so for a rotated shape it
					// is the axis-aligned box around the corners returned by
					// GeometryHelper.Rotate, not the rectangle itself.
					if (angle != 0)
					{
						var points = GeometryHelper.Rotate(new Rectangle(
							0, 0,
							rect.Width, rect.Height), GeometryHelper.ToRadians(angle));

						GeometryHelper.MinMax(points, out var left, out var right,
							out var top, out var bottom);

						clipRegion = graphics.CreateClipRegion(
							new RectangleF((float)left, (float)top, (float)(right - left), (float)(bottom - top)));
					}
					else
					{
						clipRegion = graphics.CreateClipRegion(
							new RectangleF(0f, 0f,
							(float)rect.Width,
							(float)rect.Height));
					}
					graphics.PushClip(clipRegion);
				}

				// Rotates about the box centre, e.g. a 100x40 shape turns around (50,20), so it
				// stays over its original box.
				if (angle != 0)
				{
					graphics.Transform = Matrix3x2.Multiply(
						Matrix3x2.CreateRotation((float)GeometryHelper.ToRadians(angle),
						new Vector2((float)bounds.Width / 2, (float)bounds.Height / 2)),
						graphics.Transform);

					if (accumulateTransform != null)
					{
						accumulateTransform = Matrix3x2.Multiply(
							Matrix3x2.CreateRotation((float)GeometryHelper.ToRadians(angle), 
								new Vector2((float)bounds.Width / 2, (float)bounds.Height / 2)),
						accumulateTransform.Value);
					}
				}

				// flip
				var flipH = pdfVisualShape.FlipH;
				var flipV = pdfVisualShape.FlipV;

				// Scaling by -1 and then translating by the size maps x to Width - x and y to
				// Height - y, mirroring inside the same box; e.g. with Width 100, x=10 lands at
				// 90. Because this is prepended after the rotation, points are flipped first, then
				// rotated, then translated.
				if (flipH || flipV)
				{
					Matrix3x2 matrix = Matrix3x2.CreateScale(
						flipH ? -1 : 1,
						flipV ? -1 : 1);
					Matrix3x2 matrix1 = Matrix3x2.CreateTranslation(
						flipH ? (float)bounds.Width : 0,
						flipV ? (float)bounds.Height : 0);

					matrix = Matrix3x2.Multiply(matrix, matrix1);

					graphics.Transform = Matrix3x2.Multiply(matrix, graphics.Transform);

					if (accumulateTransform != null)
					{
						accumulateTransform = Matrix3x2.Multiply(matrix,
							accumulateTransform.Value);
					}
				}


				// draw geometry
				int geometryCount = pdfVisualShape._geometries?.Count ?? 0;
				// With no geometries nothing is filled or stroked, but the text and children are
				// still drawn.
				if (geometryCount > 0)
				{
					// Pen
					var pen = visualShape.Stroke;

					// Fill
					var brush = visualShape.Fill;    // for efficiency
					// Cell notes convert their pen with Color.Window and
					// CellNote.DefaultBorderColor as extra arguments; other shapes use the plain
					// conversion.
					var isCellNote = ((Shape)pdfVisualShape.Shape) is CellNote;
					for (int i = 0; i < geometryCount; i++)
					{
						PdfGeometry geometry = pdfVisualShape._geometries[i];

						// The fill is skipped for an invisible brush or a box with no positive
						// size, but the stroke still runs; each geometry is filled before it is
						// stroked, so its outline lies over its fill.
						if (brush != null && brush.Visible && rect.Height > 0 && rect.Width > 0)
						{
							FillPath(graphics, brush, pdfVisualShape, geometry, rect, accumulateTransform);
						}

						// Pen
						G.Pen pdfPen = null;
						if (pen != null && pen.Visible)
						{
							pdfPen = (isCellNote) ?
								_context.ConvertToPdf(pen, Color.Window, CellNote.DefaultBorderColor) :
								_context.ConvertToPdf(pen);
						}

						// geometry.Stroke lets a single geometry stay unstroked even when the
						// shape has a visible pen.
						if (geometry.Stroke && pdfPen != null)
						{
							graphics.DrawPath(geometry._path, pdfPen);
						}
					}
				}

				// draw 3-D rotated text?
				PdfTextVisualElement textElement = pdfVisualShape.PdfTextVisualElement;
				if (textElement != null)
				{
					ST.TextLayout layout = textElement.TextLayout;
					GrapeCity.Drawing.Point textLoc = textElement.Offset;

					// The kind of 3-D rotation:—we correctly rotate only 
					// the case of only z-axis rotation in 3-D.
					double revolution = 0;
					// These shape-level flips are applied again on top of FlipH/FlipV above, and
					// they are not tracked in accumulateTransform.
					bool verticalFlip = pdfVisualShape.Shape.VerticalFlip;
					bool horizontalFlip = pdfVisualShape.Shape.HorizontalFlip;

					// Transform (flip - Convert)
					if (verticalFlip || horizontalFlip)
					{
						Matrix3x2 matrix = Matrix3x2.CreateScale(
							horizontalFlip ? -1 : 1,
							verticalFlip ? -1 : 1);
						Matrix3x2 matrix1 = Matrix3x2.CreateTranslation(
							horizontalFlip ? (float)bounds.Width : 0,
							verticalFlip ? (float)bounds.Height : 0);

						matrix = Matrix3x2.Multiply(matrix, matrix1);

						graphics.Transform = Matrix3x2.Multiply(matrix, graphics.Transform);
					}

					if (angle != 0)
					{
						angle = 0;
						// Although rotating in GDI+ or PDF is available also in other 
						// cases of 3-D rotation, the way to determine the target
						// area in _textRect is different.
						// So, we correctly rotate only the case of only z-axis 
						// rotation in 3-D.
					}

					// A vertical flip adds a half turn to the text and a 3-D revolution adds its
					// own angle; e.g. a vertical flip plus revolution 90 gives 270.
					if (verticalFlip)
						revolution += 180;
					if (!pdfVisualShape.ThreeDRotation.IsEmpty())
					{
						if (pdfVisualShape.ThreeDRotation.Revolution != 0.0)
							revolution += pdfVisualShape.ThreeDRotation.Revolution;  // OpenXml format
					}

					Rectangle clipRect = Rectangle.Empty;
					var s = pdfVisualShape.Shape;
					var textDocument = s.TextDocument;
					var bodyProperties = textDocument.BodyProperties;
					var wrap = bodyProperties.IsWrapEnabled();
					var horzOverflow = bodyProperties.HorizontalOverflow;
					var vertOverflow = bodyProperties.VerticalOverflow;
					// With wrapping on, horizontal Overflow is treated as Clip, so wrapped text is
					// never left unclipped horizontally.
					if (wrap &&
						horzOverflow == GrapeCity.Drawing.TextOverflowType.Overflow)
					{
						horzOverflow = GrapeCity.Drawing.TextOverflowType.Clip;
					}

					// Clipping starts on in both directions. Horizontal Overflow turns horizontal
					// clipping off, and vertical Overflow or Ellipsis turns vertical clipping off;
					// with both off, no clip is pushed.
					bool isClipH = true;
					bool isClipV = true;
					if (horzOverflow == GrapeCity.Drawing.TextOverflowType.Overflow)
						isClipH = false;
					if (vertOverflow == GrapeCity.Drawing.TextOverflowType.Overflow
						|| vertOverflow == GrapeCity.Drawing.TextOverflowType.Ellipsis)
						isClipV = false;

					if ((isClipH || isClipV))
					{
						clipRect = new Rectangle(new GrapeCity.Drawing.Point(), bounds.Size);
						// An unclipped direction is widened to ±int.MaxValue/2, so the other
						// direction stays clipped to the box while the whole span still fits in an
						// int. At most one direction can be unclipped here, since both off skips
						// this block.
						if (!isClipV)
						{
							clipRect.top = -(int.MaxValue / 2);
							clipRect.bottom = int.MaxValue / 2;
						}
						else if (!isClipH)
						{
							clipRect.left = -(int.MaxValue / 2);
							clipRect.right = int.MaxValue / 2;
						}
					}

					// The total is tested modulo 360, so a vertical flip with a 180 revolution
					// (total 360) adds no rotation.
					if (revolution % 360 != 0)
					{
						// rotate graphics
						graphics.Transform = Matrix3x2.Multiply(Matrix3x2.CreateRotation((float)GeometryHelper.ToRadians(revolution), new Vector2((float)bounds.Width / 2, (float)bounds.Height / 2)), graphics.Transform);
					}

					// TextRect
					bounds.Location = new GrapeCity.Drawing.Point();
					// Evaluate gets the box moved to (0,0), matching the local coordinates, and
					// may update bounds through the ref.
					var rc = pdfVisualShape.Shape.ShapeProperties._textRect.Evaluate(pdfVisualShape.Shape, ref bounds);

					double left = rc.Left;
					double top = rc.Top;
					double right = rc.Right;
					double bottom = rc.Bottom;

					// With exactly one flip, the text rectangle is mirrored horizontally about the
					// box centre; e.g. Width 100 and rc from 10 to 40 gives 60 to 90. With both
					// flips or none it stays as evaluated.
					if (verticalFlip ^ horizontalFlip)
					{
						// Although the following conversions are mathametically wrong,
						// it looks like appropriate results.
						double xl = bounds.X + bounds.Width / 2;
						left = xl * 2 - rc.Right;
						right = xl * 2 - rc.Left;
					}

					rc = new Rectangle(left, top, right, bottom);

					// The layout is placed at the text rectangle's top-left corner, shifted by the
					// text element's own Offset.
					GrapeCity.Drawing.Point loc = rc.Location;
					loc.Offset(textLoc);

					// The text clip is popped right after drawing so it does not reach the
					// children.
					if (isClipH || isClipV)
					{
						var clip = graphics.CreateClipRegion(ConvertToGdiPlus(clipRect));
						graphics.PushClip(clip);
						graphics.DrawTextLayout(layout, ConvertToGdiPlus(loc));
						graphics.PopClip(clip);
					}
					else
					{
						graphics.DrawTextLayout(layout, ConvertToGdiPlus(loc));
					}
				}

				// If the visual object has element(s) as child(ren), they are also drawn.
				if ((visualShape.ChildCount > 0) && isCompatible)
				{
					// Children are drawn after this shape's text and in index order, so later
					// children appear over earlier ones and all of them over the parent. Each
					// child's Bounds is read in this shape's local coordinates.
					for (int count = 0; count < visualShape.ChildCount; count++)
					{
						var element = visualShape[count];
						var transform = accumulateTransform;
						var element1 = visualShape as PdfVisualShape;
						// A group shape with its own fill (not Brush.Group) starts an identity
						// transform for its children, even if none was passed in, so their group
						// brushes are measured from this group. The saved value is restored after
						// each child so siblings start alike.
						if (element1 != null && (((Shape)element1.Shape) is GroupShape) && element1.Fill != Brush.Group)
						{
							accumulateTransform = Matrix3x2.Identity;
						}

						DrawVisualShapePrivate(graphics, element, element.Bounds, paintEffectOnly, isCompatible, accumulateTransform);
						accumulateTransform = transform;
					}
				}

				// pop clip
				if (clipRegion != null)
				{
					// Popped after the children so they were clipped to this shape's bounds too;
					// only then is the transform restored.
					graphics.PopClip(clipRegion);
				}
				// restore
				graphics.Transform = prev;
			}

			/// <summary>
			/// Fills one geometry and does nothing when its FillMode is None. A CombinedBrush
			/// becomes separate fills in index order, each later layer painting over earlier ones,
			/// and these layers ignore groupBrushTransform. For a single brush, the inverse of
			/// groupBrushTransform is applied before the brush transform, undoing the transforms
			/// gathered since the group so the brush lines up with the group, not the shape. A
			/// non-invertible matrix leaves the brush transform unchanged.
			/// </summary>
			void FillPath(G.GcGraphics graphics, Brush fill, PdfVisualShape pdfVisualShape, PdfGeometry geometry, Rectangle shapeBounds, Matrix3x2? groupBrushTransform)
			{
				if (fill is CombinedBrush cb)
				{
					int num = cb.Count;
					for (int i = 0; i < num; i++)
					{
						if (geometry.FillMode != GeometryFillMode.None)
						{
							var gcBrush = GetBrush(cb[i], pdfVisualShape, geometry.FillMode, out RectangleF? brushBounds, out Matrix3x2? brushTransform, shapeBounds);
							graphics.FillPath(geometry._path, gcBrush, brushBounds, brushTransform);
						}
					}
				}
				else
				{
					if (geometry.FillMode != GeometryFillMode.None)
					{
						var gcBrush = GetBrush(fill, pdfVisualShape, geometry.FillMode, out RectangleF? brushBounds, out Matrix3x2? brushTransform, shapeBounds);
						if (groupBrushTransform != null && Matrix3x2.Invert(groupBrushTransform.Value, out Matrix3x2 invert))
						{
							if (brushTransform != null)
							{
								brushTransform = Matrix3x2.Multiply(invert, brushTransform.Value);
							}
							else
							{
								brushTransform = invert;
							}
						}

						graphics.FillPath(geometry._path, gcBrush, brushBounds, brushTransform);
					}
				}
			}

			/// <summary>
			/// Merges two bitmaps into one transparent bitmap just big enough for both at their
			/// offsets, returning its top-left in offset. The back image is drawn first, so the
			/// fore image covers it where they overlap. E.g. back at (0,0) sized 100x50 and fore at
			/// (80,-10) sized 40x40 give a 120x60 result at (0,-10), with back drawn at (0,10) and
			/// fore at (80,0). With no fore image, a copy of the back image is returned at its own
			/// offset.
			/// </summary>
			private GcBitmap MergeBitmap(GcBitmap backImg, GcBitmap forgeImg, GrapeCity.Drawing.Point backOfset, GrapeCity.Drawing.Point forgeOfset, out GrapeCity.Drawing.Point offset)
			{
				if (forgeImg == null)
				{
					offset = backOfset;
					return backImg.Clone(false);
				}
				var minX = Math.Min(forgeOfset.X, backOfset.X);
				var maxX = Math.Max(forgeOfset.X + forgeImg.Width, backOfset.X + backImg.Width);
				var minY = Math.Min(forgeOfset.Y, backOfset.Y);
				var maxY = Math.Max(forgeOfset.Y + forgeImg.Height, backOfset.Y + backImg.Height);

				// The int casts drop any fractional part of the combined extent.
				int w = (int)(maxX - minX);
				int h = (int)(maxY - minY);

				var mergedImg = new GcBitmap(w, h, false);
				mergedImg.Clear(System.Drawing.Color.Transparent);

				offset = new GrapeCity.Drawing.Point(Math.Min(backOfset.X, forgeOfset.X), Math.Min(backOfset.Y, forgeOfset.Y));

				mergedImg.EnsureRendererCreated().DrawBitmap(backImg, new DrawingRectangleF((float)(backOfset.X - offset.X), (float)(backOfset.Y - offset.Y), backImg.Width, backImg.Height), 1);
				mergedImg.EnsureRendererCreated().DrawBitmap(forgeImg, new DrawingRectangleF((float)(forgeOfset.X - offset.X), (float)(forgeOfset.Y - offset.Y), forgeImg.Width, forgeImg.Height), 1);

				return mergedImg;
			}

			/// <summary>
			/// Converts a shape brush into a PDF brush and sets the optional fill bounds and brush
			/// transform that GcGraphics.FillPath takes. A Brush.Group fill is first resolved to
			/// the group's real brush and bounds. An image brush result is rebuilt in place as a
			/// new bitmap, and its placement, such as the tile offset or counter-rotation, goes
			/// into brushTransform.
			/// </summary>
			Documents.Drawing.Brush GetBrush(Brush brush, PdfVisualShape pdfVisualShape, GeometryFillMode fillMode, out RectangleF? brushBounds, out Matrix3x2? brushTransform, Rectangle shapeBounds)
			{
				brushBounds = null;
				brushTransform = null;
				Rectangle? groupBounds = null;
				// For group fills, GroupBrush is used when it is an InheritedBrush. Otherwise the
				// parents are walked upward until one has a fill other than Brush.Group, and that
				// fill is cast to InheritedBrush. brushBounds then spans the whole group, so one
				// brush covers all its shapes instead of restarting for each.
				if (brush == Brush.Group)
				{
					// group
					var inherited = GroupBrush as InheritedBrush;
					if (inherited == null)
					{
						// ScrollBarShape depend on GroupShape, we need skip background for them
						var p = pdfVisualShape.Parent as PdfVisualShape;
						while (p != null && brush == Brush.Group)
						{
							if (p.Parent != null)
							{
								// Only parents that have a parent of their own shift shapeBounds
								// by their origin.
								shapeBounds.Offset(p.Bounds.X, p.Bounds.Y);
							}
							brush = p.Fill;
							p = p.Parent as PdfVisualShape;
						}
						inherited = brush as InheritedBrush;
					}

					Rectangle wHole = inherited.Bounds;

					brush = inherited.Brush;
					groupBounds = wHole;
					brushBounds = ConvertToGdiPlus(wHole);
				}

				// convert brush
				var convertedBrush = _context.ConvertToPdf(brush, fillMode, false);
				// Only image brushes need more work; any other converted brush is returned with
				// the outputs set above.
				if (convertedBrush is G.ImageBrush imageBrush)
				{
					// The image is laid out against the group bounds for a group fill, otherwise
					// against the shape's bounds, with the origin moved to (0,0).
					var size = groupBounds ?? pdfVisualShape.Bounds;
					size.Location = new GrapeCity.Drawing.Point();

					var b = brush as GrapeCity.Drawing.ImageBrush;
					var img1 = imageBrush.Image;
					int w = img1.Width;
					int h = img1.Height;
					IPictureFormat p = (pdfVisualShape.Shape == null) ? null : (((IShapeBase)pdfVisualShape.Shape).PictureFormat);
					// Adjust brightness,contrast 
					if (p != null)
					{
						var tAttr = CreateAttributes(p.ColorType, (float)p.Contrast, (float)p.Brightness, 1, 1, (float)p.BlackWhiteThreshold, false);
						// When CreateAttributes yields attributes, the source data is redrawn
						// through System.Drawing with them and re-encoded as PNG, replacing the
						// brush image; the data stream is rewound first so it is read from the
						// start.
						if (tAttr != null)
						{
							var imgStream = new System.IO.MemoryStream();
							var tStream = b.Data;
							tStream.Seek(0, System.IO.SeekOrigin.Begin);
							Bitmap tBitmap = new Bitmap(b.Data);

							var tImgW = tBitmap.Width;
							var tImgH = tBitmap.Height;
							var tNewBitmap = new System.Drawing.Bitmap(tImgW, tImgH);
							using (var g = System.Drawing.Graphics.FromImage(tNewBitmap))
							{
								g.DrawImage(tBitmap,
									new DrawingRectangle(0, 0, tImgW, tImgH), 0, 0, tImgW, tImgH,
									System.Drawing.GraphicsUnit.Pixel, tAttr);
							}
							tNewBitmap.Save(imgStream, System.Drawing.Imaging.ImageFormat.Png);

							imgStream.Seek(0, System.IO.SeekOrigin.Begin);
							img1 = imageBrush.Image = G.Image.FromStream(imgStream);
						}
					}
					var angle = (float)GeometryHelper.ToRadians(pdfVisualShape.Rotation);
					// If the image must not turn with the shape, the layout size becomes the
					// bounding box of the rotated shape so the image covers the whole drawn area.
					if (angle != 0 && !b.RotateWithShape)
					{
						// In order to fill correctly, bounds of pdfVisualShape fit to rectangle area which the shape is actually drawn.
						var points = GeometryHelper.Rotate(size, angle);

						GeometryHelper.MinMax(points, out size.left, out size.right,
							out size.top, out size.bottom);
					}

					// load image
					var width = size.Width;
					var height = size.Height;
					#region Adjust image size and shape size to image
					// In stretch mode, image and shape sizes are both converted to 96-dpi units;
					// e.g. a 300-pixel-wide image at 300 dpi counts as 96.
					if (!b.TitlePictureAsTexture)
					{
						w = (int)Math.Round(img1.Width * 96 / img1.HorizontalResolution, MidpointRounding.AwayFromZero);
						h = (int)Math.Round(img1.Height * 96 / img1.VerticalResolution, MidpointRounding.AwayFromZero);
						// Shape size
						width = width * 96 / DpiX;
						height = height * 96 / DpiY;
						// We fit image size to cell size, can be reversed?
						// Set to origin of image resolution
						GrapeCity.Drawing.AspectRatio sWHR = b.Aspect;
						// AtLeast scales the image to cover the shape, AtMost to fit inside it,
						// and ActualSize keeps the image's own size; any other value keeps the
						// shape size. E.g. a 200x100 shape and a 100x100 image give 200x200 for
						// AtLeast and 100x100 for AtMost.
						switch (sWHR)
						{
							case GrapeCity.Drawing.AspectRatio.AtLeast:
								var dw = (float)width / w;
								var dh = (float)height / h;
								if (dw > dh)
								{
									height = dw * h;
								}
								else
								{
									width = dh * w;
								}
								break;
							case GrapeCity.Drawing.AspectRatio.AtMost:
								var left = (float)width / w;
								var right = (float)height / h;
								if (left > right)
								{
									width = right * w;
								}
								else
								{
									height = left * h;
								}
								break;
							case GrapeCity.Drawing.AspectRatio.ActualSize:
								width = w;
								height = h;
								break;
						}

						// The four offsets are fractions of the size cut from each side; e.g.
						// width 200 with LeftOffset 0.1 and RightOffset 0.1 gives an image 160
						// wide starting at x=20.
						var xOffset = (float)(width * b.LeftOffset);
						var xRight = (float)(width - width * b.RightOffset);
						var yOffset = (float)(height * b.TopOffset);
						var yBottom = (float)(height - height * b.BottomOffset);

						width = xRight - xOffset;
						height = yBottom - yOffset;

						// The temporary bitmap covers both the inset image rectangle and the
						// layout box. The image is drawn into it scaled by width/w and height/h,
						// and the result becomes the brush's image at its final size.
						var minRect = new Rectangle(xOffset, yOffset, xRight, yBottom);
						minRect.Union(new Rectangle(new GrapeCity.Drawing.Point(), size.Size));

						var m = Matrix3x2.CreateScale((float)width / w, (float)height / h);
						var tBitmap = new GcBitmap((int)minRect.Width, (int)minRect.Height, false);
						using (GcBitmapGraphics tmpGraphics = tBitmap.CreateGraphics(System.Drawing.Color.Transparent))
						{
							tmpGraphics.FillRectangle(new DrawingRectangleF(xOffset, yOffset, (int)width, (int)height),
								imageBrush, null, m);
						}

						imageBrush.Image = tBitmap;
					}
					else
					{
						// In tile mode, ScaleX and ScaleY are scaled from the image's resolution
						// to 96 dpi; e.g. a 200-pixel image at 96 dpi with ScaleX 0.5 becomes a
						// tile 100 wide. A zero factor returns a transparent brush, so nothing
						// shows.
						var scaleX = (float)b.ScaleX * 96f / img1.HorizontalResolution;
						var scaleY = (float)b.ScaleY * 96f / img1.VerticalResolution;
						if ((b.ScaleX != 0) && (b.ScaleY != 0))
						{
							w = (int)Math.Round(w * scaleX, MidpointRounding.AwayFromZero);
							h = (int)Math.Round(h * scaleY, MidpointRounding.AwayFromZero);

							var tBitmap = new GcBitmap(w, h, false);

                            tBitmap.Clear(System.Drawing.Color.Transparent, null);
							using (GcGraphics tmpGraphics = tBitmap.CreateGraphics())
							{
								tmpGraphics.DrawImage(img1, new DrawingRectangleF(
									0, 0,
									w, h), null, ImageAlign.StretchImage);
							}

							imageBrush.Image = tBitmap;
						}
						else
						{ // 不显示
							return new Documents.Drawing.SolidBrush(System.Drawing.Color.Transparent);
						}
						// Calculate alignment. *shape size and image size is different except stretch mode.
						GrapeCity.Drawing.Point tLog = new GrapeCity.Drawing.Point();
						var size2 = size;
						size2.Location = new GrapeCity.Drawing.Point();
						size2.Scale(96 / DpiX, 96 / DpiY);

						var xOffset = (float)b.HorizontalOffset;
						var yOffset = (float)b.VerticalOffset;
						switch ((RectAlignment)b.Alignment)
						{
							case RectAlignment.TopLeft:
								tLog = new GrapeCity.Drawing.Point(0, 0);
								break;
							case RectAlignment.Top:
								tLog = new GrapeCity.Drawing.Point((size2.Width - w) / 2, 0);
								break;
							case RectAlignment.TopRight:
								tLog = new GrapeCity.Drawing.Point(size2.Width - w, 0);
								break;
							case RectAlignment.Left:
								tLog = new GrapeCity.Drawing.Point(0, (size2.Height - h) / 2);
								break;
							case RectAlignment.Center:
								tLog = new GrapeCity.Drawing.Point((size2.Width - w) / 2, (size2.Height - h) / 2);
								break;
							case RectAlignment.Right:
								tLog = new GrapeCity.Drawing.Point(size2.Width - w, (size2.Height - h) / 2);
								break;
							case RectAlignment.BottomLeft:
								tLog = new GrapeCity.Drawing.Point(0, size2.Height - h);
								break;
							case RectAlignment.Bottom:
								tLog = new GrapeCity.Drawing.Point((size2.Width - w) / 2, size2.Height - h);
								break;
							case RectAlignment.BottomRight:
								tLog = new GrapeCity.Drawing.Point(size2.Width - w, size2.Height - h);
								break;
						}
						// Calculate 2nd transfrom matrix (Offset)
						Matrix3x2 m = Matrix3x2.CreateTranslation((float)((tLog.X + xOffset) * DpiX / 96),
							(float)((tLog.Y + yOffset) * DpiY / 96));

						// Putting m first applies it before any existing brush transform.
						if (brushTransform != null)
							brushTransform = m * brushTransform;
						else
							brushTransform = m;
					}
					#endregion

					// Convert shape area depend on image/texture setting
					// Shape size may changed after fill to image/texture.
					if (!b.RotateWithShape && angle != 0)
					{
						size = pdfVisualShape.Bounds;
						size.Location = new GrapeCity.Drawing.Point();

						var points = GeometryHelper.Rotate(size, angle);

						GeometryHelper.MinMax(points, out size.left, out size.right,
							out size.top, out size.bottom);

						Matrix3x2 m1 = Matrix3x2.CreateRotation(-angle, new Vector2((float)(size.Width / 2), (float)(size.Height / 2)));
						m1 *= Matrix3x2.CreateTranslation((float)size.X, (float)size.Y);

						if (brushTransform != null)
							brushTransform = m1 * brushTransform;
						else
							brushTransform = m1;
					}

				}
				// This is the same brush object whose Image may have been replaced above.
				return convertedBrush;
			}

			/// <summary>
			/// Applies the same centred rotation and in-box flips as DrawVisualShapePrivate to a
			/// box of shapeSize, with angle in degrees. Each change is prepended, so points are
			/// flipped first, then rotated, then passed through the existing transform; the
			/// transform is not restored here.
			/// </summary>
			private void TransformGraphics(G.GcGraphics graphics, GrapeCity.Drawing.Size shapeSize, double angle, bool flipV, bool flipH)
			{
				if (angle != 0)
				{
					graphics.Transform = Matrix3x2.Multiply(Matrix3x2.CreateRotation((float)GeometryHelper.ToRadians(angle),
						new Vector2((float)shapeSize.Width / 2, (float)shapeSize.Height / 2)), graphics.Transform);
				}
				if (flipH || flipV)
				{
					Matrix3x2 matrix = Matrix3x2.CreateScale(flipH ? -1 : 1, flipV ? -1 : 1);
					Matrix3x2 matrix1 = Matrix3x2.CreateTranslation((float)(flipH ? shapeSize.Width : 0),
						(float)(flipV ? shapeSize.Height : 0));

					matrix = Matrix3x2.Multiply(matrix, matrix1);

					graphics.Transform = Matrix3x2.Multiply(matrix, graphics.Transform);
				}
			}


		}
		#endregion
	}


}
