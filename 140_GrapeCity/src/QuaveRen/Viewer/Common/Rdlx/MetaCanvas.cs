/*
 * Records drawing calls as a stream of serialized canvas items instead of drawing them, and the
 * static Draw method later replays that stream onto a real IDrawingCanvas. Brushes and pens from
 * this canvas are plain Meta value objects, which ConvertBrush and ConvertPen turn into the target
 * canvas's own objects on replay. Images and delayed text items are kept in side registries
 * (Images, DelayedContent) and referenced in the stream by integer index, so Draw must get the
 * same registry instances that were used while recording. PreRender and PostRender record
 * target-device switches with a stack of layout areas, and PostRender also gathers tooltips and
 * actions into PageInteractivity. During replay, drawing items are skipped for a non-matching
 * device while state items such as push/pop, transform and clip still run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Image;
using ImageInfo = GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
	internal partial class MetaCanvas : IMetaDrawingCanvas, IDrawingCanvasEx, IDrawingCanvas, IDisposable
	{
		/// <summary>
		/// Every recorded item is written here through AddItem; Dispose disposes it when it
		/// implements IDisposable.
		/// </summary>
		private readonly BinaryCanvasSerializer _serializer;
		/// <summary>
		/// Registry of text items whose string is produced only at replay; it may be null, which
		/// IsDrawStringWithDelayedContentSupported reports.
		/// </summary>
		private readonly DelayedContent _delayed;
		/// <summary>
		/// Image registry; the ImageInfoId stored in each DrawImageCanvasItem is an index into it.
		/// </summary>
		private readonly Images _images;
		private readonly PageInteractivity _actions;

		/// <summary>
		/// The stream is where items are written; Draw later reads the same bytes back through
		/// BinaryCanvasSerializer.ReadMeta.
		/// </summary>
		public static MetaCanvas FromStream(Stream stream, DelayedContent delayed, Images images, PageInteractivity interactivity)
		{
			return new MetaCanvas(new BinaryCanvasSerializer(stream), delayed, images, interactivity);
		}

		private MetaCanvas(BinaryCanvasSerializer canvasSerializer, DelayedContent delayed, Images images, PageInteractivity interactivity)
		{
			_serializer = canvasSerializer;
			_delayed = delayed;
			_images = images;
			_actions = interactivity;
		}

		private void AddItem(CanvasItem item)
			=> _serializer.WriteItem(item);

		public BrushEx CreateSolidBrush(Color color)
			=> new MetaSolidBrush(color);

		public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null)
			=> new MetaLinearGradientBrush(point1, point2, color1, color2, blend);

		public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor)
			=> new MetaRadialGradientBrush(centerPoint, radiusX, radiusY, centerColor, surroundingColor);

		public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
			=> new MetaHatchBrush(hatchStyle, foreColor, backColor);

		public PenEx CreatePen(Color color, float width)
			=> new MetaPen(color, width);

		/// <summary>
		/// Width -1 marks a pen with no explicit width; on replay ConvertPen sees the negative
		/// width and calls the one-argument CreatePen on the target.
		/// </summary>
		public PenEx CreatePen(Color color)
			=> new MetaPen(color, -1);

		/// <summary>
		/// Each call registers the ImageInfo again, so the same ImageInfo created twice gets two
		/// ids. CacheId is null here, so replay uses the one-argument CreateImage.
		/// </summary>
		public ImageEx CreateImage(ImageInfo image)
			=> new Image(_images.Register(image), null, image.Stream);

		public ImageEx CreateImage(ImageInfo image, string cacheId)
			=> new Image(_images.Register(image), cacheId, image.Stream);

		public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100F)
		{
			// The cast means only images created by this canvas can be drawn; any other ImageEx
			// throws InvalidCastException.
			var metaImage = (Image)image;
			AddItem(new DrawImageCanvasItem(metaImage.ImageInfoId, new RectangleF(x, y, width, height), opacity, metaImage.CacheId));
		}

		/// <summary>
		/// The pen is cloned so later changes to the caller's pen do not alter the recorded item;
		/// MetaPen.Clone returns a MetaPen, which the cast needs.
		/// </summary>
		public void DrawLine(PenEx pen, PointF from, PointF to)
			=> AddItem(new DrawLineCanvasItem((MetaPen)pen.Clone(), from, to));

		/// <summary>
		/// The brush is stored by reference; Meta brushes return themselves from Clone and have no
		/// setters, so sharing them is harmless.
		/// </summary>
		public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
			=> AddItem(new DrawStringCanvasItem(value, font, brush, layoutRectangle, format));

		public void DrawRectangle(PenEx pen, RectangleF rect)
			=> AddItem(new DrawRectangleCanvasItem((MetaPen)pen.Clone(), rect));

		public void FillRectangle(BrushEx brush, RectangleF rect)
			=> AddItem(new FillRectangleCanvasItem(brush, rect));

		public void IntersectClip(RectangleF rect)
			=> AddItem(new IntersectClipRectCanvasItem(rect));

		public void IntersectClip(PathEx path)
			=> AddItem(new IntersectClipPathCanvasItem(path));

		public void PushState()
			=> AddItem(new PushStateCanvasItem());

		public void PopState()
			=> AddItem(new PopStateCanvasItem());

		public void DrawEllipse(PenEx pen, RectangleF rect)
			=> AddItem(new DrawEllipseCanvasItem((MetaPen)pen.Clone(), rect));

		public void FillEllipse(BrushEx brush, RectangleF rect)
			=> AddItem(new FillEllipseCanvasItem(brush, rect));

		public void DrawPolygon(PenEx pen, PointF[] polygon)
			=> AddItem(new DrawPolygonCanvasItem((MetaPen)pen.Clone(), polygon));

		public void FillPolygon(BrushEx brush, PointF[] polygon)
			=> AddItem(new FillPolygonCanvasItem(brush, polygon));

		public void DrawLines(PenEx pen, PointF[] polyLine)
			=> AddItem(new DrawLinesCanvasItem((MetaPen)pen.Clone(), polyLine));

		/// <summary>
		/// A null pen is allowed and replays as null through ConvertPen; the path is cloned, while
		/// the brush is stored as is.
		/// </summary>
		public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
			=> AddItem(new DrawAndFillPathCanvasItem((MetaPen)pen?.Clone(), brush, path.Clone()));

		/// <summary>
		/// The setter records the change before caching it; the getter returns only the cached
		/// value.
		/// </summary>
		public TextRenderingHintEx TextRenderingHint
		{
			get => _textRenderingHint;
			set
			{
				AddItem(new SetTextRenderingHintCanvasItem(value));
				_textRenderingHint = value;
			}
		}

		public SmoothingModeEx SmoothingMode
		{
			get => _smoothingMode;
			set
			{
				AddItem(new SetSmoothingModeCanvasItem(value));
				_smoothingMode = value;
			}
		}

		public RectangleF ClipBounds { get; }

		/// <summary>
		/// The recorded matrix is relative, because Draw multiplies it onto the target's current
		/// transform. From the initial Identity, vector equals value.Translation, and translating
		/// Identity gives a pure translation by vector. Its inverse cancels the final
		/// CreateTranslation, so value itself is recorded.
		/// </summary>
		public Matrix3x2 Transform
		{
			get => _transform;
			set
			{
				var vector = value.Translation - _transform.Translation;
				AddItem(new SetTransformCanvasItem(value
				                                   * MatrixEx.Invert(
					                                   MatrixEx.Translate(_transform, vector.X, vector.Y, MatrixOrderEx.Prepend)
				                                   )
				                                   * Matrix3x2.CreateTranslation(vector)
				));
				_transform = value;
			}
		}

		/// <summary>
		/// Only an area whose owner's TargetDevice differs from the current device is pushed and
		/// recorded. Areas with no owner or with the same device are not pushed, so PostRender will
		/// not pop for them. The result is true in every case.
		/// </summary>
		public bool PreRender(ILayoutArea layoutArea)
		{
			var owner = layoutArea.ContentRange?.Owner;
			if (owner != null)
			{
				var targetDevice = owner.TargetDevice;
				if (_currentDevice != targetDevice)
				{
					_areas.Push(layoutArea);
					AddItem(new SetTargetDeviceCanvasItem(targetDevice));
					_currentDevice = targetDevice;
				}
			}

			return true;
		}

		/// <summary>
		/// renderedDevice is captured before the device is restored, so the Screen check below uses
		/// the device this area was drawn with.
		/// </summary>
		public void PostRender(ILayoutArea layoutArea)
		{
			var renderedDevice = _currentDevice;
			// Only an area that PreRender pushed is found on top of the stack. After popping, the
			// device falls back to the new top's ReportItem.TargetDevice, or to All when the stack
			// is empty.
			if (_areas.Count > 0 && _areas.Peek() == layoutArea)
			{
				_areas.Pop();
				var device = _areas.Count > 0 ? _areas.Peek().ReportItem.TargetDevice : TargetDeviceKind.All;
				AddItem(new SetTargetDeviceCanvasItem(device));
				_currentDevice = device;
			}
			// Interactive regions are collected only when the device the area was rendered with
			// includes Screen; print-only content gets no tooltips or actions.
			if ((renderedDevice & TargetDeviceKind.Screen) <= 0)
				return;
			// The tooltip region covers the whole area rectangle.
			var rect = new RectangleF(layoutArea.Left, layoutArea.Top, layoutArea.Width, layoutArea.Height);
			var areas = new List<InteractiveArea>();
			if (layoutArea.InteractivityAreas != null)
				areas.AddRange(layoutArea.InteractivityAreas);
			// Whether a tooltip exists is read from the content owner, while the tooltip text
			// comes from layoutArea.ReportItem.
			var tooltip = layoutArea.ContentRange?.Owner?.ToolTip;
			if (!string.IsNullOrEmpty(tooltip))
				areas.Add(new InteractiveArea("", RegionEx.CreateRegion(rect), null, new Tooltip(".", layoutArea.ReportItem.ToolTip, "")));
			// One ActionInfo is added per area, and only when at least one interactive region was
			// gathered.
			if (areas.Count > 0)
				_actions.AddAction(new ActionInfo(areas, rect));
		}

		/// <summary>
		/// Only font, brush, layout and format are recorded here; RenderDelayedText builds the
		/// string at replay from the registered item's ContentValue. A null _delayed throws here,
		/// so callers check IsDrawStringWithDelayedContentSupported first.
		/// </summary>
		public void DrawStringWithDelayedContent(FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
		{
			var textBoxId = _delayed.Register(textBox);
			AddItem(new DelayedTextCanvasItem(font, brush, layoutRectangle, format, textBoxId));
		}

		public void DrawDelayedString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
		{
		}

		public void RenderAction(IAction action, RectangleF area, int pageNumber)
		{
		}

		public bool IsDrawStringWithDelayedContentSupported => _delayed != null;
		public void Dispose()
			=> (_serializer as IDisposable)?.Dispose();

		/// <summary>
		/// Resolves a recorded delayed text item against the registry and draws it on the target
		/// canvas. Alignment is recomputed from the text box style and value, which changes the
		/// item's Format. That Format was cloned when the item was built, so the caller's format
		/// stays unchanged.
		/// </summary>
		private static void RenderDelayedText(IDrawingCanvas canvas, DelayedContent delayedContent, DelayedTextCanvasItem delayedText, IBookmarkService bookmarkService)
		{
			var textBox = delayedContent.Get(delayedText.TextBoxId);
			var tbOrigin = textBox as ITextBox;
			if (tbOrigin != null)
				delayedText.Format.Alignment = GetHorizontalAlignment(tbOrigin.Style, textBox.Value);
			var str = textBox.ContentValue;
			// A trailing "???" in a TOC entry is a page-number placeholder. For example, "Intro
			// ???" whose bookmark resolves to page 7 becomes "Intro 7". If the page does not
			// resolve, the text keeps "???".
			if (textBox is ITocItem itemOrigin && itemOrigin.TocLevel.Style.DisplayPageNumber &&
			    str.EndsWith("???") && bookmarkService != null)
			{
				var page = bookmarkService.ResolvePageNumber(itemOrigin.Action.BookmarkLink);
				if (page.HasValue)
					str = str.Substring(0, str.Length - 3) + page;
			}
			var brush = ConvertBrush(canvas, delayedText.Brush);
			// Canvases that implement IDrawingCanvasEx also receive the source text item; other
			// canvases get a plain DrawString.
			if (canvas is IDrawingCanvasEx cursorCanvas)
			{
				cursorCanvas.DrawDelayedString(str, delayedText.Font, brush, delayedText.LayoutRectangle, delayedText.Format, textBox);
			}
			else
			{
				canvas.DrawString(str, delayedText.Font, brush, delayedText.LayoutRectangle, delayedText.Format);
			}
		}

		/// <summary>
		/// Maps TextAlign case-insensitively with the invariant culture. An empty value or
		/// "General" aligns numbers, dates and time spans Far and everything else Near. "Left",
		/// "Center" and "Justify" map directly, and any other value, including "Right", returns
		/// Far.
		/// </summary>
		public static StringAlignmentEx GetHorizontalAlignment(IStyle style, object value)
		{
			if (style is null)
				throw new ArgumentNullException(nameof(style));
			string str = style.TextAlign;
			if (string.IsNullOrEmpty(str) || string.Equals(str, "General", StringComparison.InvariantCultureIgnoreCase))
			{
				if (IsNumeric(value) || IsDate(value))
					return StringAlignmentEx.Far;
				else return StringAlignmentEx.Near;
			}
			if (string.Equals(str, "Left", StringComparison.InvariantCultureIgnoreCase))
				return StringAlignmentEx.Near;
			if (string.Equals(str, "Center", StringComparison.InvariantCultureIgnoreCase))
				return StringAlignmentEx.Center;
			if (string.Equals(str, "Justify", StringComparison.InvariantCultureIgnoreCase))
				return StringAlignmentEx.Justify;
			return StringAlignmentEx.Far;
		}

		/// <summary>
		/// True for DateTime or TimeSpan values; null and every other type give false.
		/// </summary>
		private static bool IsDate(object value)
		{
			if (value is null)
				return false;
			if (!(value is DateTime))
				return value is TimeSpan;
			return true;
		}

		/// <summary>
		/// Replays items in stream order. currentDevice starts at All and changes only at
		/// SetTargetDeviceCanvasItem. The drawing items in the first switch run only when
		/// currentDevice and deviceKind share a flag bit. The second switch runs for every item, so
		/// state stays balanced inside skipped sections and later items keep the right state.
		/// </summary>
		public static void Draw(IDrawingCanvas canvas, Stream stream, DelayedContent delayedContent, Images images,
		                        TargetDeviceKind deviceKind, IBookmarkService bookmarkService)
		{
			var currentDevice = TargetDeviceKind.All;
			foreach (var item in BinaryCanvasSerializer.ReadMeta(stream))
			{
				if ((currentDevice & deviceKind) > 0)
				{
					switch (item)
					{
						case DrawLineCanvasItem line:
						{
							// Each pen or brush is created on the target canvas per item and
							// disposed right after the call.
							using (var pen = ConvertPen(canvas, line.Pen))
							{
								canvas.DrawLine(pen, line.From, line.To);
							}
							break;
						}
						case DrawRectangleCanvasItem drawItem:
						{
							using (var pen = ConvertPen(canvas, drawItem.Pen))
							{
								canvas.DrawRectangle(pen, drawItem.Rect);
							}
							break;
						}
						case DrawStringCanvasItem drawItem:
						{
							using (var brush = ConvertBrush(canvas, drawItem.Brush))
							{
								canvas.DrawString(drawItem.Value, drawItem.Font, brush, drawItem.Rectangle, drawItem.Format);
							}
							break;
						}
						case FillRectangleCanvasItem fillRectangleItem:
						{
							using (var brush = ConvertBrush(canvas, fillRectangleItem.Brush))
							{
								canvas.FillRectangle(brush, fillRectangleItem.Rect);
							}
							break;
						}
						case DrawEllipseCanvasItem drawEllipseItem:
						{
							using (var pen = ConvertPen(canvas, drawEllipseItem.Pen))
							{
								canvas.DrawEllipse(pen, drawEllipseItem.Rect);
							}
							break;
						}
						case FillEllipseCanvasItem fillEllipseItem:
						{
							using (var brush = ConvertBrush(canvas, fillEllipseItem.Brush))
							{
								canvas.FillEllipse(brush, fillEllipseItem.Rect);
							}
							break;
						}
						case DrawAndFillPathCanvasItem pathItem:
						{
							using (var brush = ConvertBrush(canvas, pathItem.Brush))
							using (var pen = ConvertPen(canvas, pathItem.Pen))
							{
								canvas.DrawAndFillPath(pen, brush, pathItem.Path);
							}
							break;
						}
						case DrawLinesCanvasItem drawItem:
						{
							using (var pen = ConvertPen(canvas, drawItem.Pen))
							{
								canvas.DrawLines(pen, drawItem.PolyLine);
							}
							break;
						}
						case DrawPolygonCanvasItem drawItem:
						{
							using (var pen = ConvertPen(canvas, drawItem.Pen))
							{
								canvas.DrawPolygon(pen, drawItem.Points);
							}
							break;
						}
						case FillPolygonCanvasItem fillPolygonItem:
						{
							using (var brush = ConvertBrush(canvas, fillPolygonItem.Brush))
							{
								canvas.FillPolygon(brush, fillPolygonItem.Points);
							}
							break;
						}
						case DrawImageCanvasItem drawImageItem:
						{
							// The id indexes the same Images registry that was used while
							// recording.
							var metaImage = images.Get(drawImageItem.ImageInfoId);
							try
							{
								using (var image = drawImageItem.CacheId == null ? canvas.CreateImage(metaImage) :
									canvas.CreateImage(metaImage, drawImageItem.CacheId))
								{
									canvas.DrawImage(image, drawImageItem.RectangleF.X, drawImageItem.RectangleF.Y,
									                 drawImageItem.RectangleF.Width, drawImageItem.RectangleF.Height, drawImageItem.Opacity);
								}
							}
							finally
							{
								// The stream is rewound even when drawing throws, so the next use
								// of the same ImageInfo, including lazy size reading, starts at
								// the beginning.
								metaImage.Stream.Position = 0;
							}

							break;
						}
					}
				}

				switch (item)
				{
					case PopStateCanvasItem _:
						canvas.PopState();
						break;
					case PushStateCanvasItem _:
						canvas.PushState();
						break;
					case SetTransformCanvasItem matrixItem:
						// The recorded matrix is composed with the target's existing transform
						// rather than replacing it.
						canvas.Transform = matrixItem.Matrix * canvas.Transform;
						break;
					case IntersectClipPathCanvasItem intersectItem:
						canvas.IntersectClip(intersectItem.Path);
						break;
					case IntersectClipRectCanvasItem intersectClipItem:
						canvas.IntersectClip(intersectClipItem.Rect);
						break;
					case DelayedTextCanvasItem delayedTextItem:
						// Delayed text also obeys the device filter and is skipped when there is
						// no registry.
						if (delayedContent != null && (currentDevice & deviceKind) > 0)
							RenderDelayedText(canvas, delayedContent, delayedTextItem, bookmarkService);
						break;
					case SetTargetDeviceCanvasItem deviceItem:
						// The device change applies to the items that follow it, not to the device
						// item itself.
						currentDevice = deviceItem.DeviceKind;
						break;
					case SetSmoothingModeCanvasItem smoothingItem:
						canvas.SmoothingMode = smoothingItem.Mode;
						break;
				}
			}
		}

		/// <summary>
		/// Rebuilds a recorded pen on the target canvas. A negative width goes back through the
		/// one-argument CreatePen, and a null pen stays null, as DrawAndFillPath allows.
		/// </summary>
		private static PenEx ConvertPen(IDrawingCanvas canvas, PenEx pen)
		{
			if (pen is null)
				return null;
			var width = pen.Width;
			PenEx penEx = width >= 0f ? canvas.CreatePen(pen.Color, pen.Width) : canvas.CreatePen(pen.Color);
			penEx.Alignment = pen.Alignment;
			penEx.DashCap = pen.DashCap;
			// A null or empty dash pattern is not copied, so the target pen keeps its own default.
			if ((pen.DashPattern != null) && (pen.DashPattern.Length != 0))
				penEx.DashPattern = pen.DashPattern;
			penEx.DashStyle = pen.DashStyle;
			penEx.EndCap = pen.EndCap;
			penEx.LineJoin = pen.LineJoin;
			penEx.StartCap = pen.StartCap;
			return penEx;
		}

		/// <summary>
		/// Only the four Meta brush types are recognised; any other brush throws
		/// InvalidOperationException. Recorded fills and strings must therefore use brushes made by
		/// MetaCanvas. A null brush gives null.
		/// </summary>
		public static BrushEx ConvertBrush(IDrawingCanvas canvas, BrushEx brush)
		{
			if (brush is null)
				return null;
			switch (brush)
			{
				case MetaSolidBrush metaSolidBrush:
					return canvas.CreateSolidBrush(metaSolidBrush.Color);
				case MetaLinearGradientBrush metaLinearGradientBrush:
					return canvas.CreateLinearGradientBrush(metaLinearGradientBrush.Point1, metaLinearGradientBrush.Point2, metaLinearGradientBrush.Color1, metaLinearGradientBrush.Color2, metaLinearGradientBrush.Blend);
				case MetaRadialGradientBrush metaRadialGradientBrush:
					return canvas.CreateRadialGradientBrush(metaRadialGradientBrush.CenterPoint, metaRadialGradientBrush.RadiusX, metaRadialGradientBrush.RadiusY, metaRadialGradientBrush.CenterColor, metaRadialGradientBrush.SurroundingColor);
				case MetaHatchBrush metaHatchBrush:
					return canvas.CreateHatchBrush(metaHatchBrush.HatchStyle, metaHatchBrush.ForeColor, metaHatchBrush.BackColor);
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Common base of every recorded item; the serializer writes and reads these subclasses.
		/// </summary>
		public class CanvasItem
		{
		}

		public class SetTextRenderingHintCanvasItem : CanvasItem
		{
			public readonly TextRenderingHintEx Hint;

			public SetTextRenderingHintCanvasItem(TextRenderingHintEx hint)
			{
				Hint = hint;
			}
		}

		public class SetSmoothingModeCanvasItem : CanvasItem
		{
			public readonly SmoothingModeEx Mode;

			public SetSmoothingModeCanvasItem(SmoothingModeEx mode)
			{
				Mode = mode;
			}
		}

		public class SetTransformCanvasItem : CanvasItem
		{
			public readonly Matrix3x2 Matrix;

			public SetTransformCanvasItem(Matrix3x2 matrix)
			{
				Matrix = matrix;
			}
		}

		public class DrawPolygonCanvasItem : CanvasItem
		{
			public readonly MetaPen Pen;
			public readonly PointF[] Points;

			public DrawPolygonCanvasItem(MetaPen pen, PointF[] points)
			{
				Pen = pen;
				Points = points;
			}
		}

		public class FillPolygonCanvasItem : CanvasItem
		{
			public readonly BrushEx Brush;
			public readonly PointF[] Points;

			public FillPolygonCanvasItem(BrushEx brush, PointF[] points)
			{
				Brush = brush;
				Points = points;
			}
		}

		public class DrawLinesCanvasItem : CanvasItem
		{
			public readonly MetaPen Pen;
			public readonly PointF[] PolyLine;

			public DrawLinesCanvasItem(MetaPen pen, PointF[] polyLine)
			{
				Pen = pen;
				PolyLine = polyLine;
			}
		}

		public class DrawAndFillPathCanvasItem : CanvasItem
		{
			public readonly MetaPen Pen;
			public readonly BrushEx Brush;
			public readonly PathEx Path;

			public DrawAndFillPathCanvasItem(MetaPen pen, BrushEx brush, PathEx path)
			{
				Pen = pen;
				Brush = brush;
				Path = path;
			}
		}

		public class DrawEllipseCanvasItem : CanvasItem
		{
			public readonly MetaPen Pen;
			public readonly RectangleF Rect;

			public DrawEllipseCanvasItem(MetaPen pen, RectangleF rect)
			{
				Pen = pen;
				Rect = rect;
			}
		}

		public class IntersectClipRectCanvasItem : CanvasItem
		{
			public readonly RectangleF Rect;

			public IntersectClipRectCanvasItem(RectangleF rect)
			{
				Rect = rect;
			}
		}

		public class IntersectClipPathCanvasItem : CanvasItem
		{
			public readonly PathEx Path;

			public IntersectClipPathCanvasItem(PathEx path)
			{
				Path = path;
			}
		}

		public class DrawStringCanvasItem : CanvasItem
		{
			public readonly FontInfo Font;
			public readonly BrushEx Brush;
			public readonly RectangleF Rectangle;
			public readonly StringFormatEx Format;
			public readonly string Value;

			/// <summary>
			/// The parameter is named clone, but the brush is stored exactly as passed.
			/// </summary>
			public DrawStringCanvasItem(string value, FontInfo font, BrushEx clone, RectangleF layoutRectangle, StringFormatEx format)
			{
				Font = font;
				Brush = clone;
				Rectangle = layoutRectangle;
				Format = format;
				Value = value;
			}
		}

		public class DrawLineCanvasItem : CanvasItem
		{
			public MetaPen Pen;
			public PointF From;
			public PointF To;

			public DrawLineCanvasItem(MetaPen clone, PointF from, PointF to)
			{
				Pen = clone;
				From = from;
				To = to;
			}
		}

		public class DrawRectangleCanvasItem : CanvasItem
		{
			public MetaPen Pen;
			public RectangleF Rect;

			public DrawRectangleCanvasItem(MetaPen pen, RectangleF rect)
			{
				Pen = pen;
				Rect = rect;
			}
		}

		public class FillRectangleCanvasItem : CanvasItem
		{
			public BrushEx Brush;
			public RectangleF Rect;

			public FillRectangleCanvasItem(BrushEx brush, RectangleF rect)
			{
				Brush = brush;
				Rect = rect;
			}
		}

		public class FillEllipseCanvasItem : CanvasItem
		{
			public BrushEx Brush;
			public RectangleF Rect;

			public FillEllipseCanvasItem(BrushEx brush, RectangleF rect)
			{
				Brush = brush;
				Rect = rect;
			}
		}

		public class PushStateCanvasItem : CanvasItem
		{
		}

		public class PopStateCanvasItem : CanvasItem
		{
		}

		public class DelayedTextCanvasItem : CanvasItem
		{
			public readonly FontInfo Font;
			public readonly BrushEx Brush;
			public readonly RectangleF LayoutRectangle;
			public readonly StringFormatEx Format;
			public readonly int TextBoxId;

			public DelayedTextCanvasItem(FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, int textBoxId)
			{
				Font = font;
				Brush = brush;
				LayoutRectangle = layoutRectangle;
				// Cloned because RenderDelayedText overwrites Format.Alignment at replay.
				Format = format.Clone();
				TextBoxId = textBoxId;
			}
		}

		public class DrawImageCanvasItem : CanvasItem
		{
			public readonly int ImageInfoId;
			public readonly RectangleF RectangleF;
			public readonly float Opacity;
			public readonly string CacheId;

			public DrawImageCanvasItem(int imageInfoId, RectangleF rectangleF, float opacity, string cacheId)
			{
				ImageInfoId = imageInfoId;
				RectangleF = rectangleF;
				Opacity = opacity;
				CacheId = cacheId;
			}
		}

		public class SetTargetDeviceCanvasItem : CanvasItem
		{
			public readonly TargetDeviceKind DeviceKind;

			public SetTargetDeviceCanvasItem(TargetDeviceKind deviceKind)
			{
				DeviceKind = deviceKind;
			}
		}

		/// <summary>
		/// Append-only list whose ids are indexes in registration order: the first image is 0 and
		/// the next is 1. Get with an unknown id throws ArgumentOutOfRangeException from the list
		/// indexer.
		/// </summary>
		public class Images
		{
			public int Register(ImageInfo imageInfo)
			{
				_images.Add(imageInfo);
				return _images.Count - 1;
			}

			public ImageInfo Get(int imageId)
			{
				return this._images[imageId];
			}

			private readonly List<ImageInfo> _images = new List<ImageInfo>();
		}

		/// <summary>
		/// Holds only the registry id and cache id; Size is measured from the stream on first
		/// access and then cached by Lazy.
		/// </summary>
		private class Image : ImageEx
		{
			public readonly int ImageInfoId;
			public readonly string CacheId;
			private readonly Lazy<SizeF> _size;

			public Image(int id, string cacheId, Stream stream)
			{
				ImageInfoId = id;
				CacheId = cacheId;
				// ImageHelper is tried first, and System.Drawing is the fallback only for
				// NotSupportedException. The fallback gives 1440 units per inch: 300 px at 96 dpi
				// gives 300 / 96 * 1440 = 4500. Other exceptions propagate, and finally rewinds
				// the stream in every case.
				_size = new Lazy<SizeF>(() =>
				{
					try
					{
						return ImageHelper.GetDimensions(stream);
					}
					catch (NotSupportedException)
					{
						stream.Position = 0;
						var img = System.Drawing.Image.FromStream(stream);
						using (img)
						{
							return new SizeF(img.Width / img.HorizontalResolution * 1440, img.Height / img.VerticalResolution * 1440);
						}
					}
					finally
					{
						stream.Position = 0;
					}
				});
			}

			public override object Clone()
			{
				throw new NotSupportedException();
			}
			public override SizeF Size => _size.Value;
		}

		/// <summary>
		/// Immutable, so Clone returns the same instance. Equality compares Color, and the hash
		/// uses its ARGB value.
		/// </summary>
		public class MetaSolidBrush : BrushEx
		{
			public Color Color { get; }

			public MetaSolidBrush(Color color)
			{
				Color = color;
			}

			public override object Clone()
			{
				return this;
			}

			public override int GetHashCode()
				=> Color.ToArgb();

			public override bool Equals(object obj)
			{
				if (!(obj is MetaSolidBrush metaSolidBrush))
					return false;
				return Color == metaSolidBrush.Color;
			}
		}

		/// <summary>
		/// Immutable, with Clone returning this. There is no Equals override, so two equal-looking
		/// gradients compare by reference.
		/// </summary>
		public class MetaLinearGradientBrush : BrushEx
		{
			public readonly PointF Point1;
			public readonly PointF Point2;
			public readonly Color Color1;
			public readonly Color Color2;
			public readonly BlendEx Blend;

			public MetaLinearGradientBrush(PointF point1, PointF point2, in Color color1, in Color color2, BlendEx blend)
			{
				Point2 = point2;
				Point1 = point1;
				Color1 = color1;
				Color2 = color2;
				Blend = blend;
			}

			public override object Clone()
			{
				return this;
			}
		}

		public class MetaRadialGradientBrush : BrushEx
		{
			public readonly PointF CenterPoint;
			public readonly float RadiusX;
			public readonly float RadiusY;
			public readonly Color CenterColor;
			public readonly Color SurroundingColor;

			public MetaRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor)
			{
				CenterPoint = centerPoint;
				RadiusX = radiusX;
				RadiusY = radiusY;
				CenterColor = centerColor;
				SurroundingColor = surroundingColor;
			}

			public override object Clone()
			{
				return this;
			}
		}

		public class MetaHatchBrush : BrushEx
		{
			public readonly HatchStyleEx HatchStyle;
			public readonly Color ForeColor;
			public readonly Color BackColor;

			public MetaHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
			{
				HatchStyle = hatchStyle;
				ForeColor = foreColor;
				BackColor = backColor;
			}

			public override object Clone()
			{
				return this;
			}
		}

		/// <summary>
		/// Mutable pen used only for recording. Clone copies the DashPattern array so a recorded
		/// item never shares it with the caller's pen.
		/// </summary>
		public class MetaPen : PenEx
		{
			public MetaPen(Color color, float width)
			{
				Color = color;
				Width = width;
			}

			public override object Clone()
			{
				return new MetaPen(this.Color, this.Width)
				{
					DashStyle = this.DashStyle,
					DashPattern = this.DashPattern?.ToArray(),
					Alignment = this.Alignment,
					StartCap = this.StartCap,
					EndCap = this.EndCap,
					DashCap = this.DashCap,
					LineJoin = this.LineJoin
				};
			}

			public override Color Color { get; set; }
			public override float Width { get; set; }
			public override PenStyleEx DashStyle { get; set; }
			public override float[] DashPattern { get; set; }
			public override PenAlignment Alignment { get; set; }
			public override LineCap StartCap { get; set; }
			public override LineCap EndCap { get; set; }
			public override DashCap DashCap { get; set; }
			public override LineJoin LineJoin { get; set; }
			
			public override int GetHashCode()
			{
				// The hash uses only Color, Width truncated to int, and DashStyle, all of which
				// Equals compares, so equal pens hash alike. Widths 1.2 and 1.7 hash the same but
				// are not equal.
				return Color.ToArgb() ^ (int) Width ^ (int) DashStyle;
			}

			public override bool Equals(object obj)
			{
				return obj is MetaPen drawPenItem && Color == drawPenItem.Color && Width == drawPenItem.Width &&
				       DashCap == drawPenItem.DashCap && DashStyle == drawPenItem.DashStyle && StartCap == drawPenItem.StartCap &&
				       EndCap == drawPenItem.EndCap && LineJoin == drawPenItem.LineJoin && Alignment == drawPenItem.Alignment &&
				       (DashPattern == drawPenItem.DashPattern ||
				        (DashPattern != null && drawPenItem.DashPattern != null && DashPattern.SequenceEqual(drawPenItem.DashPattern)));
			}
		}

		/// <summary>
		/// Uses the same index scheme as Images: Register appends and returns the new item's
		/// position, and Get indexes the list.
		/// </summary>
		internal class DelayedContent
		{
			public int Register(ITextItem textBox)
			{
				_delayedTexts.Add(textBox);
				return _delayedTexts.Count - 1;
			}

			public ITextItem Get(int id)
			{
				return _delayedTexts[id];
			}

			private readonly IList<ITextItem> _delayedTexts = new List<ITextItem>();
		}

		/// <summary>
		/// Mirrors the last Transform set; the Transform setter compares against it to build the
		/// relative matrix.
		/// </summary>
		Matrix3x2 _transform = Matrix3x2.Identity;
		/// <summary>
		/// Device in effect while recording; it starts at All, the same starting value Draw uses.
		/// </summary>
		TargetDeviceKind _currentDevice = TargetDeviceKind.All;
		/// <summary>
		/// Holds only the areas that caused a device switch, innermost on top.
		/// </summary>
		Stack<ILayoutArea> _areas = new Stack<ILayoutArea>();
		private GrapeCity.QuaveRen.Drawing.SmoothingModeEx _smoothingMode;
		private GrapeCity.QuaveRen.Drawing.TextRenderingHintEx _textRenderingHint;
	}
}
