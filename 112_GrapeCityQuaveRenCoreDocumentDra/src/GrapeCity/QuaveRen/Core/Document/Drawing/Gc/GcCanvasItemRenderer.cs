/*
 * Draws page canvas items onto a GcGraphics surface, converting each item's inch-based bounds to
 * device units and choosing the drawing code from the item's runtime type in Render. Render passes
 * every item through the optional BeforeItemStart hook, then the base renderer, then a type
 * switch, then the OnItemEnd hook. Table items re-enter Render once for each cell page. The base
 * State (colors, pen, font, alignment) is shared across calls, along with two stacks that pair
 * clip markers with pushed clip regions and image and SVG caches keyed by InnerKey that last as
 * long as the renderer. Text items are laid out through GcTextLayoutService and drawn through
 * DrawTextLayoutWithClip, which handles clipping, horizontal scaling and rotation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Adapters;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Svg;
using GrapeCity.Documents.Text;
using Page = GrapeCity.QuaveRen.Document.Section.Page;
using Pen = GrapeCity.Documents.Drawing.Pen;
using TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment;
using VerticalTextAlignment = GrapeCity.QuaveRen.Drawing.VerticalTextAlignment;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Core.Document.Utility;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc
{
    /// <summary>
    /// A <see cref="CanvasItemRenderer">CanvasItemRenderer</see> implementation that renders Canvas Items to GrapeCity Documents.
    /// </summary> 
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GcCanvasItemRenderer 
        : CanvasItemRenderer
    {
        /// <summary>
        /// Holds word and line breaking settings for a GcDocument
        /// </summary>
        public struct RendererSettings
        {
            /// <summary>
            /// A dictionary of <see cref="T:GrapeCity.Documents.Drawing.IImage"/> objects. Defines a set of images used in rendering.
            /// <para>See the <see cref="CanvasItemRenderer.DefineImages"/> method for setting up.</para>
            /// </summary>
            [Obsolete("Use Resources instead.")]
            public IDictionary<int, IImage> Images;

            /// <summary>
            /// A dictionary of resource objects. This can be an <see cref="T:GrapeCity.Documents.Drawing.IImage"/>, <see cref="T:GrapeCity.Documents.Svg.GcSvgDocument"/> or other disposable object. Defines a set of resources used in rendering.
            /// <para>See the <see cref="CanvasItemRenderer.DefineImages"/> method for setting up.</para>
            /// </summary>
            public IDictionary<int, IDisposable> Resources;
            /// <summary>
            /// Rendering of the HTML link.
            /// </summary>
            public Action<string, RectangleF> OnLink;
            /// <summary>
            /// Settings regarding word and line breaks in a rendered document.
            /// </summary>
            public LineBreakingAlgorithm LineBreaking;
        }
        /// <summary>
        /// Image cache keyed by a resourced item's InnerKey. It starts as the caller's Images
        /// dictionary, or an empty one, and Render adds every image it decodes, so one key is
        /// decoded at most once per renderer.
        /// </summary>
        private readonly IDictionary<int, IImage> _images;
        /// <summary>
        /// Cache of images and SVG documents keyed by InnerKey. Render and RenderSvg write entries
        /// into it, so a caller-supplied dictionary is filled in place as items are drawn.
        /// </summary>
        private readonly IDictionary<int, IDisposable> _resources;
        /// <summary>
        /// Wraps the caller's font factory so that a null factory still gives a usable object. The
        /// wrapper also carries the WithEudc flag exposed by this renderer.
        /// </summary>
        private readonly FontsFactoryWrapper _fontCache;
        private readonly LineBreakingAlgorithm _lineBreaking;
        /// <summary>
        /// Created on first read of TextLayoutService and then reused.
        /// </summary>
        private ITextLayoutService _textLayoutService;

        /// <summary>
        /// Gets GcGraphics object with specific font cache containing fonts file and rendering settings.
        /// Implements interface <see cref="P:GrapeCity.QuaveRen.Document.Section.CanvasItemRenderer.Graphics"/>
        /// </summary>
        protected GcGraphics Graphics { get; }

        /// <summary>
        /// Callback that receives a link's target and its device-space rectangle. Render calls it
        /// for image links and text links; when it is null, links are drawn without any
        /// notification.
        /// </summary>
        private Action<string, RectangleF> OnLink { get; }
        private IDocumentFontsFactory FontCache { get { return _fontCache; } }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool UseHyperLinkSettings { get; set; } = true;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool FontStyleEmulation { get; set; } = true;

        /// <summary>
        /// Enable/disable preserving EUDC(End User Defined Character) Font Fallback on rendering.     
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool WithEudc
        {
            // The EUDC flag lives on the font wrapper, so GcTextLayoutService.CreateTextFormat
            // reads the same value through both WithEudc and FontCache.
            get => _fontCache.WithEudc;
            set => _fontCache.WithEudc = value;
        }


        /// <summary>
        /// Control IVS character rendering.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool AllowIvs { get; set; } = true;

        /// <summary>
        /// Gets TextLayoutService object which creates TextLayout to set up GcDocument specific settings on report development step.
        /// Implements interface <see cref="ITextLayoutService"/> and CanvasItemRenderer.TextLayoutService
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ITextLayoutService TextLayoutService
        {
            // The service is built once, using the values of FontStyleEmulation and WithEudc at
            // the moment of the first read. Changing those properties afterwards does not affect
            // the cached instance.
            get
            {
                if (_textLayoutService == null)
                {
                    _textLayoutService = new GcTextLayoutService(DeviceInfo, FontCache, _lineBreaking, FontStyleEmulation, WithEudc, true);
                }
                return _textLayoutService;
            }
        }

        /// <summary>
        /// Place for temporary changing properties to simulate overlapping
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Do not use this property, use BeforeItemStart instead")]
        public Action<CanvasItem> OnItemStart
        {
            // Adapts the newer hook to the old signature. State is read each time the returned
            // delegate runs, not when the getter is called.
            get
            {
                if (BeforeItemStart != null)
                    return item => BeforeItemStart(item, State);
                return null;
            }
            set
            {
                // The wrapped action always returns false, so a handler set through this property
                // can never make Render skip an item.
                BeforeItemStart = (item, state) => { value(item); return false; };
            }
        }

        /// <summary>
        /// Place for temporary changing properties to simulate overlapping
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Func<CanvasItem, RenderState, bool> BeforeItemStart { get; set; }

        /// <summary>
        /// Used for workaround to call post event when current item it is over.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Action<CanvasItem> OnItemEnd { get; set; }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ConvertToOpaque { get; set; }
        /// <summary>
        /// Integer division by 10, so 900 gives 90 and 905 also gives 90. DrawTextLayoutWithClip
        /// then reduces the result to the range 0 to 359.
        /// </summary>
        private int TextAngle => State.TextAngle / 10;
        /// <summary>
        /// Clamps the pen thickness to at least 1, so a thickness of 0 or less still draws a
        /// visible 1-unit stroke before device conversion.
        /// </summary>
        private short PenThickness => Math.Max((short)1, State.PenThickness);
        /// <summary>
        /// Initializes a new instance of the <see cref="GcCanvasItemRenderer"/> class.
        /// </summary>
        /// <param name="graphics">Object of <see cref="GcGraphics"/> type.</param>
        /// <param name="images">Dictionary with canvas items and their images as <see cref="IImage"/> type.</param>
        /// <param name="onLink">Rendering of the HTML link.</param>
        /// <param name="fontCache">Provides font file paths.</param>
        /// <exception cref="ArgumentNullException">Thrown if graphics is null.</exception>
        [Obsolete("Please don't forget to specify word breaking")]
        public GcCanvasItemRenderer(GcGraphics graphics, IDictionary<int, IImage> images, Action<string, RectangleF> onLink, IDocumentFontsFactory fontCache)
            : this(graphics, fontCache, new RendererSettings{Images = images, OnLink = onLink})
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="GcCanvasItemRenderer"/> class.
        /// </summary>
        /// <param name="graphics">Object of <see cref="GcGraphics"/> type.</param>
        /// <param name="fontCache">Provides font file paths.</param>
        /// <param name="settings">Rendering settings.</param>
        /// <exception cref="ArgumentNullException">Thrown if graphics is null.</exception>
        public GcCanvasItemRenderer(GcGraphics graphics, IDocumentFontsFactory fontCache, RendererSettings settings)
        {
            // The obsolete constructor leaves LineBreaking at its default value, because its
            // settings object only fills Images and OnLink.
            _lineBreaking = settings.LineBreaking;
            _fontCache = new FontsFactoryWrapper(fontCache);
            // Missing dictionaries are replaced with empty ones, so the lookups in Render and
            // RenderSvg never have to test for null.
            _images = settings.Images ?? new Dictionary<int, IImage>();
            _resources = settings.Resources ?? new Dictionary<int, IDisposable>();
            // Graphics is the only argument that is checked for null. Its resolution then sets
            // both DPI values used by every device conversion below.
            Graphics = graphics ?? throw new ArgumentNullException(nameof(graphics));
            DeviceInfo = new DeviceInfo(graphics.Resolution, graphics.Resolution, 1f);
            OnLink = settings.OnLink;
        }

        /// <summary>
        /// Every clip region pushed by an IntersectClip item, kept in push order so that they can
        /// be popped and disposed in reverse.
        /// </summary>
        private readonly Stack<IClipRegion> _clipRegions = new Stack<IClipRegion>();
        /// <summary>
        /// Each PushClipRect item records here how many regions were on _clipRegions at that
        /// moment. The matching pop uses that count to unwind only the regions pushed since.
        /// </summary>
        private readonly Stack<int> _clipStates = new Stack<int>();

        /// <summary>
        /// Formats passed to ConvertImageData; image data in any other format is converted to one
        /// of these before it is decoded.
        /// </summary>
        private static readonly ImageFormat[] _allowedFormats = {
            ImageFormat.Png,
            ImageFormat.Jpeg,
            ImageFormat.Bmp,
            ImageFormat.Gif,
            ImageFormat.Tiff,
            ImageFormat.Svg,
        };

        /// <summary>
        /// Derived classes can override this to supply image bytes differently. Render disposes the
        /// returned stream as soon as ToGcImage returns.
        /// </summary>
        protected virtual MemoryStream GetImageStream(ResourcedCanvasItem rci)
        {
            return rci.ConvertImageData(_allowedFormats, false).MemoryStream;
        }

        /// <summary>
        ///  This will convert a <see cref="MemoryStream" /> to a <see cref="GcBitmap" /> and if it is a black and white image convert
        ///  it to a <see cref="BilevelBitmap" /></summary>
        /// <param name="ms">The memory stream containing the Image</param>
        protected virtual IImage ToGcImage(MemoryStream ms)
        {
            //Have to set stream back to 0
            ms.Position = 0;

            //Load into GrapeCity object so that we can convert to if need be.
            var tempImage = BitmapLoader.ToGcBitmap(BitmapLoader.Load(ms));
            // Flattens transparency onto white before the black-and-white test, so transparent
            // pixels count as white.
            if(ConvertToOpaque)
                tempImage.ConvertToOpaque(Color.White);

            //Check for B&W and convert to a bi-level if is a B&W image.
            if (tempImage.IsBlackAndWhite())
            {
                // The bilevel copy replaces the temporary bitmap, which is disposed at once. The
                // caller owns whichever image is returned.
                var returnImage = tempImage.ToBilevelBitmap(ColorChannel.Blue, false, false);
                tempImage.Dispose();                                    
                return returnImage;
            }

            return tempImage;
        }
        
        /// <summary>
        /// Converts the given thickness to the device-interpreted thickness.  
        /// </summary>
        /// <param name="thickness">The thickness to convert.</param>
        private float ToDeviceThickness(float thickness)
        {
            // Scales a thickness by DpiY / 144, so a thickness of 2 at 72 DPI becomes 1 device
            // unit and at 144 DPI stays 2.
            return thickness * DeviceInfo.DpiY / 144f;
        }
        private const int PointsPerInch = 72;

        /// <summary>
        /// Draws the horizontal borders (top and bottom) of a border canvas item.
        /// </summary>
        private void RenderHorizontalBorder(QuaveRen.Border border, float penWidth, PointF X1, PointF X2, BorderEdges borderEdge)
        {
            // Edges whose style is None draw nothing. The edge enum value doubles as the index
            // into the border's per-edge arrays.
            if ((QuaveRen.BorderLineStyle)border.LineStyleOfEdges[(int)borderEdge] == QuaveRen.BorderLineStyle.None)
                return;

            var pageScale = DeviceInfo.PageScale;
            Pen pen;
            // A solid edge with no color set is drawn in black; every other edge uses its own
            // color and dash style.
            if (border.ColorOfEdges((int)borderEdge) == Color.Empty && border.LineStyleOfEdges[(int)borderEdge] == QuaveRen.BorderLineStyle.Solid)
            {
                pen = new Pen(Color.Black);
            }
            else
            {
                pen = new Pen(border.ColorOfEdges((int)borderEdge))
                    {DashStyle = border.PenStyle((int)borderEdge).ToDashStyleFromGdi()};
            }
            // A width of zero or less falls back to the default width for the edge's line style; a
            // positive width is divided by the page scale before the device conversion.
            penWidth = penWidth <= 0f ? QuaveRen.Border.GetBorderLineWidth(border.LineStyleOfEdges[(int)borderEdge], pageScale) : penWidth / pageScale;
            pen.Width = ToDeviceThickness(penWidth);

            // Round caps make adjoining edges meet without gaps at the corners.
            pen.LineCap = PenLineCap.Round;
            var endPointSpecifierX2 = 0f;
            // When a visible right edge exists and this pen is wider than that edge's style width,
            // the line end moves 1 device unit to the left, pulling it back from the corner it
            // shares with the right edge.
            if ((QuaveRen.BorderLineStyle)border.LineStyleOfEdges[(int)BorderEdges.Right] != QuaveRen.BorderLineStyle.None
                && pen.Width != QuaveRen.Border.GetBorderLineWidth(
                    border.LineStyleOfEdges[(int)BorderEdges.Right],
                    pageScale)
                && pen.Width > QuaveRen.Border.GetBorderLineWidth(border.LineStyleOfEdges[(int)BorderEdges.Right], pageScale))
                endPointSpecifierX2 = -1f;
            var endPointSpecifierX1 = 0f;
            // Likewise, the start moves 1 device unit to the right when a visible left edge is
            // thinner than this pen.
            if ((QuaveRen.BorderLineStyle)border.LineStyleOfEdges[(int)BorderEdges.Left] != QuaveRen.BorderLineStyle.None && pen.Width > QuaveRen.Border.GetBorderLineWidth(border.LineStyleOfEdges[(int)BorderEdges.Left], pageScale))
                endPointSpecifierX1 = 1f;
            Graphics.DrawLine(X1.X + endPointSpecifierX1, X1.Y, X2.X + endPointSpecifierX2, X1.Y, pen);

            var borderStyle = border.LineStyleOfEdges[(int)borderEdge];
            // Double styles draw a second line outside the first. With a pen width of 1, a top
            // edge at y 100 from x 10 to 50 gets a second line at y 98 from x 8 to 52, before the
            // end adjustments.
            if (borderStyle == QuaveRen.BorderLineStyle.Double ||
                borderStyle == QuaveRen.BorderLineStyle.ThickDouble)
            {
                // Top edges step the second line upward and bottom edges step it downward, so it
                // always lies outside the box.
                if ((int)borderEdge == (int)BorderEdges.Top)
                    X1.Y = X1.Y - 2 * pen.Width;
                else
                    X1.Y = X1.Y + 2 * pen.Width;
                X1.X = X1.X - 2 * pen.Width;
                X2.X = X2.X + 2 * pen.Width;
                Graphics.DrawLine(X1.X + endPointSpecifierX1, X1.Y, X2.X + endPointSpecifierX2, X1.Y, pen);
            }
        }

        /// <summary>
        /// Draws the vertical borders (left and right) of a border canvas item.
        /// </summary>
        private void RenderVerticalBorder(QuaveRen.Border border, float penWidth, PointF Y1, PointF Y2, BorderEdges borderEdge)
        {
            // Vertical counterpart of RenderHorizontalBorder: the same pen choice, width fallback
            // and corner adjustments, but the lines run along Y.
            if ((QuaveRen.BorderLineStyle)border.LineStyleOfEdges[(int)borderEdge] == QuaveRen.BorderLineStyle.None)
                return;

            var pageScale = DeviceInfo.PageScale;
            Pen pen;
            if (border.ColorOfEdges((int)borderEdge) == Color.Empty && border.LineStyleOfEdges[(int)borderEdge] == QuaveRen.BorderLineStyle.Solid)
            {
                pen = new Pen(Color.Black);
            }
            else
            {
                pen = new Pen(border.ColorOfEdges((int)borderEdge));
                pen.DashStyle = border.PenStyle((int)borderEdge).ToDashStyleFromGdi();
            }
            penWidth = penWidth <= 0f ? QuaveRen.Border.GetBorderLineWidth(border.LineStyleOfEdges[(int)borderEdge], pageScale) : penWidth / pageScale;
            pen.Width = ToDeviceThickness(penWidth);

            pen.LineCap = PenLineCap.Round;
            var endPointSpecifierY2 = 0f;
            // A visible bottom edge thinner than this pen pulls the line end up by 1 device unit;
            // a visible top edge thinner than this pen moves the start down by 1 device unit.
            if ((QuaveRen.BorderLineStyle)border.LineStyleOfEdges[(int)BorderEdges.Bottom] != QuaveRen.BorderLineStyle.None
                && pen.Width != QuaveRen.Border.GetBorderLineWidth(
                    border.LineStyleOfEdges[(int)BorderEdges.Bottom],
                    pageScale)
                && pen.Width > QuaveRen.Border.GetBorderLineWidth(border.LineStyleOfEdges[(int)BorderEdges.Bottom], pageScale))
                endPointSpecifierY2 = -1f;
            var endPointSpecifierY1 = 0f;
            if ((QuaveRen.BorderLineStyle)border.LineStyleOfEdges[(int)BorderEdges.Top] != QuaveRen.BorderLineStyle.None && pen.Width > QuaveRen.Border.GetBorderLineWidth(border.LineStyleOfEdges[(int)BorderEdges.Top], pageScale))
                endPointSpecifierY1 = 1f;
            Graphics.DrawLine(Y1.X, Y1.Y + endPointSpecifierY1, Y1.X, Y2.Y + endPointSpecifierY2, pen);

            var borderStyle = border.LineStyleOfEdges[(int)borderEdge];
            if (borderStyle == QuaveRen.BorderLineStyle.Double ||
                borderStyle == QuaveRen.BorderLineStyle.ThickDouble)
            {
                // The second line of a double style steps left for the left edge and right for the
                // right edge, and is lengthened by two pen widths at each end.
                if (borderEdge == BorderEdges.Left)
                    Y1.X = Y1.X - 2 * pen.Width;
                else
                    Y1.X = Y1.X + 2 * pen.Width;
                Y1.Y = Y1.Y - 2 * pen.Width;
                Y2.Y = Y2.Y + 2 * pen.Width;
                Graphics.DrawLine(Y1.X, Y1.Y + endPointSpecifierY1, Y1.X, Y2.Y + endPointSpecifierY2, pen);
            }
        }

        /// <summary>
        /// Draws the four edges of a border item in the order top, bottom, left, right. Each edge
        /// is styled on its own, so the corners where edges meet are painted twice.
        /// </summary>
        private void DrawBorder(BorderItem borderItem)
        {
            var rectBounds = InchesToDevice(borderItem.Bounds);
            if (!IsVisible(rectBounds))
                return;

            PointF startPoint;
            PointF endPoint;

            // top border
            startPoint = new PointF(rectBounds.X, rectBounds.Y);
            endPoint = new PointF(rectBounds.Right, rectBounds.Y);
            RenderHorizontalBorder(borderItem.InternalBorder, borderItem.TopBorderWidth, startPoint, endPoint, BorderEdges.Top);

            //bottom border
            var rightItemMargin = 0f;
            startPoint = new PointF(rectBounds.X, rectBounds.Bottom - rightItemMargin);
            endPoint = new PointF(rectBounds.Right, rectBounds.Bottom - rightItemMargin);
            RenderHorizontalBorder(borderItem.InternalBorder, borderItem.BottomBorderWidth, startPoint, endPoint, BorderEdges.Bottom);

            //left border
            startPoint = new PointF(rectBounds.X, rectBounds.Y);
            endPoint = new PointF(rectBounds.X, rectBounds.Bottom - rightItemMargin);
            RenderVerticalBorder(borderItem.InternalBorder, borderItem.LeftBorderWidth, startPoint, endPoint, BorderEdges.Left);

            //right border
            startPoint = new PointF(rectBounds.Right, rectBounds.Y);
            endPoint = new PointF(rectBounds.Right, rectBounds.Bottom - rightItemMargin);
            RenderVerticalBorder(borderItem.InternalBorder, borderItem.RightBorderWidth, startPoint, endPoint, BorderEdges.Right);
        }

        /// <summary>
        /// This method resets the renderer.
        /// </summary>
        /// <remarks>
        /// This method is usually called *after* end of rendering when <see cref="Render"/> methods might be called.
        /// </remarks>
        public override void EndPage()
        {
            // Clears the clip stacks before the base renderer ends the page. The table case in
            // Render depends on this when it switches to and from cell pages.
            Reset();
            base.EndPage();
        }

        /// <summary>
        /// Resets the base state, then disposes every recorded clip region and empties both stacks,
        /// so that later clip markers do not refer to regions from earlier content.
        /// </summary>
        public void Reset()
        {
            base.Reset();
            foreach (var cr in _clipRegions)
                cr.Dispose();
            _clipRegions.Clear();
            _clipStates.Clear();
        }

        /// <summary>
        /// Renders Canvas Item.
        /// </summary>
        /// <param name="item">A Canvas item.</param>
        /// <seealso cref="M:GrapeCity.QuaveRen.Document.Section.CanvasItemRenderer.Render(GrapeCity.QuaveRen.Document.Section.CanvasItem)"/>
        public override void Render(CanvasItem item)
        {
            // A hook that returns true skips the item entirely: the base handling, the drawing and
            // OnItemEnd all do not run.
            if (BeforeItemStart != null)
            {
                if (BeforeItemStart(item, State))
                    return;
            }
            // The base renderer sees the item before the switch below draws it.
            base.Render(item);
            // Cases are tested in order, so an item that matches several patterns is handled by
            // the first one that matches.
            switch (item)
            {
                case ResetContext _:
                    Reset();
                    break;
                case ClipRect cr:
                    switch (cr.Type)
                    {
                        // A push marker only records the current region count; the IntersectClip
                        // items that follow it do the actual clipping.
                        case CanvasType.PushClipRect:
                        {
                            _clipStates.Push(_clipRegions.Count);
                        }
                            break;
                        default:
                            // Any other clip marker unwinds to the last recorded count. For
                            // example, a push at count 2 followed by two intersects reaches 4, and
                            // this pops, removes from Graphics and disposes two regions, back to
                            // 2. With no recorded push, nothing happens.
                            if (_clipStates.Count > 0)
                            {
                                var state = _clipStates.Pop();
                                while (_clipRegions.Count > state)
                                {
                                    var clipRegion = _clipRegions.Pop();
                                    Graphics.PopClip(clipRegion);
                                    clipRegion.Dispose();
                                }
                            }
                            break;
                    }
                    break;
                case IntersectClip intersectClip:
                {
                    // The region is kept on _clipRegions until a later clip marker, EndPage or
                    // Reset removes it.
                    var bounds = InchesToDevice(intersectClip.Bounds);
                    var clipRegion = Graphics.CreateClipRegion(bounds);
                    _clipRegions.Push(clipRegion);
                    Graphics.PushClip(clipRegion);
                }
                    break;
                case Ellipse ellipse:
                {
                    var bounds = InchesToDevice(ellipse.Bounds);
                    if (!IsVisible(bounds))
                        break;
                    if (!State.BackStyleTransparent)
                        Graphics.FillEllipse(bounds, State.BackColor);
                    if (!State.PenStyleTransparent)
                    {
                        // The ellipse is shrunk by half the stroke so the outline stays inside the
                        // bounds. For example, a thickness of 4 moves each side in by 2.
                        var thickness = ToDeviceThickness(PenThickness);
                        bounds.Inflate(-thickness / 2, -thickness / 2);
                        Graphics.DrawEllipse(bounds, State.ForeColor, thickness, State.PenStyle.ToDashStyle());
                    }
                }
                    break;
                case RoundRect roundRect:
                {
                    var bounds = InchesToDevice(roundRect.Bounds);
                    if (!IsVisible(bounds))
                        break;
                    // Corner radii are half of R1 and R2 in device units, capped at the
                    // rectangle's size.
                    var radius = InchesToDevice(new SizeF(roundRect.R1 / 2, roundRect.R2 / 2));
                    radius.Width = Math.Min(radius.Width, bounds.Width);
                    radius.Height = Math.Min(radius.Height, bounds.Height);
                    // SizeF.IsEmpty is true only when both radii are zero, and then a plain
                    // rectangle is drawn with its outline inset by half the stroke.
                    if (radius.IsEmpty)
                    {
                        if (!State.BackStyleTransparent)
                            Graphics.FillRectangle(bounds, State.BackColor);
                        if (!State.PenStyleTransparent)
                        {
                            var thickness = ToDeviceThickness(PenThickness);
                            bounds.Inflate(-thickness / 2, -thickness / 2);
                            Graphics.DrawRectangle(bounds, State.ForeColor, thickness, State.PenStyle.ToDashStyle());
                        }
                    }
                    else if (!State.BackStyleTransparent || !State.PenStyleTransparent)
                        DrawAndFillRoundRect(bounds, radius, radius, radius, radius);
                }
                    break;
                case RoundRectEx roundRectEx:
                {
                    var bounds = InchesToDevice(roundRectEx.Bounds);
                    if (!IsVisible(bounds))
                        break;
                    // Each corner has its own radius pair, again half of the given corner size and
                    // capped at the bounds.
                    var topLeft = InchesToDevice(new SizeF(roundRectEx.TopLeftCornerWidth / 2,
                        roundRectEx.TopLeftCornerHeight / 2));
                    var bottomLeft = InchesToDevice(new SizeF(roundRectEx.BottomLeftCornerWidth / 2,
                        roundRectEx.BottomLeftCornerHeight / 2));
                    var topRight = InchesToDevice(new SizeF(roundRectEx.TopRightCornerWidth / 2,
                        roundRectEx.TopRigthCornerHeight / 2));
                    var bottomRight = InchesToDevice(new SizeF(roundRectEx.BottomRightCornerWidth / 2,
                        roundRectEx.BottomRightCornerHeight / 2));
                    topLeft.Width = Math.Min(topLeft.Width, bounds.Width);
                    topLeft.Height = Math.Min(topLeft.Height, bounds.Height);
                    bottomLeft.Width = Math.Min(bottomLeft.Width, bounds.Width);
                    bottomLeft.Height = Math.Min(bottomLeft.Height, bounds.Height);
                    topRight.Width = Math.Min(topRight.Width, bounds.Width);
                    topRight.Height = Math.Min(topRight.Height, bounds.Height);
                    bottomRight.Width = Math.Min(bottomRight.Width, bounds.Width);
                    bottomRight.Height = Math.Min(bottomRight.Height, bounds.Height);
                    // Only when all four corners have zero radii does this fall back to a plain
                    // rectangle.
                    if (topLeft.IsEmpty && bottomLeft.IsEmpty && topRight.IsEmpty && bottomRight.IsEmpty)
                    {
                        if (!State.BackStyleTransparent)
                            Graphics.FillRectangle(bounds, State.BackColor);
                        if (!State.PenStyleTransparent)
                        {
                            var thickness = ToDeviceThickness(PenThickness);
                            bounds.Inflate(-thickness / 2, -thickness / 2);
                            Graphics.DrawRectangle(bounds, State.ForeColor, thickness, State.PenStyle.ToDashStyle());
                        }
                    }
                    else if (!State.BackStyleTransparent || !State.PenStyleTransparent)
                        DrawAndFillRoundRect(bounds, topLeft, topRight, bottomRight, bottomLeft);
                }
                    break;
                case Rect rect:
                {
                    var bounds = InchesToDevice(rect.Bounds);
                    if (!IsVisible(bounds))
                        break;
                    // Unlike the ellipse and rounded cases, the plain rectangle outline is not
                    // inset, so the stroke is centered on the bounds.
                    if (!State.BackStyleTransparent)
                        Graphics.FillRectangle(bounds, State.BackColor);
                    if (!State.PenStyleTransparent)
                        Graphics.DrawRectangle(bounds, State.ForeColor, ToDeviceThickness(PenThickness), State.PenStyle.ToDashStyle());
                }
                    break;
                case ResourcedCanvasItem rci:
                {
                    var bounds = InchesToDevice(rci.Bounds);
                    if (!IsVisible(bounds))
                        break;
                    // get GcImage
                    IImage image;
                    // Image lookup order: the image cache first, then an IImage stored in the
                    // resource cache, and only then decoding the item's own data.
                    if (!_images.TryGetValue(rci.InnerKey, out image))
                    {
                        if(_resources.TryGetValue(rci.InnerKey, out var disposable) && disposable is IImage resImage)
                        {
                            image = resImage;
                        }
                        else
                        {
                            using (var ms = GetImageStream(rci))
                            {
                                image = ToGcImage(ms);
                            }
                        }
                        // The result is stored under InnerKey in both caches, so later items with
                        // the same key reuse it without decoding again.
                        _resources[rci.InnerKey] = _images[rci.InnerKey] = image;
                    }

                    // draw the image
                    if (item.Type == CanvasType.JPEGLink || item.Type == CanvasType.PINGLink || item.Type == CanvasType.EnhMetaLink)
                    {
                        var linkItem = (LinkItem)rci;
                        OnLink?.Invoke(linkItem.Link, bounds);
                    }
                    // The image is stretched to fill the bounds.
                    Graphics.DrawImage(image, bounds, null, ImageAlign.StretchImage, 1);
                }
                    break;
                case LineItem line:
                {
                    // Lines have no fill, so a transparent pen means nothing is drawn.
                    if (State.PenStyleTransparent)
                        break;
                    var start = InchesToDevice(new PointF(line.X1, line.Y1));
                    var end = InchesToDevice(new PointF(line.X2, line.Y2));
                    Graphics.DrawLine(start, end, new Pen(State.ForeColor)
                    {
                        Width = ToDeviceThickness(PenThickness),
                        DashStyle = State.PenStyle.ToDashStyle(),
                        LineCap = PenLineCap.Round
                    });
                }
                    break;
                case BorderItem borderItem:
                    DrawBorder(borderItem);
                    break;
                // A fill rectangle uses BackColor even when the back style is transparent.
                case FillRect fillRect:
                    var fillBounds = InchesToDevice(fillRect.Bounds);
                    if (!IsVisible(fillBounds))
                        break;
                    Graphics.FillRectangle(fillBounds, State.BackColor);
                    break;
                case SVG svg:
                    RenderSvg(svg);
                    break;
                case Table table:
                    var tableBounds = InchesToDevice(table.Bounds);
                    if (!IsVisible(tableBounds))
                        break;
                    // The transform in place before the table is drawn. The finally block restores
                    // it even if a cell throws.
                    var matrix = Graphics.Transform;
                    try
                    {
                        // Shifts drawing to the table's device origin, so cell pages and border
                        // lines are drawn relative to the table's top-left corner.
                        Graphics.Transform = matrix * System.Numerics.Matrix3x2.CreateTranslation(tableBounds.X, tableBounds.Y);
                        foreach (Row row in table.Rows)
                        {
                            foreach (PageCell pageCell in row.Cells)
                            {
                                // Cells take the outer page's user preferences; this is set even
                                // for hidden cells.
                                pageCell.Page.UserPreferences = Page.UserPreferences;
                                if (!((ITableCell)pageCell).Visible)
                                    continue;
                                // Saves the current page and a copy of the state, so that the
                                // finally block can return to them after the cell has been drawn.
                                var page = Page;
                                var st = State.Clone();
                                try
                                {
                                    // Ending the outer page first clears its clip stacks, then the
                                    // cell page is rendered as a page of its own by calling Render
                                    // again on each of its items.
                                    EndPage();

                                    BeginPage(pageCell.Page);

                                    foreach (CanvasItem canvasItem in pageCell.Page.CanvasItems)
                                        Render(canvasItem);
                                    EndPage();
                                }
                                finally
                                {
                                    BeginPage(page);
                                    State = st;
                                }
                            }
                        }

                        // Border lines are drawn after all cells so they appear on top. Their
                        // coordinates and thickness are multiplied by the graphics resolution
                        // directly rather than passed through InchesToDevice.
                        float xres = Graphics.Resolution;
                        var pen = new Pen(Color.Black) {LineCap = PenLineCap.Round};
                        foreach (BorderLine borderLine in table.BorderLines)
                        {
                            var ptStart = new PointF(borderLine.StartPoint.X * xres, borderLine.StartPoint.Y * xres);
                            var ptEnd = new PointF(borderLine.EndPoint.X * xres, borderLine.EndPoint.Y * xres);

                            pen.Color = borderLine.Color;
                            pen.Width = borderLine.Thickness * xres;
                            pen.DashStyle = borderLine.Style.ToDashStyleFromGdi();
                            Graphics.DrawLine(ptStart, ptEnd, pen);
                        }
                    }
                    finally
                    {
                        Graphics.Transform = matrix;
                    }

                    break;
                case DrawText2 dt:
                    // Empty text draws nothing, not even a background.
                    if (string.IsNullOrEmpty(dt.Text))
                        break;
                    var boundsDT = InchesToDevice(dt.Bounds);
                    if (!IsVisible(boundsDT))
                        break;
                    var origTransform = Graphics.Transform;
                    // A horizontal scale at or below float.Epsilon is treated as 1.
                    var scaleX = State.ScaleX <= float.Epsilon ? 1f : State.ScaleX;
                    var boundsDtWidth = boundsDT.Width;
                    // Squeezes the bounds by 1/scaleX and adds a scale of scaleX to the transform,
                    // so the drawn text stretches back to the original width. With scaleX 2,
                    // bounds at x 100 and width 200 become x 50 and width 100, and the transform
                    // maps that back to 100 through 300.
                    if (scaleX != 1f)
                    {
                        boundsDT = Transform(System.Numerics.Matrix3x2.CreateScale(1 / scaleX, 1), boundsDT);
                        Graphics.Transform = System.Numerics.Matrix3x2.CreateScale(scaleX, 1) * Graphics.Transform;
                    }

                    var format = GcTextLayoutService.CreateTextFormat(
                        State.Font,
                        State.ForeColor,
                        DeviceInfo.DpiX,
                        FontCache,
                        _lineBreaking,
                        Params,
                        FontStyleEmulation,
                        WithEudc
                    );
                    // The wrap width is the unscaled width divided by scaleX, which matches the
                    // squeezed bounds.
                    var textLayout = GcTextLayoutService.BuildTextLayout(
                        AllowIvs ? dt.Text : RemoveIvsCharacters(dt.Text),
                        State.Font,
                        format,
                        boundsDtWidth / scaleX,
                        DeviceInfo.DpiX,
                        FontCache,
                        _lineBreaking,
                        Params,
                        true);
                    // A one-time request: the flag is cleared, the text is laid out, and dt.Height
                    // grows to the content height. The height is never reduced.
                    if (dt.MeasureTextHeight)
                    {
                        dt.MeasureTextHeight = false;
                        GcTextLayoutService.PerformLayout(textLayout, false);
                        dt.Height = Math.Max(DeviceXToInches(textLayout.ContentHeight), dt.Height);
                    }
                    // The layout height limit comes from the item's height, which may just have
                    // grown, not from the bounds computed before the growth.
                    textLayout.MaxHeight = InchesToDeviceY(dt.Height);
                    GcTextLayoutService.PerformLayout(textLayout, false);
                    var textLayoutApplied = DrawTextLayoutWithClip(textLayout, boundsDT, scaleX != 1f);
                    // The transform is restored if it was changed here for scaling or by
                    // DrawTextLayoutWithClip for rotation.
                    if (scaleX != 1f || textLayoutApplied)
                        Graphics.Transform = origTransform;
                    break;

                case InputFieldItem inputFieldItem:
                    RenderInputField(inputFieldItem);
                    break;
                case DrawTextLink link:
                    //A type LinkItem is a Link 
                    var boundsLink = InchesToDevice(link.Bounds);
                    if(!IsVisible(boundsLink))
                        break;
                    var linkForeColor = State.ForeColor;
                    var linkBackColor = State.BackColor;
                    var linkFont = State.Font;
                    var linkPreferences = link.Page.UserPreferences;
                    // Page hyperlink colors and underline are used only when the page asks for
                    // them and this renderer's UseHyperLinkSettings is also true.
                    if (linkPreferences != null && linkPreferences.UseHyperLinkSettings && UseHyperLinkSettings)
                    {
                        linkForeColor = linkPreferences.HyperLinkForeColor;
                        linkBackColor = linkPreferences.HyperLinkBackColor;
                        // When the page's underline setting differs from the current font, a new
                        // font is made with Underline added to the current style.
                        if (linkPreferences.HyperLinkUnderline != State.Font.Underline)
                        {
                            var fontStyle = System.Drawing.FontStyle.Underline | State.Font.Style;
                            linkFont = new System.Drawing.Font(State.Font, fontStyle);
                        }
                    }

                    //Need an unmodified boundsLink for the link callback due to issues with horizontal scaling
                    var boundsLinkOrig = boundsLink;
                    // The link background is filled even when the link has no text.
                    Graphics.FillRectangle(boundsLink, linkBackColor);

                    if(string.IsNullOrEmpty(link.Text))
                        break;

                    var origLinkTransform = Graphics.Transform;
                    var linkScaleX = State.ScaleX <= float.Epsilon ? 1f : State.ScaleX;
                    var boundsLinkWidth = boundsLink.Width;
                    // For scaled text the bounds are mapped through the current transform and an
                    // inverse horizontal scale, and the graphics transform is set to a plain
                    // horizontal scale. The saved transform is put back after drawing.
                    if (linkScaleX != 1f)
                    {
                        boundsLink = Transform(Graphics.Transform * System.Numerics.Matrix3x2.CreateScale(1/linkScaleX, 1.0f), boundsLink);
                        Graphics.Transform = System.Numerics.Matrix3x2.CreateScale(linkScaleX, 1);
                    }

                    // The callback gets the bounds from before scaling, so the link area matches
                    // what is seen on the page.
                    OnLink?.Invoke(link.Link, boundsLinkOrig);

                    var linkLFormat = GcTextLayoutService.CreateTextFormat(
                        linkFont,
                        linkForeColor,
                        DeviceInfo.DpiX,
                        FontCache,
                        _lineBreaking,
                        Params,
                        FontStyleEmulation,
                        WithEudc);
                    var linkSplitter = GcTextLayoutService.BuildTextLayout(
                        AllowIvs ? link.Text : RemoveIvsCharacters(link.Text),
                        linkFont,
                        linkLFormat,
                        boundsLinkWidth / linkScaleX,
                        DeviceInfo.DpiX,
                        FontCache,
                        _lineBreaking,
                        Params,
                        true);
                    // The height limit is the link bounds' height after any scaling, not an item
                    // height.
                    linkSplitter.MaxHeight = boundsLink.Height;
                    GcTextLayoutService.PerformLayout(linkSplitter, false);
                    var linkTextLayoutApplied = DrawTextLayoutWithClip(linkSplitter, boundsLink, linkScaleX != 1f);
                    if (linkScaleX != 1f || linkTextLayoutApplied)
                        Graphics.Transform = origLinkTransform;
                    break;

                case DrawText dt:
                    if (string.IsNullOrEmpty(dt.Text))
                        break;
                    // Plain DrawText has no horizontal scaling and no height measuring; the layout
                    // is limited to the bounds' width and height.
                    var boundsDrawText = InchesToDevice(dt.Bounds);

                    if (!IsVisible(boundsDrawText))
                        break;
                    var formatDT = GcTextLayoutService.CreateTextFormat(
                        State.Font,
                        State.ForeColor,
                        DeviceInfo.DpiX,
                        FontCache,
                        _lineBreaking,
                        Params,
                        FontStyleEmulation,
                        WithEudc);
                    var textLayoutDT = GcTextLayoutService.BuildTextLayout(
                        AllowIvs ? dt.Text : RemoveIvsCharacters(dt.Text),
                        State.Font,
                        formatDT,
                        boundsDrawText.Width,
                        DeviceInfo.DpiX,
                        FontCache,
                        _lineBreaking,
                        Params,
                        true);
                    textLayoutDT.MaxHeight = boundsDrawText.Height;
                    GcTextLayoutService.PerformLayout(textLayoutDT, false);
                    var origDtTransform = Graphics.Transform;
                    var applied = DrawTextLayoutWithClip(textLayoutDT, boundsDrawText, false);
                    // Only rotation changes the transform in this case, so it is restored only
                    // when DrawTextLayoutWithClip reports it.
                    if(applied)
                        Graphics.Transform = origDtTransform;
                    break;

                case TextOut t:
                    if (!string.IsNullOrEmpty(t.Text))
                    {
                        var format1 = GcTextLayoutService.CreateTextFormat(
                            State.Font,
                            State.ForeColor,
                            DeviceInfo.DpiX,
                            FontCache,
                            _lineBreaking,
                            Params, FontStyleEmulation, WithEudc);
                        // A 10000-inch width and height limit means the text in practice never
                        // wraps or stops, and it is drawn at its location with no clip region.
                        var textLayout1 = GcTextLayoutService.BuildTextLayout(
                            AllowIvs ? t.Text : RemoveIvsCharacters(t.Text),
                            State.Font,
                            format1,
                            InchesToDeviceX(10000f),
                            DeviceInfo.DpiX,
                            FontCache,
                            _lineBreaking,
                            Params,
                            true);
                        textLayout1.MaxHeight = InchesToDeviceY(10000f);
                        GcTextLayoutService.PerformLayout(textLayout1, false);
                        Graphics.DrawTextLayout(textLayout1, InchesToDevice(t.Location));
                    }
                    break;
            }

            OnItemEnd?.Invoke(item);
        }

        /// <summary>
        /// When the outline is visible, the rectangle is inset by half the stroke so the stroke
        /// stays inside the bounds. The fill uses the same inset path.
        /// </summary>
        private void DrawAndFillRoundRect(RectangleF rcTemp, SizeF sizeTL, SizeF sizeTR, SizeF sizeBR, SizeF sizeBL)
        {
            var thickness = 0f;
            if (!State.PenStyleTransparent)
            {
                thickness = ToDeviceThickness(PenThickness);
                rcTemp.Inflate(-thickness / 2, -thickness / 2);
            }

            using (var path = CreateRoundRectPath(rcTemp, sizeTL, sizeTR, sizeBR, sizeBL))
            {
                if (!State.BackStyleTransparent)
                    Graphics.FillPath(path, State.BackColor);
                if (!State.PenStyleTransparent)
                    Graphics.DrawPath(path, State.ForeColor, thickness, State.PenStyle.ToDashStyle());
            }
        }

        /// <summary>
        /// Builds a closed figure clockwise, starting on the top edge where the top-right corner
        /// begins. Each corner is a quadratic Bezier whose control point is the rectangle's corner
        /// point.
        /// </summary>
        private IPath CreateRoundRectPath(RectangleF rect, SizeF sizeTopLeft, SizeF sizeTopRight, SizeF sizeBottomRight, SizeF sizeBottomLeft)
        {
            var g = Graphics.CreatePath();

            g.BeginFigure(new PointF(rect.Right - sizeTopRight.Width, rect.Top));
            // A corner is curved only when both of its radii exceed Precision; otherwise the next
            // line continues from the current point.
            if (sizeTopRight.Width > Precision && sizeTopRight.Height > Precision)
                g.AddQuadraticBezier(new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Top + sizeTopRight.Height));

            g.AddLine(new PointF(rect.Right, rect.Bottom - sizeBottomRight.Height));
            if (sizeBottomRight.Width > Precision && sizeBottomRight.Height > Precision)
                g.AddQuadraticBezier(new PointF(rect.Right, rect.Bottom), new PointF(rect.Right - sizeBottomRight.Width, rect.Bottom));

            g.AddLine(new PointF(rect.Left + sizeBottomLeft.Width, rect.Bottom));
            if (sizeBottomLeft.Width > Precision && sizeBottomLeft.Height > Precision)
                g.AddQuadraticBezier(new PointF(rect.Left, rect.Bottom), new PointF(rect.Left, rect.Bottom - sizeBottomLeft.Height));

            g.AddLine(new PointF(rect.Left, rect.Top + sizeTopLeft.Height));
            if (sizeTopLeft.Width > Precision && sizeTopLeft.Height > Precision)
                g.AddQuadraticBezier(new PointF(rect.Left, rect.Top), new PointF(rect.Left + sizeTopLeft.Width, rect.Top));

            // Closing the figure adds the final top-edge segment back to the start point.
            g.EndFigure(FigureEnd.Closed);
            return g;
        }

        /// <summary>
        /// Radii at or below 0.01 device units count as no rounding.
        /// </summary>
        private const float Precision = 0.01f;

        /// <summary>
        /// Renders an SVG file.
        /// </summary>
        /// <param name="svg">An SVG canvas item.</param>
        protected virtual void RenderSvg(SVG svg)
        {
            var bounds = InchesToDevice(svg.Bounds);
            if (!IsVisible(bounds))
                return;

            GcSvgDocument document;
            // A negative InnerKey turns off caching, so the SVG text is parsed on every draw. A
            // key of zero or more is parsed once and stored in _resources.
            if (svg.InnerKey < 0 || !_resources.TryGetValue(svg.InnerKey, out var disposable))
            {
                document = GcSvgDocument.FromString(svg.SvgData);
                if(svg.InnerKey>=0)
                    _resources[svg.InnerKey] = document;
            }
            else
            {
                // A cached entry under an SVG's key is cast directly to GcSvgDocument.
                document = (GcSvgDocument)disposable;
            }

            // When the font source offers a non-empty global collection, the SVG looks up fonts
            // only in that collection and falls back only within it.
            var fonts = (FontCache as IDocumentGlobalFontsProvider)?.GetFonts();
            if (fonts != null && fonts.Count>0)
            {
                document.FontCollection = fonts;
                document.FontFallbackScope = FontFallbackScope.FontCollectionOnly;
                document.RestrictedFontLookup = true;
            }

            Graphics.DrawSvg(document, bounds);
        }

        /// <summary>
        /// Reserved for future use
        /// </summary>
        protected virtual bool IsVisible(RectangleF bounds)
        {
            // The base version returns true, so items are never skipped here unless a derived
            // class overrides this method.
            return true;
        }

        private void RenderInputField(InputFieldItem inputFieldItem)
        {
            var bounds = InchesToDevice(inputFieldItem.Bounds);

            if (!IsVisible(bounds))
                return;

            // Transparent and Empty back colors both mean no fill.
            if (State.BackColor != Color.Transparent && State.BackColor != Color.Empty)
                Graphics.FillRectangle(bounds, State.BackColor);

            if (inputFieldItem.BorderStyle != InputBorderStyle.None)
            {
                // The content area is inset by the border width, converted from points to device
                // units: 1.5 points at 96 DPI is 1.5 / 72 × 96 = 2 units.
                bounds.Inflate(-(inputFieldItem.BorderWidth / PointsPerInch * DeviceInfo.DpiX), -(inputFieldItem.BorderWidth / PointsPerInch * DeviceInfo.DpiX));
            }

            if (inputFieldItem is InputFieldTextItem inputFieldTextItem)
            {
                RenderInputFieldTextItem(inputFieldTextItem, bounds);
            }
            else if (inputFieldItem is InputFieldCheckBoxItem inputFieldCheckBoxItem)
            {
                RenderInputFieldCheckBoxItem(inputFieldCheckBoxItem, bounds);
            }

            // The border is drawn last, over the content, using the original bounds before the
            // inset.
            RenderInputBorder(inputFieldItem, InchesToDevice(inputFieldItem.Bounds));
        }

        private void RenderInputFieldTextItem(InputFieldTextItem inputFieldItem, RectangleF bounds)
        {
            if (string.IsNullOrEmpty(inputFieldItem.Text))
                return;
            // Same scaling rule as the DrawText2 case, but the bounds are not squeezed and the
            // transform is not changed here; only the clip is forced when scaleX is not 1.
            var scaleX = State.ScaleX <= float.Epsilon ? 1f : State.ScaleX;
            var boundsWidth = bounds.Width;
            var format = GcTextLayoutService.CreateTextFormat(State.Font, State.ForeColor, DeviceInfo.DpiX, FontCache, _lineBreaking, Params, FontStyleEmulation, WithEudc);
            var textLayout = GcTextLayoutService.BuildTextLayout(AllowIvs ? inputFieldItem.Text : RemoveIvsCharacters(inputFieldItem.Text), State.Font, format, boundsWidth / scaleX, DeviceInfo.DpiX, FontCache, _lineBreaking, Params, true);
            // The height limit comes from the item's own height, not from the inset bounds.
            textLayout.MaxHeight = InchesToDeviceY(inputFieldItem.Height);
            GcTextLayoutService.PerformLayout(textLayout, false);
            var origTranform = Graphics.Transform;
            if (DrawTextLayoutWithClip(textLayout, bounds, scaleX != 1f))
                Graphics.Transform = origTranform;
        }

        private void RenderInputFieldCheckBoxItem(InputFieldCheckBoxItem inputFieldItem, RectangleF bounds)
        {
            if (!inputFieldItem.Checked)
                return;

            // The check mark is drawn only if a square of CheckSize fits inside the bounds;
            // otherwise nothing is drawn.
            if (bounds.Width < inputFieldItem.CheckSize || bounds.Height < inputFieldItem.CheckSize)
                return;

            PointF startPoint = new PointF();
            startPoint.X = (bounds.Left + (bounds.Width / 2) - (inputFieldItem.CheckSize / 2));
            startPoint.Y = bounds.Top + (bounds.Height / 2) - (inputFieldItem.CheckSize / 2);

            // The check is two strokes inside a CheckSize square centered in the bounds. For
            // CheckSize 12 with the square at (0,0), the points are (2.4, 6), (4, 9.6) and (9.6,
            // 2.4), using 12/2, 12/3 and 12/5.
            float heightOfHalfCheckSize = inputFieldItem.CheckSize / 2;
            float heightOfhalfCheckSizeWithHalfPenThickness = inputFieldItem.CheckSize / 3;
            float heightOfhalfCheckSizeWithQuarterThickness = inputFieldItem.CheckSize / 5;
            PointF linePoint1 = new PointF(startPoint.X + heightOfhalfCheckSizeWithQuarterThickness,
                startPoint.Y + inputFieldItem.CheckSize - heightOfHalfCheckSize);
            PointF linePoint2 = new PointF(startPoint.X + heightOfhalfCheckSizeWithHalfPenThickness,
                startPoint.Y + inputFieldItem.CheckSize - heightOfhalfCheckSizeWithQuarterThickness);
            PointF linePoint3 = new PointF(startPoint.X + inputFieldItem.CheckSize - heightOfhalfCheckSizeWithQuarterThickness,
                startPoint.Y + +heightOfhalfCheckSizeWithQuarterThickness);

            // The pen width is the clamped PenThickness in its raw units, not converted by
            // ToDeviceThickness.
            var pen = new Pen(State.ForeColor)
            {
                Width = PenThickness,
                DashStyle = State.PenStyle.ToDashStyle()
            };

            Graphics.DrawLine(linePoint1, linePoint2, pen);
            Graphics.DrawLine(linePoint2, linePoint3, pen);
        }

        private void RenderInputBorder(InputFieldItem inputFieldItem, RectangleF bounds)
        {
            // A border is drawn only when it has a style, a non-zero width and a color that is
            // neither Transparent nor Empty.
            if (inputFieldItem.BorderStyle != InputBorderStyle.None &&
                inputFieldItem.BorderWidth != 0f &&
                inputFieldItem.BorderColor != Color.Transparent &&
                inputFieldItem.BorderColor != Color.Empty)
            {
                // The width is converted from points to device units in the same way as the inset
                // in RenderInputField.
                var pen = new Pen(
                    inputFieldItem.BorderColor, inputFieldItem.BorderWidth / PointsPerInch * DeviceInfo.DpiX)
                {
                    DashStyle = inputFieldItem.BorderStyle.ToDashStyle()
                };
                Graphics.DrawRectangle(bounds, pen);
            }
        }

        /// <summary>
        /// The values index the border's per-edge style and color arrays, so their order must match
        /// those arrays.
        /// </summary>
        private enum BorderEdges
        {
            Top = 0,
            Left = 1,
            Right = 2,
            Bottom = 3
        }

        /// <summary>
        /// Removes characters in the range U+E0100 to U+E01EF, which fall outside the Basic
        /// Multilingual Plane and so take two UTF-16 code units. Text that contains none of them is
        /// returned as the same string instance.
        /// </summary>
        private static string RemoveIvsCharacters(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            StringBuilder sb = null;
            for (var i = 0; i < text.Length; i++)
            {
                // Single code units, including lone surrogates, are kept. They are only appended
                // once a builder exists.
                if (!char.IsSurrogatePair(text, i))
                {   
                    sb?.Append(text[i]);
                    continue;
                }
                var utf32 = char.ConvertToUtf32(text, i);
                // Surrogate pairs outside the removed range are copied as both code units, and i
                // moves past the low surrogate.
                if (utf32 < 0xE0100 || utf32 > 0xE01EF)
                {
                    sb?.Append(text[i]);
                    i++;
                    sb?.Append(text[i]);
                }
                else if (sb == null)
                {
                    // The builder is created at the first removed character, seeded with the text
                    // before it. For "A", then U+E0100, then "B", it starts as "A", skips the
                    // pair, and the result is "AB".
                    sb = i > 0 ? new StringBuilder(text, 0, i, text.Length) : new StringBuilder(text.Length);
                    i++;
                }
                else
                {
                    i++;
                }
            }
            var result = sb?.ToString();
            return result ?? text;
        }

        private bool DrawTextLayoutWithClip(TextLayout tl, RectangleF bounds, bool forceClip)
        {
            IClipRegion clipRegion = null;
            // Normalizes the angle into 0 to 359, so -90 becomes 270 and 450 becomes 90.
            var textAngle = (TextAngle % 360 + 360) % 360;
            // A clip is pushed only when forced, when the text is rotated, or when the laid-out
            // content is larger than the bounds.
            if (forceClip || textAngle != 0 || tl.ContentWidth > bounds.Width || tl.ContentHeight > bounds.Height)
                Graphics.PushClip(clipRegion = Graphics.CreateClipRegion(bounds));
            if (textAngle != 0)
            {
                // We need the matrix to apply it to the bounds:
                // bounds are given in deviceInterpretation
                var matrix = Graphics.Transform;
                // The bounds under the current transform, used for alignment in device space.
                var rect = Transform(matrix, bounds);
                // At 90 and 270 degrees the text runs along the bounds' height, so the layout's
                // width and height limits are swapped.
                var swap = textAngle == 90.0 || textAngle == 270.0;
                // measure text dimensions int target device units
                if (swap)
                {
                    tl.MaxHeight = tl.MaxWidth ?? bounds.Width;
                    tl.MaxWidth = bounds.Height;
                }
                else
                {
                    tl.MaxWidth = tl.MaxWidth ?? bounds.Width;
                    tl.MaxHeight = bounds.Height;
                }
                // The first pass measures the text within the limits; the limits are then shrunk
                // to the content and a second pass gives a box that fits the text tightly.
                tl.PerformLayout(true);
                tl.MaxWidth = Math.Min(tl.MaxWidth.Value, tl.ContentWidth);
                tl.MaxHeight = Math.Min(tl.MaxHeight.Value, tl.ContentHeight);
                tl.PerformLayout(true);
                // this is the size we would like to have
                var size = Transform(matrix, swap
                    ? new SizeF(tl.ContentHeight, tl.ContentWidth)
                    : new SizeF(tl.ContentWidth, tl.ContentHeight));

                // The wanted size is capped at the transformed bounds.
                var wActual = Math.Min(size.Width, rect.Width);
                var hActual = Math.Min(size.Height, rect.Height);
                var matrixRot = System.Numerics.Matrix3x2.CreateRotation((float)(textAngle * Math.PI / 180));
                // rectangle for rotated-app-alignment: with this size we rotate TextLayout
                var rotSize = matrixRot.Transform(
                    new RectangleF(0, 0, swap ? hActual : wActual, swap ? wActual : hActual)).ToRect();
                // startPoint: left most coordinate in device interpreted units
                var horAlign = State.TextAlignment;
                // Horizontal placement follows the text alignment: Right puts the rotated box at
                // the right side and Center puts it in the middle.
                var startPoint = horAlign == TextAlignment.Right
                    ? rect.Width - rotSize.Width
                    : horAlign == TextAlignment.Center
                        ? (rect.Width - rotSize.Width) * 0.5f
                        : 0;
                // no matter where flushed previously, now flushed to bottom-left
                if (textAngle == 180)
                    startPoint = (horAlign == TextAlignment.Right ? 0 : rect.Width - rotSize.Width);

                // determine vertical start point
                var verAlign = State.VerticalTextAlignment;
                var verPoint = verAlign == VerticalTextAlignment.Bottom
                    ? rect.Height - rotSize.Height
                    : verAlign == VerticalTextAlignment.Middle
                        ? (rect.Height - rotSize.Height) * 0.5f
                        : 0;
                // now we should calculate the point we need to rotate TextLayout around
                var rectDev = new RectangleF(
                    rect.Location.X + startPoint + rotSize.Width * 0.5f - (swap ? hActual : wActual) * 0.5f,
                    rect.Location.Y + verPoint + rotSize.Height * 0.5f - (swap ? wActual : hActual) * 0.5f,
                    swap ? hActual : wActual, swap ? wActual : hActual
                    );
                var textRect = rectDev;
                // Maps the box back through the inverse transform to get the draw location in the
                // coordinates in use before this transform. If the matrix cannot be inverted, the
                // device box is used as it is.
                if (System.Numerics.Matrix3x2.Invert(matrix, out var matrixInverse))
                    textRect = Transform(matrixInverse, textRect); // rotation origin
                var origin = new PointF(
                    rectDev.X + rectDev.Width * 0.5f,
                    rectDev.Y + rectDev.Height * 0.5f);
                var transA = System.Numerics.Matrix3x2.CreateTranslation(-origin.X, -origin.Y);
                var transB = System.Numerics.Matrix3x2.CreateTranslation(origin.X, origin.Y);
                // With System.Numerics row vectors, points go through the original matrix first,
                // then move to the origin, rotate and move back, so the rotation happens about the
                // box center in device space.
                Graphics.Transform = matrix * transA * matrixRot * transB;
                Graphics.DrawTextLayout(tl, textRect.Location);
            }
            else
            {
                // Horizontal text that is taller than the bounds is laid out again with
                // MaxLastLineOverflowFactor set to .75.
                if (!State.VerticalText && tl.ContentHeight > bounds.Height)
                {
                    tl.MaxLastLineOverflowFactor = .75f;
                    tl.PerformLayout(false);
                }

                Graphics.DrawTextLayout(tl, bounds.Location);
            }

            if (clipRegion != null)
            {
                Graphics.PopClip(clipRegion);
                clipRegion.Dispose();
            }

            // True tells the caller that the transform was changed and has to be restored.
            return textAngle != 0;
        }

        private static SizeF Transform(System.Numerics.Matrix3x2 matrix, SizeF size)
        {
            // Treats the size as a rectangle at the origin, so any translation in the matrix
            // cancels out of the result.
            return Transform(matrix, new RectangleF(PointF.Empty, size)).Size;
        }

        private static RectangleF Transform(System.Numerics.Matrix3x2 matrix, RectangleF bounds)
        {
            // Maps only the top-left and bottom-right corners and rebuilds the rectangle from
            // them. A scale of (0.5, 1) maps (100, 0, 200, 50) to (50, 0, 100, 50).
            var p1 = Transform(matrix, bounds.Location);
            var p2 = Transform(matrix, new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height));
            return RectangleF.FromLTRB(p1.X, p1.Y, p2.X, p2.Y);
        }

        private static PointF Transform(System.Numerics.Matrix3x2 matrix, PointF position)
        {
            var x = position.X;
            var y = position.Y;
            // Row-vector affine mapping: x' = x·M11 + y·M21 + M31 and y' = x·M12 + y·M22 + M32.
            return new PointF(x * matrix.M11 + y * matrix.M21 + matrix.M31, x * matrix.M12 + y * matrix.M22 + matrix.M32);
        }

        private TextLayoutParams Params
        {
            get
            {
                // A new object is built on every read, so each text layout gets the alignment,
                // wrapping, direction and spacing from State at the moment it is created.
                return new TextLayoutParams
                {
                    IsRtl = State.RightToLeft,
                    HorizontalAlignment = State.TextAlignment,
                    VerticalAlignment = State.VerticalTextAlignment,
                    WrapMode = State.WrapMode,
                    IsVertical = State.VerticalText,
                    TextJustify = State.TextJustify,
                    LineSpacing = State.LineSpacing,
                    CharacterSpacing = State.CharacterSpacing,
                    TabStops = State.TabStops,
                };
            }
        }

        /// <summary>
        /// Adapts the caller's font factory and adds the WithEudc flag, which the text layout code
        /// reads through the renderer.
        /// </summary>
        private sealed class FontsFactoryWrapper : IDocumentFontsFactory
        {
            private readonly IDocumentFontsFactory _fontsFactory;
            /// <summary>
            /// Enable/disable preserving EUDC(End User Defined Character) Font Fallback on rendering.     
            /// </summary>
            public bool WithEudc { get; set; } = true;

            public FontsFactoryWrapper(IDocumentFontsFactory fontsFactory)
            {
                _fontsFactory = fontsFactory;
            }

            public FontCollection GetFonts(QuaveRen.Document.Drawing.Font font)
            {
                // A null inner factory gives null fonts instead of throwing.
                return _fontsFactory?.GetFonts(font);
            }

            /// <summary>
            /// A null inner factory gives the scope None.
            /// </summary>
            public FontFallbackScope Scope => _fontsFactory?.Scope ?? FontFallbackScope.None;
        }
    }
}
