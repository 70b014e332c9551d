/*
 * Adapts a rendered page report to the viewer's document model and renders its image and chart
 * areas as bitmaps. RdlxDocumentModel wraps a PageDocument and an image rendering extension: pages
 * and interactivity come from the renderer, and hit tests are run in twips against the page's
 * interactive areas. A click becomes a bookmark, hyperlink or drillthrough action, or a toggle or
 * sort that is appended to a shared click history and replayed on the document.
 * LayoutAreaImageItem draws an image or chart area through a GDI canvas onto a bitmap; its
 * ImageCanvas wrapper records the drawn image size so proportionally fitted images can update
 * their bounds. Layout coordinates are in twips (1440 per inch) and are scaled to inches for the
 * viewer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Common.Tools;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Export.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.Interactivity;
using DrillthroughAction = GrapeCity.Viewer.Common.Model.Interactivity.DrillthroughAction;
using IAction = GrapeCity.Viewer.Common.Model.Interactivity.IAction;
using Size = GrapeCity.Viewer.Common.Size;
using Parameter = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter;
using ParameterValue = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterValue;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
    /// <summary>
    /// Page item that exposes one image or chart layout area as a bitmap, with bounds in inches.
    /// </summary>
    internal sealed class LayoutAreaImageItem : IImageItem, IPageItem
    {
        private readonly int _index;
        /// <summary>
        /// Not readonly because GetImage replaces it for FitProportional images, so Bounds read
        /// before and after GetImage can differ.
        /// </summary>
        private Rect _bounds;
        private readonly ILayoutArea _area;
        public LayoutAreaImageItem(int index, ILayoutArea area)
        {
            if (area == null)
            {
                throw new ArgumentNullException(nameof(area));
            }

            // Layout values are twips; scaling by 1/1440 gives inches, so an area 2880 wide
            // becomes 2 inches.
            _bounds = new Rect(area.Left, area.Top, area.Width, area.Height).Scale(1 / 1440.0);
            _index = index;
            _area = area;
        }

        public int ItemIndex
        {
            get { return _index; }
        }

        public Rect Bounds
        {
            get { return _bounds; }
        }

        /// <summary>
        /// Returns null unless the area's owner is an image or chart; otherwise returns a new
        /// bitmap that the caller must dispose.
        /// </summary>
        public IDisposable GetImage(float dpiX, float dpiY)
        {
            var item = _area.ContentRange.Owner;
            if (item is IImage || item is IChart)
            {
                // Pixel size is the item size in inches times the DPI, truncated; a 2 inch wide
                // item at 96 dpi gives 192 pixels.
                var width = (int)(item.Width.ToInches() * dpiX);
                var height = (int)(item.Height.ToInches() * dpiY);
                var image = new Bitmap(width, height);
                using (var g = Graphics.FromImage(image))
                {
                    IDisposable context;
                    var image1 = item as IImage;

                    Drawing.IDrawingCanvas canvas;
                    // Charts draw on a plain twips GDI canvas, while images go through ImageCanvas
                    // so the size actually drawn can be read back afterwards.
                    if (image1 == null)
                    {
                        canvas = Drawing.Gdi.GraphicsCanvasFactory.Create(g.TwipsUnit());
                    }
                    else
                    {
                        canvas = new ImageCanvas(g);
                    }
                    // Uses the report item's own fonts factory when it provides one, else the
                    // shared default instance.
                    var fonts = _area.ReportItem?.GetService(typeof(Drawing.Core.IFontsFactory)) as Drawing.Core.IFontsFactory ?? Drawing.Core.FontsFactory.Instance;
                    var graphicsContext = ImageRenderContext.Create(canvas, fonts);
                    Drawing.GraphicsRenderContext scale = graphicsContext;
                    // The renderers factory picks the renderer for this item, which draws the
                    // layout area onto the canvas.
                    scale.RenderersFactory.GetRenderer<Drawing.IGraphicsRenderer>(item).Render(scale, _area);
                    // The recorded width and height are in the canvas units (twips), so the same
                    // 1/1440 scale turns them into inches; they stay 0 if the renderer never
                    // called DrawImage.
                    if (image1 != null && image1.Sizing == QuaveRen.PageReportModel.ImageSizing.FitProportional)
                    {
                        float w = (canvas as ImageCanvas).ImageWidth;
                        float h = (canvas as ImageCanvas).ImageHeight;
                        _bounds = new Rect(_area.Left, _area.Top, w, h).Scale(1 / 1440.0);
                    }

                    // The canvas is released inside the using block, before the Graphics it draws
                    // on is disposed.
                    context = canvas as IDisposable;
                    context?.Dispose();
                }

                return image;
            }

            return null;
        }

        /// <summary>
        /// Same type test as GetImage, so callers can filter layout areas before creating an item.
        /// </summary>
        public static bool Acceptable(IReportItem item)
        {
            return item is IImage || item is IChart;
        }

        /// <summary>
        /// Forwards every call to an inner twips GDI canvas, except that DrawImage also records the
        /// drawn size.
        /// </summary>
        private sealed class ImageCanvas : Drawing.IDrawingCanvas, IDisposable
        {
            private readonly Drawing.IDrawingCanvas _canvas;

            public ImageCanvas(Graphics g)
            {
                _canvas = Drawing.Gdi.GraphicsCanvasFactory.Create(g.TwipsUnit());
            }
            public void Dispose()
            {
                (_canvas as IDisposable)?.Dispose();
            }

            public float ImageWidth { get; private set; }
            public float ImageHeight { get; private set; }

            public Drawing.TextRenderingHintEx TextRenderingHint { get => _canvas.TextRenderingHint;
                set => _canvas.TextRenderingHint = value; }

            public Drawing.SmoothingModeEx SmoothingMode { get => _canvas.SmoothingMode;
                set => _canvas.SmoothingMode = value; }

            public Drawing.BrushEx CreateSolidBrush(Color color)
            {
                return _canvas.CreateSolidBrush(color);
            }

            public Drawing.BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, Drawing.BlendEx blend)
            {
                return _canvas.CreateLinearGradientBrush(point1, point2, color1, color2, blend);
            }

            public Drawing.BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor,
                Color surroundingColor)
            {
                return _canvas.CreateRadialGradientBrush(centerPoint, radiusX, radiusY, centerColor, surroundingColor);
            }

            public Drawing.BrushEx CreateHatchBrush(Drawing.HatchStyleEx hatchStyle, Color foreColor, Color backColor)
            {
                return _canvas.CreateHatchBrush(hatchStyle, foreColor, backColor);
            }

            public Drawing.PenEx CreatePen(Color color, float width)
            {
                return _canvas.CreatePen(color, width);
            }

            public Drawing.PenEx CreatePen(Color color)
            {
                return _canvas.CreatePen(color);
            }

            public Drawing.ImageEx CreateImage(Extensibility.Rendering.ImageInfo image)
            {
                return _canvas.CreateImage(image);
            }

            public Drawing.ImageEx CreateImage(Extensibility.Rendering.ImageInfo image, string cacheID)
            {
                return _canvas.CreateImage(image, cacheID);
            }

            public RectangleF ClipBounds
            {
                get { return _canvas.ClipBounds; }
            }

            public void IntersectClip(RectangleF rect)
            {
                _canvas.IntersectClip(rect);
            }

            public void IntersectClip(Drawing.PathEx path)
            {
                _canvas.IntersectClip(path);
            }

            public System.Numerics.Matrix3x2 Transform
            {
                get { return _canvas.Transform; }
                set { _canvas.Transform = value; }
            }

            public void PushState()
            {
                _canvas.PushState();
            }

            public void PopState()
            {
                _canvas.PopState();
            }

            /// <summary>
            /// Stores the requested size and draws at the origin, ignoring x and y, so the image
            /// lands at the bitmap's top-left; with several calls the last size wins.
            /// </summary>
            public void DrawImage(Drawing.ImageEx image, float x, float y, float width, float height, float opacity = 100F)
            {
                ImageWidth = width;
                ImageHeight = height;
                _canvas.DrawImage(image, 0, 0, width, height, opacity);
            }

            public void DrawLine(Drawing.PenEx pen, PointF x, PointF y)
            {
                _canvas.DrawLine(pen, x, y);
            }

            public void DrawLines(Drawing.PenEx pen, PointF[] polyline)
            {
                _canvas.DrawLines(pen, polyline);
            }

            public void DrawRectangle(Drawing.PenEx pen, RectangleF rect)
            {
                _canvas.DrawRectangle(pen, rect);
            }

            public void FillRectangle(Drawing.BrushEx brush, RectangleF rect)
            {
                _canvas.FillRectangle(brush, rect);
            }

            public void DrawEllipse(Drawing.PenEx pen, RectangleF rect)
            {
                _canvas.DrawEllipse(pen, rect);
            }

            public void FillEllipse(Drawing.BrushEx brush, RectangleF rect)
            {
                _canvas.FillEllipse(brush, rect);
            }

            public void DrawPolygon(Drawing.PenEx pen, PointF[] polygon)
            {
                _canvas.DrawPolygon(pen, polygon);
            }

            public void FillPolygon(Drawing.BrushEx brush, PointF[] polygon)
            {
                _canvas.FillPolygon(brush, polygon);
            }

            public void DrawAndFillPath(Drawing.PenEx pen, Drawing.BrushEx brush, Drawing.PathEx path)
            {
                _canvas.DrawAndFillPath(pen, brush, path);
            }

            public void DrawString(string value, Drawing.FontInfo font, Drawing.BrushEx brush, RectangleF layoutRectangle, Drawing.StringFormatEx format)
            {
                _canvas.DrawString(value, font, brush, layoutRectangle, format);
            }
        }
    }


    /// <summary>
    /// Builds a render context from a device that reports no capabilities, text metrics from the
    /// given fonts, and a GDI renderers factory using the same fonts.
    /// </summary>
    internal static class ImageRenderContext
    {
        public static Drawing.GraphicsRenderContext Create(Drawing.IDrawingCanvas canvas, Drawing.Core.IFontsFactory fonts)
        {
            return new Drawing.GraphicsRenderContext(new ImageTargetDevice(),
                canvas,
                new Drawing.Core.TextMetricsProvider(fonts, true),
                new Rendering.GdiRenderersFactory(null, fonts));
        }
    }

    internal class ImageTargetDevice : ITargetDevice
    {
        /// <summary>
        /// Every feature is answered with a new DeviceCapabilities(false, null).
        /// </summary>
        public DeviceCapabilities this[Features feature] => new DeviceCapabilities(false, null);
    }

    /// <summary>
    /// Text item whose text is fetched on first read and cached; if the getter returns null it is
    /// called again on the next read.
    /// </summary>
    internal sealed class LayoutAreaTextItem : TextItem
    {
        private string _text;
        private readonly Func<string> _getItemText;

        public LayoutAreaTextItem(int itemIndex, Rect area, Func<string> getText)
            : base(itemIndex, area)
        {
            _getItemText = getText;
        }

        public override string Text
        {
            get { return _text ?? (_text = _getItemText()); }
        }
    }

    /// <summary>
    /// Document model with .rdlx layout
    /// </summary>
    [DocumentRenderer(typeof(RdlxDocumentRenderer.Factory))]
    internal class RdlxDocumentModel : BaseDocumentModelImpl, IInteractiveDocument, IDisposable, IRendererProvider
    {
        internal PageDocument Document { get; }

        private readonly IImageRenderingExtension _renderer;
        /// <summary>
        /// Toggle and sort keys shared with the caller; when null, toggle and sort clicks change
        /// nothing in the document.
        /// </summary>
        private readonly List<ActionKey> _clickHistory;
        private Rdlx.Base.ExternalAnnotationDocument _externalAnnotationsDocument;
        /// <summary>
        /// Key of the metadata entry in the layout tree that maps bookmark names to layout areas.
        /// </summary>
        private const string BookmarksMap = ".Bookmarks";

        /// <summary>
        /// The renderer may be null, in which case every page is empty and hit tests find nothing.
        /// </summary>
        public RdlxDocumentModel(PageDocument document, IImageRenderingExtension renderer, List<ActionKey> clickHistory = null)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            Document = document;
            _renderer = renderer;
            _clickHistory = clickHistory;
        }

        public override Size PaperSize
        {
            get { return Size.Empty; }
        }

        /// <summary>
        /// Out-of-range indexes and a missing renderer both yield the shared EmptyPage rather than
        /// throwing.
        /// </summary>
        public override IPage GetPage(int pageIndex)
        {
            if (_renderer == null)
            {
                return EmptyPage.Instance;
            }

            if (pageIndex < 0 || pageIndex >= PageCount)
            {
                return EmptyPage.Instance;
            }

            return new RdlxPage(_renderer.GetPage(pageIndex), _renderer.Report);
        }

        /// <summary>
        /// Tries the name as given, then with .rdl, then with .rdlx under the resource locator's
        /// base path; the first existing file wins, e.g. "Sales" is tried as "Sales",
        /// base\Sales.rdl, base\Sales.rdlx. Throws FileNotFoundException if none exists.
        /// </summary>
        private static PageDocument LoadReportFromFile(string reportName,
            ResourceLocator resourceLocator,
            Configuration.IConfigurationProvider configurationProvider)
        {
            string path = new[] { null, "rdl", "rdlx" }
                .Select(ext => ext == null
                    ? reportName
                    : Path.Combine(resourceLocator.BaseUri.LocalPath, Path.ChangeExtension(reportName, ext)))
                .FirstOrDefault(File.Exists);
            if (string.IsNullOrEmpty(path))
            {
                throw new FileNotFoundException();
            }
            return new PageDocument(new PageReport(new FileInfo(path))
            {
                ResourceLocator = resourceLocator,
                ConfigurationProvider = configurationProvider
            });
        }

        /// <summary>
        /// Created on first access and kept until Dispose releases it.
        /// </summary>
        public override DocumentModel AnnotationsDocument
        {
            get
            {
                if (_externalAnnotationsDocument == null)
                {
                    _externalAnnotationsDocument = new Rdlx.Base.ExternalAnnotationDocument(this);
                }

                return _externalAnnotationsDocument.Document;
            }
        }

        IImageRenderingExtension IRendererProvider.Renderer
        {
            get { return _renderer; }
        }

        /// <summary>
        /// Releases only the annotations document; the page document and renderer are not disposed
        /// here.
        /// </summary>
        public void Dispose()
        {
            if (_externalAnnotationsDocument != null)
            {
                _externalAnnotationsDocument.Dispose();
                _externalAnnotationsDocument = null;
            }
        }

        /// <summary>
        /// Viewer coordinates are inches and are converted to twips before hit testing, e.g. (0.5,
        /// 1) becomes (720, 1440); Empty is returned when the page has no interactivity or no area
        /// is hit.
        /// </summary>
        public HitTestInfoBase HitTest(int pageIndex, float x, float y)
        {
            var interactivity = GetInteractivity(pageIndex);
            if (interactivity == null)
            {
                return HitTestInfoBase.Empty;
            }

            var point = new System.Drawing.PointF(x * 1440, y * 1440);
            var actions = interactivity.HitTest(point).ToList();
            if (actions.Count == 0)
            {
                return HitTestInfoBase.Empty;
            }

            return new HitTestInfo(actions, point);
        }

        /// <summary>
        /// An area with an action takes precedence over a toggle or sort. The converted action may
        /// be null when a bookmark is missing or a drillthrough fails, but the result is still an
        /// Action change.
        /// </summary>
        public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
        {
            if (errorHandler == null)
            {
                throw new ArgumentNullException(nameof(errorHandler));
            }

            var hit = hitTest as HitTestInfo;
            if (hit != null)
            {
                QuaveRen.Extensibility.Rendering.Components.IAction action = hit.GetAction();
                if (action != null)
                {
                    return new ChangeResult(ChangeType.Action, ConvertAction(action, errorHandler));
                }

                var toggleOrSort = hit.GetToggleOrSort();
                // An empty key means no toggle or sort area was hit; a hit returns Relayout even
                // when no click history is kept.
                if (toggleOrSort.ToString() != string.Empty)
                {
                    ApplyToggleSort(toggleOrSort);
                    return new ChangeResult(ChangeType.Relayout, null);
                }

                return ChangeResult.Empty;
            }

            return ChangeResult.Empty;
        }

        /// <summary>
        /// Appends the key and replays the whole history, so each relayout reapplies every earlier
        /// toggle and sort in click order.
        /// </summary>
        private void ApplyToggleSort(ActionKey actionKey)
        {
            if (_clickHistory != null)
            {
                _clickHistory.Add(actionKey);
                Document.ApplyInteractivity(new InteractiveActions { ClickHistory = _clickHistory.ToArray() });
            }
        }

        /// <summary>
        /// Same bounds and renderer checks as GetPage, returning null instead of an empty page.
        /// </summary>
        private IPageInteractivity GetInteractivity(int pageIndex)
        {
            if (_renderer == null || pageIndex < 0 || pageIndex >= PageCount)
                return null;
            var page = _renderer.GetPage(pageIndex);
            return page.Interactivity;
        }

        /// <summary>
        /// Action types other than bookmark, hyperlink and drillthrough convert to null.
        /// </summary>
        private IAction ConvertAction(QuaveRen.Extensibility.Rendering.Components.IAction renderingAction, IErrorHandler errorHandler)
        {
            IAction action = null;
            switch (renderingAction.ActionType)
            {
                case ActionType.BookmarkLink:
                    action = CreateBookmarkAction(renderingAction.BookmarkLink, errorHandler);
                    break;

                case ActionType.HyperLink:
                    action = new HyperlinkAction(renderingAction.HyperLink);
                    break;

                case ActionType.DrillThrough:
                    action = CreateDrillthroughAction(renderingAction.Drillthrough, errorHandler);
                    break;
            }

            return action;
        }

        /// <summary>
        /// Looks the link up in the bookmark metadata; the one-based page number becomes a
        /// zero-based index and the area is scaled to inches. A missing layout tree or metadata
        /// returns null silently, while a bookmark that is not found is reported as a warning.
        /// </summary>
        private BookmarkAction CreateBookmarkAction(string bookmarkLink, IErrorHandler errorHandler)
        {
            var tree = _renderer?.LayoutTree;

            if (tree == null)
            {
                return null;
            }

            if (tree.MetadataDictionary == null)
                return null;

            var dict = tree.MetadataDictionary[BookmarksMap] as IMetadataDictionary;
            if (dict != null)
            {
                var second = dict[bookmarkLink];
                if (second != null && second.LayoutArea != null)
                {
                    int target = second.LayoutArea.Page.PageNumber - 1;
                    var rect = new Rect(second.LayoutArea.Left, second.LayoutArea.Top, second.LayoutArea.Width, second.LayoutArea.Height);
                    return new BookmarkAction(target, rect.Scale(1 / 1440.0));
                }
            }

            var message = GetBookmarkNotFoundErrorMessage(bookmarkLink);
            errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, message));
            return null;
        }

        /// <summary>
        /// Loads the target report and copies matching drillthrough parameters onto it before
        /// wrapping it in a viewer action. Names match exactly and case-sensitively, null values
        /// are skipped, and for each report parameter only the first matching drillthrough
        /// parameter is used. Any exception is reported to the handler and yields null.
        /// </summary>
        private DrillthroughAction CreateDrillthroughAction(IDrillthrough drillthrough, IErrorHandler errorHandler)
        {
            if (drillthrough == null)
            {
                throw new ArgumentNullException(nameof(drillthrough));
            }

            PageDocument drillDoc = GetDrillThroughPageDocument(drillthrough, errorHandler);
            if (drillDoc == null)
            {
                return null;
            }

            try
            {
                for (var i = 0; i < drillDoc.Parameters.Count; i++)
                {
                    Parameter parameter = drillDoc.Parameters[i];
                    for (var j = 0; j < drillthrough.NumberOfParameters; j++)
                    {
                        DrillthroughParameter reportParameter = drillthrough.Parameters[j];
                        if (parameter.Name.Equals(reportParameter.Name, StringComparison.Ordinal) && reportParameter.Value != null)
                        {
                            // Array values are appended as separate parameter values; a scalar
                            // replaces the current value.
                            if (reportParameter.Value is Array)
                            {
                                // The array is read as object[]; any other array type throws here
                                // and ends in the catch below.
                                foreach (var value in (object[])reportParameter.Value)
                                {
                                    parameter.Values.Add(new ParameterValue { Value = value });
                                }
                            }
                            else
                            {
                                parameter.CurrentValue = reportParameter.Value;
                            }

                            break;
                        }
                    }
                }

                var rdlReport = new RdlReport(drillDoc, true);
                // The drillthrough report's handlers are initialised from the parent document.
                rdlReport.Document.InitializeReportHandlers(Document);
                var drillthrough2 = new DrillthroughAction(rdlReport);
                return drillthrough2;
            }
            catch (Exception inner)
            {
                errorHandler.HandleError(RdlxDocumentModelException.DrillthroughReportParametersFailed(inner));
                return null;
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply the drillthrough document another way; load failures
        /// are reported and yield null.
        /// </summary>
        internal virtual PageDocument GetDrillThroughPageDocument(IDrillthrough drillthrough, IErrorHandler errorHandler)
        {
            try
            {
                return LoadReportFromFile(drillthrough.ReportName, Document.PageReport.ResourceLocator, Document.PageReport.ConfigurationProvider);
            }
            catch (Exception inner)
            {
                errorHandler.HandleError(RdlxDocumentModelException.DrillthroughReportNotFoundOrFailed(drillthrough, inner));
                return null;
            }
        }


        /// <summary>
        /// Returns null for other hit-test types or when no hit area carries a tooltip.
        /// </summary>
        public string GetTooltipText(HitTestInfoBase hitTest)
        {
            var hit = hitTest as HitTestInfo;
            return hit?.GetTooltip();
        }

        private static string GetBookmarkNotFoundErrorMessage(string bookmarkLink)
        {
            return string.Format(Viewer.Common.Properties.Resources.Error_BookmarkNotFound, bookmarkLink);
        }

        /// <summary>
        /// Shared page with no items and empty paper info; GetItem always throws because no index
        /// is valid.
        /// </summary>
        private class EmptyPage : IPage
        {
            public static readonly EmptyPage Instance = new EmptyPage();

            private static readonly IPageItem[] EmptyArray = new IPageItem[0];

            private EmptyPage()
            {
            }

            public PaperInfo PaperInfo
            {
                get { return PaperInfo.Empty; }
            }
            public IList<IPageItem> GetItems()
            {
                return EmptyArray;
            }
            public IPageItem GetItem(int itemIndex)
            {
                throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Holds the interactive areas under a point; AcceptsEvents is set when any area has a real
        /// action or is a toggle or sort, and ShowTooltip when any has a tooltip. The list order
        /// from the page's hit test decides which area each getter returns.
        /// </summary>
        internal class HitTestInfo : HitTestInfoBase
        {
            private readonly List<QuaveRen.Rendering.Components.InteractiveArea> _actions;

            public HitTestInfo(List<QuaveRen.Rendering.Components.InteractiveArea> actions, System.Drawing.PointF point)
            {
                _actions = actions;
                AcceptsEvents = actions.Any(x =>
                {
                    if (x.Action != null && x.Action.ActionType != ActionType.None)
                    {
                        return true;
                    }

                    if (x.EventType == QuaveRen.Rendering.Components.InteractiveEventTypes.Toggle || x.EventType == QuaveRen.Rendering.Components.InteractiveEventTypes.Sorting)
                    {
                        return true;
                    }

                    return false;
                });
                Point = point;
                ShowTooltip = actions.Any(x => x.Tooltip != null);
            }

            public System.Drawing.PointF Point { get; private set; }

            public QuaveRen.Extensibility.Rendering.Components.IAction GetAction()
            {
                var result = _actions.FirstOrDefault(x => x.Action != null && x.Action.ActionType != ActionType.None);
                return result?.Action;
            }

            public ActionKey GetToggleOrSort()
            {
                var result = _actions.FirstOrDefault(x => x.EventType == QuaveRen.Rendering.Components.InteractiveEventTypes.Toggle
                    || x.EventType == QuaveRen.Rendering.Components.InteractiveEventTypes.Sorting);
                // Falls back to an empty key, which ProcessOnClick reads as no toggle or sort.
                return result?.ActionKey ?? (ActionKey)string.Empty;
            }

            public string GetTooltip()
            {
                var result = _actions.FirstOrDefault(x => x.Tooltip != null);
                return result?.Tooltip.Label;
            }
        }
        /// <summary>
        /// Builds exceptions with resource messages, keeping the original exception as the inner
        /// one.
        /// </summary>
        private class RdlxDocumentModelException
        {
            public static Exception DrillthroughReportParametersFailed(Exception inner)
            {
                return new Exception(Properties.Resources.DrillthroughReportParametersFailed, inner);
            }

            public static Exception DrillthroughReportNotFoundOrFailed(IDrillthrough drillthrough, Exception inner)
            {
                return new Exception(string.Format(Viewer.Common.Properties.Resources.DrillthroughReportNotFoundOrFailed, drillthrough.ReportName), inner);
            }
        }
    }
}
