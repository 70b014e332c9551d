/*
 * Records drawing calls as a sequence of canvas item objects written through a binary serializer,
 * and replays such a stream onto another drawing canvas. While recording, pens and brushes are
 * created as plain value holders, and images and deferred text boxes go into side lists that the
 * stream refers to by index. PreRender and PostRender mark where content is limited to a target
 * device and gather hit areas for interactivity. Replay reads the items back, rebuilds pens and
 * brushes with the target canvas's own factories, and skips drawing items whose recorded device
 * shares no flag with the requested one, while state, clip and transform items always run. The
 * Images and DelayedContent instances used while recording must be the same ones passed to Draw,
 * because the stream holds only their indexes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.Core;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
    /// <summary>
    /// Implements the drawing canvas by recording: each drawing method turns its arguments into a
    /// CanvasItem and passes it to AddItem at once, so items reach the serializer in call order.
    /// </summary>
    internal class MetaCanvas : IMetaDrawingCanvas
    {
        /// <summary>
        /// Receives every recorded item and is disposed together with this canvas.
        /// </summary>
        private readonly BinaryCanvasSerializer _serializer;
        /// <summary>
        /// Holds text boxes whose text is resolved only at replay. It may be null, in which case
        /// IsDrawStringWithDelayedContentSupported reports false.
        /// </summary>
        private readonly DelayedContent _delayed;
        /// <summary>
        /// Side list of image data; the recorded image items keep only the index it returns.
        /// </summary>
        private readonly Images _images;
        /// <summary>
        /// Receives one ActionInfo for each layout area that ends with hit areas or a tooltip,
        /// collected in PostRender.
        /// </summary>
        private readonly PageInteractivity _actions;
        /// <summary>
        /// Last transform set through the Transform property, kept so the next change can be
        /// recorded relative to it.
        /// </summary>
        Matrix3x2 _transform = Matrix3x2.Identity;

        /// <summary>
        /// Values last assigned through the TextRenderingHint and SmoothingMode setters, returned
        /// by their getters.
        /// </summary>
        SmoothingModeEx _smoothingMode;
        TextRenderingHintEx _textRenderingHint;

        /// <summary>
        /// Device kind that items being recorded belong to; it stays All until PreRender meets
        /// content limited to another device.
        /// </summary>
        TargetDeviceKind _currentDevice = TargetDeviceKind.All;
        /// <summary>
        /// Layout areas that switched the device in PreRender, innermost on top, so PostRender can
        /// tell which area ends a device section.
        /// </summary>
        private Stack<ILayoutArea> _areas = new Stack<ILayoutArea>();
        /// <summary>
        /// Creates a recorder whose serializer writes into the given stream.
        /// </summary>
        public static MetaCanvas FromStream(Stream stream, DelayedContent delayed, Images images, PageInteractivity interactivity)
        {
            return new MetaCanvas(new BinaryCanvasSerializer(stream), delayed, images, interactivity);
        }

        /// <summary>
        /// Reached only through FromStream.
        /// </summary>
        MetaCanvas(BinaryCanvasSerializer canvasSerializer, DelayedContent delayed, Images images, PageInteractivity interactivity)
        {
            _serializer = canvasSerializer;
            _delayed = delayed;
            _images = images;
            _actions = interactivity;
        }

        void AddItem(CanvasItem item)
        {
            _serializer.WriteItem(item);
        }

        /// <summary>
        /// Empty base type for all recorded commands; Draw picks the action by the concrete
        /// subtype.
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

        public BrushEx CreateSolidBrush(Color color)
        {
            return new MetaSolidBrush(color);
        }

        public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null)
        {
            return new MetaLinearGradientBrush(point1, point2, color1, color2, blend);
        }

        public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor)
        {
            return new MetaRadialGradientBrush(centerPoint, radiusX, radiusY, centerColor, surroundingColor);
        }

        public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
        {
            return new MetaHatchBrush(hatchStyle, foreColor, backColor);
        }

        /// <summary>
        /// Pens store the width as given; the parameterless overload below uses -1 to mark a pen
        /// created without a width.
        /// </summary>
        public PenEx CreatePen(Color color, float width)
        {
            return new MetaPen(color, width);
        }

        /// <summary>
        /// The negative width is checked by ConvertPen, which calls the matching CreatePen overload
        /// on the target canvas, so a pen made here without a width is also made without one there.
        /// </summary>
        public PenEx CreatePen(Color color)
        {
            return new MetaPen(color, -1f);
        }

        /// <summary>
        /// The returned image holds the index from Images.Register and the image stream, which is
        /// read only if its Size is requested.
        /// </summary>
        public ImageEx CreateImage(ImageInfo image)
        {
            return new Image(_images.Register(image), null, image.Stream);
        }

        /// <summary>
        /// The cache id is recorded with each draw and handed to the target canvas's CreateImage at
        /// replay.
        /// </summary>
        public ImageEx CreateImage(ImageInfo image, string cacheId)
        {
            return new Image(_images.Register(image), cacheId, image.Stream);
        }

        public class DrawStringCanvasItem : CanvasItem
        {
            public readonly FontInfo Font;
            public readonly BrushEx Brush;
            public readonly RectangleF Rectangle;
            public readonly StringFormatEx Format;
            public readonly string Value;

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

        /// <summary>
        /// Casts to the private Image type, so only images made by this canvas's CreateImage can be
        /// drawn; the image is recorded by its index and cache id, with the opacity as given.
        /// </summary>
        public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100f)
        {
            var meta = (Image)image;
            AddItem(new DrawImageCanvasItem(meta.ImageInfoId, new RectangleF(x, y, width, height), opacity, meta.CacheId));
        }

        /// <summary>
        /// The pen is cloned so the recorded item keeps its own copy of the mutable pen settings,
        /// unaffected by later changes the caller makes to the same pen object.
        /// </summary>
        public void DrawLine(PenEx pen, PointF from, PointF to)
        {
            AddItem(new DrawLineCanvasItem((MetaPen)pen.Clone(), from, to));
        }

        public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
        {
            AddItem(new DrawStringCanvasItem(value, font, brush, layoutRectangle, format));
        }

        public void DrawRectangle(PenEx pen, RectangleF rect)
        {
            AddItem(new DrawRectangleCanvasItem((MetaPen)pen.Clone(), rect));
        }

        /// <summary>
        /// Brushes are stored without copying; the brush types made by this canvas have no setters,
        /// and their Clone returns the same instance.
        /// </summary>
        public void FillRectangle(BrushEx brush, RectangleF rect)
        {
            AddItem(new FillRectangleCanvasItem(brush, rect));
        }

        /// <summary>
        /// Clip items are replayed for every target device, so clipping stays the same whether or
        /// not nearby drawing is skipped.
        /// </summary>
        public void IntersectClip(RectangleF rect)
        {
            AddItem(new IntersectClipRectCanvasItem(rect));
        }

        public void IntersectClip(PathEx path)
        {
            AddItem(new IntersectClipPathCanvasItem(path));
        }

        /// <summary>
        /// Push and pop are replayed regardless of target device, which keeps them balanced even
        /// across sections whose drawing is skipped.
        /// </summary>
        public void PushState()
        {
            AddItem(new PushStateCanvasItem());
        }

        public void PopState()
        {
            AddItem(new PopStateCanvasItem());
        }

        public void DrawEllipse(PenEx pen, RectangleF rect)
        {
            AddItem(new DrawEllipseCanvasItem((MetaPen)pen.Clone(), rect));
        }

        public void FillEllipse(BrushEx brush, RectangleF rect)
        {
            AddItem(new FillEllipseCanvasItem(brush, rect));
        }

        public void DrawPolygon(PenEx pen, PointF[] polygon)
        {
            AddItem(new DrawPolygonCanvasItem((MetaPen)pen.Clone(), polygon));
        }

        public void FillPolygon(BrushEx brush, PointF[] polygon)
        {
            AddItem(new FillPolygonCanvasItem(brush, polygon));
        }

        public void DrawLines(PenEx pen, PointF[] polyLine)
        {
            AddItem(new DrawLinesCanvasItem((MetaPen)pen.Clone(), polyLine));
        }

        /// <summary>
        /// A null pen is allowed and stays null through replay, since ConvertPen returns null for
        /// it; the path is cloned along with the pen.
        /// </summary>
        public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
        {
            AddItem(new DrawAndFillPathCanvasItem((MetaPen)pen?.Clone(), brush, path.Clone()));
        }
       /// <summary>
       /// The setters record an item and also store the value, so the getters return the last value
       /// set.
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
        /// Stores the absolute transform but records a relative one, because replay multiplies each
        /// recorded matrix onto the target canvas's current transform.
        /// </summary>
        public Matrix3x2 Transform
        {
            get => _transform;
            set
            {
                // Translation difference between the new and the old transform.
                var delta = value.Translation - _transform.Translation;

                // Example: going from identity to a translation by (10, 20) gives delta (10, 20);
                // identity translated by delta and inverted is a translation by (-10, -20), so
                // value times it is identity, and the last factor leaves a recorded translation by
                // (10, 20), which replay applies on top of whatever transform the target canvas
                // already has.
                AddItem(new SetTransformCanvasItem(value * _transform.Translate(delta.X, delta.Y, MatrixOrderEx.Prepend).Invert() * Matrix3x2.CreateTranslation(delta)));
                _transform = value;
            }
        }

        /// <summary>
        /// Starts a device section only when the area's content belongs to a device different from
        /// the current one; the area is pushed so PostRender can end the section. It always returns
        /// true, so the area is always rendered.
        /// </summary>
        public bool PreRender(ILayoutArea layoutArea)
        {
            var item = layoutArea.ContentRange?.Owner;
            if (item != null)
            {
                var currentDevice = item.TargetDevice;
                if (_currentDevice != currentDevice)
                {
                    _areas.Push(layoutArea);
                    AddItem(new SetTargetDeviceCanvasItem(currentDevice));
                    _currentDevice = currentDevice;
                }
            }

            return true;
        }

        /// <summary>
        /// Ends the device section begun by this area, then registers the area's hit areas and
        /// tooltip.
        /// </summary>
        public void PostRender(ILayoutArea layoutArea)
        {
            // Captured before the device is restored, so the check below uses the device this area
            // was drawn with.
            var renderedDevice = _currentDevice;
            // Only the area that began a section ends it. Example: an outer area targeting another
            // device pushes itself and records that device; a nested area with the same device
            // pushes nothing, and its PostRender finds the outer area on top and changes nothing.
            if (_areas.Count > 0 && ReferenceEquals(_areas.Peek(), layoutArea))
            {
                _areas.Pop();
                // When the outer area ends, the device of the next area down the stack is
                // restored, or All once the stack is empty.
                var deviceKind = _areas.Count > 0 ? _areas.Peek().ReportItem.TargetDevice : TargetDeviceKind.All;
                AddItem(new SetTargetDeviceCanvasItem(deviceKind));
                _currentDevice = deviceKind;
            }

            // Tooltip and interactivity areas are collected only when the device the area was rendered
            // with includes Interactive, so content meant only for print adds no hit areas.
            if ((renderedDevice & TargetDeviceKind.Interactive) > 0)
            {
                // Covers the whole layout area; used as the tooltip's region and as the bounds of
                // the ActionInfo.
                var area = new RectangleF(layoutArea.Left, layoutArea.Top, layoutArea.Width, layoutArea.Height);
                var interactivityAreas = new List<InteractiveArea>();
                if (layoutArea.InteractivityAreas != null)
                    interactivityAreas.AddRange(layoutArea.InteractivityAreas);
                var ttip = layoutArea.ContentRange?.Owner?.ToolTip;
                if (!string.IsNullOrEmpty(ttip))
                {
                    // When the content has a tooltip, one more hit area spanning the whole
                    // rectangle carries it, added after any areas the layout already supplied.
                    interactivityAreas.Add(new InteractiveArea("", RegionEx.CreateRegion(area), null!, new Tooltip(".", layoutArea.ReportItem.ToolTip, "")));
                }

                // Areas with neither hit areas nor a tooltip add nothing.
                if (interactivityAreas.Count > 0)
                    _actions.AddAction(new ActionInfo(interactivityAreas, area));
            }
        }

        /// <summary>
        /// Registers the text box and records only its index; the text is read from the text box at
        /// replay, where ToC page numbers can be resolved.
        /// </summary>
        public void DrawStringWithDelayedContent(FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
        {
            var id = _delayed.Register(textBox);
            AddItem(new DelayedTextCanvasItem(font, brush, layoutRectangle, format, id));
        }

        public void DrawDelayedString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
        {
        }

        public void RenderAction(IAction action, RectangleF area, int pageNumber)
        {
        }

        /// <summary>
        /// Delayed text can be recorded only when a DelayedContent was supplied, since its index
        /// comes from there.
        /// </summary>
        public bool IsDrawStringWithDelayedContentSupported => _delayed != null;

        public class PushStateCanvasItem : CanvasItem
        {
        }

        public class PopStateCanvasItem : CanvasItem
        {
        }

        /// <summary>
        /// Replay rebuilds this text from the registered text box with the stored font, brush,
        /// rectangle and format.
        /// </summary>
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
                // Format is cloned because RenderDelayedText writes the alignment into it during
                // replay; without the copy that write would change the caller's format object.
                Format = format.Clone();
                TextBoxId = textBoxId;
            }
        }

        public void Dispose()
        {
            _serializer?.Dispose();
        }

        /// <summary>
        /// Looks up the text box by its recorded index, sets the horizontal alignment from its
        /// style and value, fills in a ToC page number when one is pending, and draws the result on
        /// the target canvas.
        /// </summary>
        static void RenderDelayedText(IDrawingCanvas canvas, DelayedContent delayedContent, DelayedTextCanvasItem delayedText, IBookmarkService bookmarkService)
        {
            var item = delayedContent.Get(delayedText.TextBoxId);
            if (item is ITextBox tb)
            {
                delayedText.Format.Alignment = GetHorizontalAlignment(tb.Style, item.Value);
            }

            var value = item.ContentValue;
            // Example: a ToC entry showing page numbers with content "Intro ???" whose bookmark
            // resolves to page 7 becomes "Intro 7"; when no bookmark service is given or the page
            // cannot be resolved, the "???" stays.
            if (item is ITocItem tocItem && tocItem.TocLevel.Style.DisplayPageNumber && value.EndsWith("???") && bookmarkService != null)
            {
                var page = bookmarkService.ResolvePageNumber(tocItem.Action.BookmarkLink);
                if (page != null)
                    value = value.Substring(0, value.Length - 3) + page;
            }

            var br = ConvertBrush(canvas, delayedText.Brush);
            // Canvases with the extended interface also receive the text item itself; others get a
            // plain DrawString.
            if (canvas is IDrawingCanvasEx c)
                c.DrawDelayedString(value, delayedText.Font, br, delayedText.LayoutRectangle, delayedText.Format, item);
            else
                canvas.DrawString(value, delayedText.Font, br, delayedText.LayoutRectangle, delayedText.Format);
        }

        /// <summary>
        /// Maps the style's TextAlign string to a string alignment, comparing case-insensitively; a
        /// null style throws ArgumentNullException.
        /// </summary>
        public static StringAlignmentEx GetHorizontalAlignment(IStyle style, object value)
        {
            if (style == null)
                throw new ArgumentNullException(nameof(style));

            var align = style.TextAlign;
            // An empty or General alignment depends on the value: numbers and dates align far,
            // anything else, including null, aligns near.
            if (string.IsNullOrEmpty(align) || string.Equals(align, "General", StringComparison.InvariantCultureIgnoreCase))
            {
                if (IsNumeric(value) || IsDate(value))
                    return StringAlignmentEx.Far;
                return StringAlignmentEx.Near;
            }

            if (string.Equals(align, "Left", StringComparison.InvariantCultureIgnoreCase))
                return StringAlignmentEx.Near;
            if (string.Equals(align, "Center", StringComparison.InvariantCultureIgnoreCase))
                return StringAlignmentEx.Center;
            if (string.Equals(align, "Justify", StringComparison.InvariantCultureIgnoreCase))
                return StringAlignmentEx.Justify;
            // Any other value, such as Right or an unrecognised string, aligns far.
            return StringAlignmentEx.Far;
        }

        /// <summary>
        /// Only the listed boxed types count as numeric; a boxed byte or a string holding digits
        /// returns false.
        /// </summary>
        static bool IsNumeric(object value)
        {
            if (value == null) return false;

            return value is short || value is int || value is long || value is decimal || value is ushort
                                  || value is uint || value is ulong || value is float || value is double;
        }

        static bool IsDate(object value)
        {
            if (value == null) return false;

            // TimeSpan counts as a date here, so durations align far under General alignment too.
            return value is DateTime || value is TimeSpan;
        }

        /// <summary>
        /// Replays a recorded stream onto the given canvas, passing through only drawing items
        /// recorded for a device that shares a flag with deviceKind. The images and delayed content
        /// must be those used while recording, since items refer to them by index.
        /// </summary>
        public static void Draw(IDrawingCanvas canvas, Stream stream, DelayedContent delayedContent, Images images, TargetDeviceKind deviceKind, IBookmarkService bookmarkService)
        {
            // Matches the recorder's starting device until a SetTargetDevice item changes it.
            var currentTargetDeviceKind = TargetDeviceKind.All;
            foreach (var item in BinaryCanvasSerializer.ReadMeta(stream))
            {
                // Drawing items are skipped when the recorded device and the requested device
                // share no flag.
                if ((currentTargetDeviceKind & deviceKind) > 0)
                    switch (item)
                    {
                        case DrawLineCanvasItem line:
                        {
                            // Each pen or brush rebuilt for the target canvas is disposed right
                            // after its single draw call.
                            using (var pen = ConvertPen(canvas, line.Pen))
                                canvas.DrawLine(pen, line.From, line.To);

                            break;
                        }
                        case DrawRectangleCanvasItem rect:
                        {
                            using (var pen = ConvertPen(canvas, rect.Pen))
                                canvas.DrawRectangle(pen, rect.Rect);
                            break;
                        }

                        case DrawStringCanvasItem ds:
                        {
                            using (var brush = ConvertBrush(canvas, ds.Brush))
                                canvas.DrawString(ds.Value, ds.Font, brush, ds.Rectangle, ds.Format);
                            break;
                        }

                        case FillRectangleCanvasItem fr:
                        {
                            using (var brush = ConvertBrush(canvas, fr.Brush))
                                canvas.FillRectangle(brush, fr.Rect);
                            break;
                        }

                        case DrawEllipseCanvasItem de:
                        {
                            using (var pen = ConvertPen(canvas, de.Pen))
                                canvas.DrawEllipse(pen, de.Rect);
                            break;
                        }

                        case FillEllipseCanvasItem fe:
                        {
                            using (var brush = ConvertBrush(canvas, fe.Brush))
                                canvas.FillEllipse(brush, fe.Rect);
                            break;
                        }

                        case DrawAndFillPathCanvasItem dfp:
                        {
                            using (var brush = ConvertBrush(canvas, dfp.Brush))
                            using (var pen = ConvertPen(canvas, dfp.Pen))
                                canvas.DrawAndFillPath(pen, brush, dfp.Path);
                            break;
                        }


                        case DrawLinesCanvasItem dl:
                        {
                            using (var pen = ConvertPen(canvas, dl.Pen))
                                canvas.DrawLines(pen, dl.PolyLine);
                            break;
                        }

                        case DrawPolygonCanvasItem dp:
                        {
                            using (var pen = ConvertPen(canvas, dp.Pen))
                                canvas.DrawPolygon(pen, dp.Points);
                            break;
                        }

                        case FillPolygonCanvasItem fp:
                        {
                            using (var brush = ConvertBrush(canvas, fp.Brush))
                                canvas.FillPolygon(brush, fp.Points);

                            break;
                        }

                        case DrawImageCanvasItem di:
                        {
                            // The image data is fetched by the index stored at recording.
                            var imageInfo = images.Get(di.ImageInfoId);
                            try
                            {
                                using var image = di.CacheId == null ? canvas.CreateImage(imageInfo) : canvas.CreateImage(imageInfo, di.CacheId);
                                canvas.DrawImage(image, di.RectangleF.X, di.RectangleF.Y, di.RectangleF.Width, di.RectangleF.Height, di.Opacity);
                            }
                            finally
                            {
                                // The stream is rewound even when creating or drawing the image
                                // throws, so the same image data can be read again by a later item
                                // or replay.
                                imageInfo.Stream.Position = 0;
                            }

                            break;
                        }
                    }

                // These items run for every device, so state nesting, transforms and clips match
                // whether or not drawing was skipped; the device switch also lands here and sets
                // the filter for the items after it.
                switch (item)
                {
                    case PopStateCanvasItem _:
                        canvas.PopState();
                        break;

                    case PushStateCanvasItem _:
                        canvas.PushState();
                        break;

                    case SetTransformCanvasItem st:
                        // Recorded matrices are relative, so each is multiplied onto the canvas's
                        // current transform rather than replacing it.
                        canvas.Transform = st.Matrix * canvas.Transform;
                        break;

                    case IntersectClipPathCanvasItem ip:
                        canvas.IntersectClip(ip.Path);
                        break;

                    case IntersectClipRectCanvasItem ir:
                        canvas.IntersectClip(ir.Rect);
                        break;

                    case DelayedTextCanvasItem ct:
                        // Delayed text needs both a content list and a device match.
                        if (delayedContent != null && (currentTargetDeviceKind & deviceKind) > 0)
                            RenderDelayedText(canvas, delayedContent, ct, bookmarkService);
                        break;

                    case SetTargetDeviceCanvasItem si:
                        currentTargetDeviceKind = si.DeviceKind;
                        break;
                    case SetSmoothingModeCanvasItem ssi:
                        canvas.SmoothingMode = ssi.Mode;
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds a recorded pen with the target canvas's factory and copies its style settings;
        /// null gives null.
        /// </summary>
        private static PenEx ConvertPen(IDrawingCanvas canvas, PenEx pen)
        {
            if (pen == null)
                return null;

            // A non-negative width uses the width overload; a negative width marks a pen recorded
            // without one.
            var newPen = pen.Width >= 0 ? canvas.CreatePen(pen.Color, pen.Width) : canvas.CreatePen(pen.Color);
            newPen.Alignment = pen.Alignment;
            newPen.DashCap = pen.DashCap;
            // A null or empty dash pattern is not copied, leaving the new pen's own pattern.
            if (pen.DashPattern != null && pen.DashPattern.Length > 0)
                newPen.DashPattern = pen.DashPattern;
            newPen.DashStyle = pen.DashStyle;
            newPen.EndCap = pen.EndCap;
            newPen.LineJoin = pen.LineJoin;
            newPen.StartCap = pen.StartCap;
            return newPen;
        }

        /// <summary>
        /// Rebuilds a recorded brush with the target canvas's factory; null gives null.
        /// </summary>
        public static BrushEx ConvertBrush(IDrawingCanvas canvas, BrushEx brush)
        {
            if (brush == null)
                return null;

            switch (brush)
            {
                case MetaSolidBrush sb:
                    return canvas.CreateSolidBrush(sb.Color);
                case MetaLinearGradientBrush lg:
                    return canvas.CreateLinearGradientBrush(lg.Point1, lg.Point2, lg.Color1, lg.Color2, lg.Blend);
                case MetaRadialGradientBrush rb:
                    return canvas.CreateRadialGradientBrush(rb.CenterPoint, rb.RadiusX, rb.RadiusY, rb.CenterColor, rb.SurroundingColor);
                case MetaHatchBrush hb:
                    return canvas.CreateHatchBrush(hb.HatchStyle, hb.ForeColor, hb.BackColor);
            }

            // Any brush type other than the four recorded ones throws, so replay accepts only
            // brushes created by this class.
            throw new InvalidOperationException();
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
        /// Stores image data by position; each Register appends and returns the new zero-based
        /// index, so registering the same ImageInfo twice gives two indexes.
        /// </summary>
        public class Images
        {
            readonly List<ImageInfo> _images = new List<ImageInfo>();

            public int Register(ImageInfo imageInfo)
            {
                _images.Add(imageInfo);
                return _images.Count - 1;
            }

            public ImageInfo Get(int imageId)
            {
                // An index that was never returned by Register throws from the list indexer.
                return _images[imageId];
            }
        }

        /// <summary>
        /// Recording-side image handle carrying the registration index and cache id; its size is
        /// read from the stream on first request.
        /// </summary>
        private class Image : ImageEx
        {
            public readonly int ImageInfoId;
            public readonly string CacheId;
            readonly Lazy<SizeF> _size;

            public Image(int id, string cacheId, Stream stream)
            {
                ImageInfoId = id;
                CacheId = cacheId;
                // Lazy keeps the stream from being read until Size is asked for, and then reads it
                // once.
                _size = new Lazy<SizeF>(() =>
                {
                    SizeF size;
                    try
                    {
                        size = ImageHelper.GetDimensions(stream);
                    }
                    catch (NotSupportedException)
                    {
                        stream.Position = 0;
                        using (var image = System.Drawing.Image.FromStream(stream))
                        {
                            // Converts pixels to twips at 1440 per inch: 300 pixels wide at 96 dpi
                            // gives 300 / 96 * 1440 = 4500.
                            size = new SizeF(image.Width / image.HorizontalResolution * 1440F,
                                image.Height / image.VerticalResolution * 1440F);
                        }
                    }
                    finally
                    {
                        // Rewinds the stream whether or not reading succeeded, so the image data
                        // can be read again.
                        stream.Position = 0;
                    }

                    return size;
                });
            }

            /// <summary>
            /// Cloning a recorded image handle is not supported and always throws.
            /// </summary>
            public override object Clone()
            {
                throw new NotSupportedException();
            }

            public override SizeF Size => _size.Value;
        }

        /// <summary>
        /// Immutable solid brush holding only a color; Clone returns the same instance.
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

            /// <summary>
            /// Equal brushes have the same color and therefore the same ARGB hash.
            /// </summary>
            public override int GetHashCode()
            {
                return Color.ToArgb();
            }

            public override bool Equals(object obj)
            {
                var lb = obj as MetaSolidBrush;
                if (lb == null) return false;
                return Color == lb.Color;
            }
        }

        /// <summary>
        /// Immutable recorded linear gradient; its values are passed to the target canvas's factory
        /// at replay.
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

        /// <summary>
        /// Immutable recorded radial gradient with separate horizontal and vertical radii.
        /// </summary>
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

        /// <summary>
        /// Immutable recorded hatch brush with style and both colors.
        /// </summary>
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
        /// Mutable pen holding every setting ConvertPen copies onto a target canvas's pen.
        /// </summary>
        public class MetaPen : PenEx
        {
            public MetaPen(Color color, float width)
            {
                Color = color;
                Width = width;
            }

            /// <summary>
            /// The dash pattern array is copied so the clone and the original never share it.
            /// </summary>
            public override object Clone()
            {
                return new MetaPen(this.Color, this.Width)
                {
                    DashStyle = this.DashStyle,
                    DashPattern = DashPattern?.ToArray(),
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

            /// <summary>
            /// Combines color, truncated width and dash style; all three are compared in Equals, so
            /// equal pens always hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                return Color.ToArgb() ^ (int)Width ^ (int)DashStyle;
            }

            public override bool Equals(object obj)
            {
                var other = obj as MetaPen;
                if (other == null) return false;

                // Dash patterns match when both are the same reference, including both null, or
                // when both are non-null with equal elements.
                return Color == other.Color && Width == other.Width &&
                       DashCap == other.DashCap && DashStyle == other.DashStyle
                       && StartCap == other.StartCap && EndCap == other.EndCap
                       && LineJoin == other.LineJoin && Alignment == other.Alignment
                       && (DashPattern == other.DashPattern || DashPattern != null && other.DashPattern != null && DashPattern.SequenceEqual(other.DashPattern));
            }
        }

        /// <summary>
        /// Stores text boxes whose text is resolved at replay; Register appends and returns the
        /// zero-based index that the recorded item keeps.
        /// </summary>
        internal class DelayedContent
        {
            readonly IList<ITextItem> _delayedTexts = new List<ITextItem>();

            public int Register(ITextItem textBox)
            {
                _delayedTexts.Add(textBox);
                return _delayedTexts.Count - 1;
            }

            public ITextItem Get(int id)
            {
                return _delayedTexts[id];
            }
        }
    }
}
