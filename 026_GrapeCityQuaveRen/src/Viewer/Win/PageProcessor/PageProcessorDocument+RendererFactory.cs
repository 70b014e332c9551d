/*
 * Shows the pages of a PageProcessorDocument, where each output page is a layout of several source
 * pages, each placed by its own transform from the document's layout strategy. The factory builds
 * a MultipageRenderer. That renderer wraps the source document's own renderer and an optional
 * annotation renderer in a closure that creates a PageViewImpl for each requested output page.
 * PageViewImpl draws each placed source page under a matrix built from that page's layout
 * transform, then its annotations and optional border, with a watermark drawn before or after all
 * pages. MappedPage lists the items of the placed source pages, with bounds moved into output-page
 * coordinates and item indexes remapped through the document's MapFromSource and FromTarget.
 */
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.Viewer.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;
namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Point = GrapeCity.Viewer.Common.Point;
    using Size = GrapeCity.Viewer.Common.Size;

    sealed partial class PageProcessorDocument
    {
        /// <summary>
        /// Tied to PageProcessorDocument through its DocumentRenderer attribute; both overloads end
        /// in a MultipageRenderer.
        /// </summary>
        class RendererFactory : IDocumentRendererFactory
        {

            /// <summary>
            /// Uses the screen as the default device.
            /// </summary>
            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
            {
                return Create(context, document, DeviceKind.Screen);
            }

            /// <summary>
            /// A null document passes the cast and is rejected by the check below with
            /// ArgumentException; a document of any other type fails at the cast itself.
            /// </summary>
            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
            {
                var multipageDocument = (PageProcessorDocument)document;
                if (multipageDocument == null)
                    throw new ArgumentException("Expected instance of PageProcessorDocument", "document");
                return new MultipageRenderer(context, multipageDocument, device);
            }
        }

        /// <summary>
        /// One output page seen as an IPage. Its paper size and orientation come from the layout
        /// strategy, and its items are rewrapped items of the source pages placed on it.
        /// </summary>
        class MappedPage : IPage
        {
            private readonly PageProcessorDocument _document;
            private readonly int _pageIndex;

            public MappedPage(PageProcessorDocument document, int pageIndex)
            {
                _document = document;
                _pageIndex = pageIndex;
            }

            /// <summary>
            /// The landscape flag is true only when the layout reports Landscape for this page
            /// index.
            /// </summary>
            public PaperInfo PaperInfo { get { return new PaperInfo(_document._layout.GetPageSize(_pageIndex), _document._layout.GetPageOrientation(_pageIndex) == Orientation.Landscape); } }

            /// <summary>
            /// A copy of a source text item that keeps the source text but carries the output-page
            /// item index and transformed bounds.
            /// </summary>
            private class MappedTextItem : TextItem
            {
                private readonly string _text;

                public MappedTextItem(int itemIndex, Rect bounds, string text)
                    : base(itemIndex, bounds)
                {
                    _text = text;
                }

                public override string Text
                {
                    get { return _text; }
                }
            }

            /// <summary>
            /// An image item with the output-page index and bounds that passes image creation, at
            /// any requested DPI, to the source item.
            /// </summary>
            private class MappedImageItem : IImageItem
            {
                private readonly int _itemIndex;
                private readonly Rect _bounds;
                private readonly IImageItem _source;


                public MappedImageItem(int itemIndex, Rect bounds, IImageItem source)
                {
                    _itemIndex = itemIndex;
                    _bounds = bounds;
                    _source = source;
                }
                public int ItemIndex { get { return _itemIndex; } }
                public Rect Bounds { get { return _bounds; } }
                public IDisposable GetImage(float dpiX, float dpiY)
                {
                    return _source.GetImage(dpiX, dpiY);
                }
            }

            /// <summary>
            /// Returns an empty read-only list when the source is not an IPageDocument. Otherwise
            /// it walks the layout slots of this page and drops slots whose page index is outside
            /// the source page count; while that count is null, the lifted comparison is false and
            /// no slot passes. For each remaining slot it fetches the source page and its
            /// transform, then flattens every item into a wrapped item with its index from
            /// MapFromSource and its bounds from TransformBounds. Items that are neither text nor
            /// image become null and are filtered out.
            /// </summary>
            public IList<IPageItem> GetItems()
            {
                var sourceDoc = _document.SourceDocument as IPageDocument;
                return sourceDoc == null
                    ? new List<IPageItem>().AsReadOnly()
                    : _document._layout.GetPageLayout(_pageIndex)
                    .Select(layoutItem => new { layoutItem, pageIndex = layoutItem.PageIndex })
                    .Where(b => b.pageIndex >= 0 && b.pageIndex < _document._sourceDocument.PageCount)
                    .Select(b => new { b, page = sourceDoc.GetPage(b.pageIndex) })
                    .Select(b => new { b, transform = _document._layout.GetTransform(b.b.pageIndex) })
                    .SelectMany(b => b.b.page.GetItems(), (b, pi) => new { b, pi })
                    .Select(b => new { b, targetItemIndex = _document.MapFromSource(b.b.b.b.pageIndex, b.pi.ItemIndex).Item2 })
                    .Select(b => new { b, bounds = TransformBounds(b.b.pi.Bounds, b.b.b.transform) })
                    .Select(b => WrapPageItem(b.b.b.pi, b.b.targetItemIndex, b.bounds))

                    .Where(item => item != null)
                    .ToList();
            }

            /// <summary>
            /// Maps the top-left and bottom-right corners and takes their union, so the result
            /// stays a normalized box even when the transform flips an axis. For example, corners
            /// mapped to (50,40) and (10,20) give a box at (10,20) with size 40 by 20.
            /// </summary>
            private static Rect TransformBounds(Rect itemBounds, ITransform matrix)
            {
                var p = matrix.Translate(itemBounds.Location);
                var p2 = matrix.Translate(itemBounds.Location + itemBounds.Size);
                var transformedBounds = Rect.Union(new Rect(p, Size.Empty), new Rect(p2, Size.Empty));
                return transformedBounds;
            }

            /// <summary>
            /// Only TextItem and IImageItem are rewrapped. Any other item yields null, which
            /// GetItems filters out and GetItem returns as is.
            /// </summary>
            private static IPageItem WrapPageItem(IPageItem item, int itemIndex, Rect transformedBounds)
            {
                var textItem = item as TextItem;
                if (textItem != null)
                    return new MappedTextItem(itemIndex, transformedBounds, textItem.Text);
                var imageItem = item as IImageItem;
                return imageItem != null
                        ? new MappedImageItem(itemIndex, transformedBounds, imageItem)
                        : null;
            }

            /// <summary>
            /// Reverses the mapping: FromTarget splits the output item index into the slot's source
            /// page and the source item index. The item is then fetched, its bounds are
            /// transformed, and it is rewrapped under the output index the caller passed in.
            /// </summary>
            public IPageItem GetItem(int itemIndex)
            {
                var sourceDocument = (IPageDocument)_document.SourceDocument;
                var reverseMapped = _document.FromTarget(_pageIndex, itemIndex);
                var sourcePageIndex = reverseMapped.Item1;
                var item = sourceDocument.GetPage(sourcePageIndex).GetItem(reverseMapped.Item2);
                var transform = _document._layout.GetTransform(sourcePageIndex);
                var transformedBounds = TransformBounds(item.Bounds, transform);
                var pageItem = WrapPageItem(item, itemIndex, transformedBounds);
                return pageItem;
            }
        }

        /// <summary>
        /// The constructor only captures the renderers and the layout; each RenderPage call builds
        /// a fresh PageViewImpl.
        /// </summary>
        sealed class MultipageRenderer : IDocumentRenderer
        {
            public MultipageRenderer(IApplicationContext context, PageProcessorDocument doc, DeviceKind device)
            {
                // The source renderer is made for the requested device, while annotations get
                // their own renderer, which may be null.
                var baseRenderer = context.CreateRenderer(doc.SourceDocument, device);
                var annoRenderer = CreateAnnoRenderer(doc.SourceDocument);
                var layoutStrategy = doc._layout;
                // Source indexes at or past the source page count render as null, and PageViewImpl
                // skips them. The count is read at call time, so source pages added later become
                // drawable.
                _renderPage = (pageIndex =>
                                   new PageViewImpl(layoutStrategy, pageIndex,
                                                    i =>
                                                    i < doc.SourceDocument.PageCount ? baseRenderer.RenderPage(i) : null,
                                                    i =>
                                                    i < doc.SourceDocument.PageCount && annoRenderer != null ? annoRenderer.RenderPage(i) : null,
                                                    doc.PrintBorders, doc._watermarkOptions));
            }

            /// <summary>
            /// Takes RDF annotations either straight from the document or one level deeper when the
            /// annotations document is RDLX. Returns null when neither applies.
            /// </summary>
            private static IDocumentRenderer CreateAnnoRenderer(DocumentModel documentModel)
            {
                RdfDocumentModel annoDocument = null;
                if (documentModel.AnnotationsDocument is RdfDocumentModel)
                {
                    annoDocument = (RdfDocumentModel)documentModel.AnnotationsDocument;
                }
                else if (documentModel.AnnotationsDocument is RdlxDocumentModel)
                {
                    annoDocument = (RdfDocumentModel)documentModel.AnnotationsDocument.AnnotationsDocument;
                }

                if (annoDocument == null)
                    return null;
                return RdfDocumentRenderer.CreateAnnoRenderer(annoDocument);
            }

            public PageView RenderPage(int pageIndex)
            {
                return _renderPage(pageIndex);
            }

            private readonly Func<int, PageView> _renderPage;
        }

        /// <summary>
        /// A paper-device page view that composes one output page on a GDI+ Graphics from the
        /// placed source pages.
        /// </summary>
        internal class PageViewImpl : GraphicsPageView
        {
            private readonly IPageLayoutStrategy _ls;
            private readonly bool _printBorders;
            private readonly int _pageIndex;
            private readonly Func<int, PageView> _renderPage;
            private readonly Func<int, PageView> _renderAnnotationPage;
            private readonly WatermarkOptions _watermarkOptions;

            public PageViewImpl(IPageLayoutStrategy ls, int pageIndex, Func<int, PageView> renderPage, Func<int, PageView> renderAnnotationPage, bool printBorders, WatermarkOptions watermarkOptions)
                : base(DeviceKind.Paper)
            {
                _ls = ls;
                _printBorders = printBorders;
                _pageIndex = pageIndex;
                _watermarkOptions = watermarkOptions;
                _renderPage = renderPage;
                _renderAnnotationPage = renderAnnotationPage;
            }

            /// <summary>
            /// Asks the layout for any page's orientation; the result is not tied to this view's
            /// page index.
            /// </summary>
            public Orientation GetPageOrientation(int pageIndex)
            {
                return _ls.GetPageOrientation(pageIndex);
            }

            public override Size Size
            {
                get { return _ls.GetPageSize(_pageIndex); }
            }

            /// <summary>
            /// Works in device units: a printer Graphics uses a factor of 100, and any other
            /// Graphics uses its DPI, so at 96 DPI a size of 8.5 by 11 becomes 816 by 1056. The
            /// incoming transform is saved and restored after each slot, so every slot's matrix
            /// builds on the original transform rather than on the previous slot's matrix.
            /// </summary>
            public override void Render(System.Drawing.Graphics graphics)
            {
                var factor = graphics.IsPrinter() ? new Size(100, 100) : new Size(graphics.DpiX, graphics.DpiY);
                var pageTransform = graphics.Transform;
                // A titled watermark with DrawOver false is drawn first, so the pages cover it.
                if (_watermarkOptions!=null && !string.IsNullOrEmpty(_watermarkOptions.Title) && !_watermarkOptions.DrawOver)
                {
                    DrawWatermark(_watermarkOptions, graphics, _ls.GetPageSize(_pageIndex).Scale(factor.Width, factor.Height));
                }
                foreach (var item in _ls.GetPageLayout(_pageIndex))
                {
                    // A slot whose renderer yields null or a non-GDI view is skipped and stays
                    // blank.
                    var gr = _renderPage(item.PageIndex) as IGraphicsRenderer;
                    if (gr == null)
                        continue;
                    // The slot matrix is applied first and the transform already on the Graphics
                    // after it (Append). This places the source page inside the output page before
                    // the outer transform applies.
                    var m = MatrixFrom(_ls.GetTransform(item.PageIndex), factor);
                    m.Multiply(pageTransform, MatrixOrder.Append);
                    graphics.Transform = m;

                    gr.Render(graphics);

                    // Annotations render under the same matrix, so they line up with their source
                    // page.
                    var anno = _renderAnnotationPage(item.PageIndex) as IGraphicsRenderer;
                    if(anno != null)
                        anno.Render(graphics);

                    if (_printBorders)
                    {
                        // The border uses the slot's page size scaled by the same factor and drawn
                        // in the slot's coordinate space; Rectangle.Ceiling rounds its values up
                        // to whole units.
                        var rect = (new Rect(Point.Empty, item.PageSize)).Scale(factor.Width, factor.Height).ToSystem();
                        graphics.DrawRectangle(Pens.Black, Rectangle.Ceiling(rect));
                    }
                    graphics.Transform = pageTransform;
                }

                // A titled watermark with DrawOver set is drawn last, on top of the pages.
                if (_watermarkOptions != null && !string.IsNullOrEmpty(_watermarkOptions.Title) && _watermarkOptions.DrawOver)
                {
                    DrawWatermark(_watermarkOptions, graphics, _ls.GetPageSize(_pageIndex).Scale(factor.Width, factor.Height));
                }
            }

            /// <summary>
            /// Draws the title centered in the page box, clipped to that box and rotated about the
            /// page center by 360 minus the angle. For example, an angle of 45 becomes a GDI+
            /// rotation of 315, so the text turns the other way from GDI+'s positive direction.
            /// </summary>
            private static void DrawWatermark(WatermarkOptions watermarkOptions, Graphics graphics, Size pageSize)
            {
                var sf = new StringFormat
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center
                };
                var pageTransform = graphics.Transform;
                var m2 = pageTransform.Clone();
                var center = (pageSize * 0.5).ToSystem().ToPointF();
                // Prepend applies the rotation in page space, before the existing transform, so
                // the center is given in page units.
                m2.RotateAt(360 - watermarkOptions.Angle, center, MatrixOrder.Prepend);
                graphics.SetClip(new RectangleF(System.Drawing.Point.Empty, pageSize.ToSystem()), CombineMode.Replace);
                graphics.Transform = m2;
                using (var brush = new SolidBrush(watermarkOptions.Color))
                {
                    graphics.DrawString(watermarkOptions.Title, watermarkOptions.Font, brush, new RectangleF(PointF.Empty,
                        pageSize.ToSystem()), sf);
                }
                graphics.Transform = pageTransform;
            }

            /// <summary>
            /// Recovers an affine matrix by probing the transform at (0,0), (1,0) and (0,1): the
            /// image of the origin gives the offset, and the differences give the linear part. Only
            /// the offset is scaled to device units. For example, an origin mapped to (2,1) at 96
            /// DPI gives an offset of (192,96), while a scale of 0.5 stays 0.5.
            /// </summary>
            private static Matrix MatrixFrom(ITransform transform, Size scaleOffset)
            {
                var p1 = transform.Translate(new Point(0, 0));
                var p2 = transform.Translate(new Point(1, 0));
                var p3 = transform.Translate(new Point(0, 1));
                var x = p1.X;
                var y = p1.Y;
                var a = p2.X - x;
                var b = p2.Y - y;
                var c = p3.X - x;
                var d = p3.Y - y;
                return new Matrix((float)a, (float)b, (float)c, (float)d, (float)(x * scaleOffset.Width), (float)(y * scaleOffset.Height));
            }
        }
    }
}
