/*
 * Lays out and draws report items whose content is HTML-formatted text. On the first Layout or
 * Measure call, the layout manager builds a ContainingBlock from the item's parsed HTML; markup
 * that cannot be used is replaced by a block showing a red message. Content is then paged through
 * FormattedTextContentRange objects, each carrying a tree of BoxStatus records for the nested
 * boxes. Vertical continuation clones and advances that tree, while horizontal continuation moves
 * a start offset across the measured width. The renderer draws each resulting area's frame, then
 * clips and translates the canvas so the ContainingBlock draws only the slice that range covers.
 */
using System;
using System.Drawing;
using System.Xml;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.SgmlReader;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText;
using GrapeCity.QuaveRen.Rendering.Properties;

namespace GrapeCity.QuaveRen.FormattedText
{
    /// <summary>
    /// Stateless renderer for formatted-text areas; the private constructor leaves the shared
    /// Instance as the only object of this type.
    /// </summary>
    internal sealed class FormattedTextGraphicalRenderer : IGraphicsRenderer
    {
        public static readonly FormattedTextGraphicalRenderer Instance = new FormattedTextGraphicalRenderer();

        private FormattedTextGraphicalRenderer()
        {
        }

        #region Implementation of IGraphicsRenderer

        /// <summary>
        /// Areas whose content range is not a FormattedTextContentRange are skipped entirely, so
        /// not even their frame is drawn.
        /// </summary>
        void IGraphicsRenderer.Render(GraphicsRenderContext context, ILayoutArea area)
        {
            if (!(area.ContentRange is FormattedTextContentRange ftContentRange))
            {
                return;
            }

            // Backgrounds follow the context flag, but borders are drawn only when the context
            // asks for them and the area's parent is not an LRow.
            GraphicalUtils.RenderFrame(context, area, context.DoBackground,
                !(area.Parent is GrapeCity.QuaveRen.Layout.LRow) && context.DoBorders);
            RenderContent(context, ftContentRange, new RectangleF(area.Left, area.Top, area.Width, area.Height));
            // The map is filled only when the list exists and is still empty; a null list or one
            // that already holds entries is left alone.
            if (area.InteractivityAreas != null && area.InteractivityAreas.Count == 0)
            {
                ftContentRange.FormattedText.ContainingBlock?.FillInteractivityMap(ftContentRange.FormattedText as IHasActionsMap, area, PointF.Empty);
            }
        }

        /// <summary>
        /// All canvas changes sit between PushState and PopState, so the clip and translation made
        /// here do not carry over to later drawing.
        /// </summary>
        private static void RenderContent(GraphicsRenderContext context, FormattedTextContentRange ftContentRange,
            RectangleF bounds)
        {
            context.Canvas.PushState();

            if (ftContentRange != null)
            {
                // Clipping to the area cuts off any part of the block that belongs to another page
                // or another horizontal slice.
                context.Canvas.IntersectClip(bounds);
                // Prepend applies the shift in the area's local coordinates; e.g. an area at (100,
                // 200) with Offset (0, -300) translates by (100, -100), so the block's point (0,
                // 300) lands on the area's top-left corner.
                context.Canvas.Transform = context.Canvas.Transform.Translate(ftContentRange.Offset.X + bounds.Left,
                    ftContentRange.Offset.Y + bounds.Top, MatrixOrderEx.Prepend);

                // For horizontally split content this moves the slice that begins at
                // HorizontalStart to the area's left edge; a start of 0 or -1 adds no shift.
                if (ftContentRange.HorizontalStart > 0L)
                {
                    context.Canvas.Transform = context.Canvas.Transform.Translate(-ftContentRange.HorizontalStart, 0, MatrixOrderEx.Prepend);
                }

                // When no block was built, only the frame drawn earlier appears.
                ftContentRange.FormattedText.ContainingBlock?.Draw(context, ftContentRange);

            }

            context.Canvas.PopState();
        }

        #endregion
    }

    /// <summary>
    /// Keeps one formatted-text item, whether its block has been built, whether the report is
    /// fixed-page, and the first-pass flag that the page layout helpers receive by reference.
    /// </summary>
    internal class FormattedTextLayoutManager : ILayoutManager
    {
        private IFormattedTextContentRangeItem _formattedText;
        /// <summary>
        /// Set once the block is built or the HTML is empty; it stays false when an exception other
        /// than the three caught kinds escapes, so the next call tries again.
        /// </summary>
        private bool _isReportItemCreated;
        private bool _fpl;
        /// <summary>
        /// Passed by ref to the LayoutManager page methods, which may change it; Initialize sets it
        /// back to true.
        /// </summary>
        private bool _firstPass;
        public FormattedTextLayoutManager()
        {

        }

        internal FormattedTextLayoutManager(IFormattedTextContentRangeItem formattedText)
        {
            _formattedText = formattedText;
            _firstPass = true;
        }

        #region Implementation of ILayoutManager

        /// <summary>
        /// Vertical shrink, growth and splitting are allowed, plus horizontal splitting, but not
        /// horizontal growth.
        /// </summary>
        LayoutCapabilities ILayoutManager.Capabilities => LayoutCapabilities.CanShrinkVertically |
                                                          LayoutCapabilities.CanGrowVertically | LayoutCapabilities.CanSplitVertically | LayoutCapabilities.CanSplitHorizontally;

        /// <summary>
        /// _fpl is changed only when the item provides a Report service and otherwise keeps its
        /// previous value; the cast throws if the item is not an IFormattedTextContentRangeItem.
        /// </summary>
        void ILayoutManager.Initialize(IReportItem forReportItem, ITargetDevice targetDevice)
        {
            Report report = forReportItem.GetService(typeof(Report)) as Report;
            if (report != null)
            {
                _fpl = report.IsFixedPageReport;
            }

            _formattedText = (IFormattedTextContentRangeItem)forReportItem;
            _isReportItemCreated = false;
            _firstPass = true;
        }

        /// <summary>
        /// Builds the block if needed, then lays out the given range; with no range, a fresh one is
        /// made from an initial BoxStatus and laid out against float.MaxValue in both directions.
        /// </summary>
        LayoutResult ILayoutManager.Layout(LayoutContext context)
        {
            if (!_isReportItemCreated)
            {
                if (_formattedText is FormattedTextReportItem formattedText)
                {
                    // In fixed-page reports the block is measured against the item's own height in
                    // twips; otherwise the height is int.MaxValue, so the text is not limited
                    // vertically.
                    CreateInitialBlock(formattedText, context.MetricsProvider,
                        new SizeF(context.AvailableSize.Width, _fpl ? _formattedText.Height.ToTwips() : int.MaxValue), out _isReportItemCreated);
                }
            }

            if (context.ContentRange is FormattedTextContentRange content)
            {
                return MeasureContent(content, context.LayoutDirection, new SizeF(context.AvailableSize.Width, context.AvailableSize.Height), true, _fpl);
            }

            var newBoxStatus = CreateInitialBoxStatus(_formattedText.ContainingBlock);
            content = new FormattedTextContentRange(_formattedText, newBoxStatus, PointF.Empty,
                LayoutStatus.Error, SizeF.Empty, PointF.Empty);
            return MeasureContent(content, context.LayoutDirection, new SizeF(float.MaxValue, float.MaxValue), true, _fpl);
        }

        /// <summary>
        /// Unlike Layout, this always builds the block with the item's height, and an existing
        /// range is first advanced past what the previous page held.
        /// </summary>
        LayoutResult ILayoutManager.Measure(LayoutContext context)
        {
            if (!_isReportItemCreated)
            {
                if (_formattedText is FormattedTextReportItem formattedText)
                {
                    CreateInitialBlock(formattedText, context.MetricsProvider,
                        new SizeF(context.AvailableSize.Width, _formattedText.Height.ToTwips()), out _isReportItemCreated);
                }
            }

            var content = context.ContentRange as FormattedTextContentRange;
            if (content != null)
            {
                if ((context.LayoutDirection & LayoutDirection.Horizontal) != 0)
                {
                    // A value of -1 in either field means no horizontal slice has been set up, so
                    // the range cannot be continued sideways.
                    if (content.HorizontalStart == -1 || content.HorizontalWidth == -1)
                    {
                        return new LayoutResult(null, LayoutStatus.Error, new SizeF());
                    }

                    var leftHorizontalWidth = content.HorizontalWidth;
                    // The next slice starts one past the last one; e.g. start 0 and width 500 give
                    // 501, while a width of 0 keeps the start unchanged.
                    var horizontalStart = content.HorizontalStart + leftHorizontalWidth + (leftHorizontalWidth == 0 ? 0 : 1);
                    // The full available width is taken unless it would pass the measured width;
                    // e.g. start 501, available 400 and actual 1200 give 400, but start 901 gives
                    // the remaining 299.
                    var horizontalWidth = horizontalStart + context.AvailableSize.Width < content.HorizontalActualSize.Width
                        ? context.AvailableSize.Width : content.HorizontalActualSize.Width - horizontalStart;
                    leftHorizontalWidth = horizontalWidth;
                    content = new FormattedTextContentRange(content.StaticContentRange.ContinueRange(context),
                        _formattedText,
                        content.BoxStatus, content.Offset, content.Status, content.HorizontalActualSize,
                        content.BottomRight, horizontalStart, leftHorizontalWidth, content.HasMoreVertical);
                }
                else
                {
                    // The advance is applied to a clone rather than to the status object that
                    // belongs to the earlier range.
                    var newContentBoxStatus = (BoxStatus) content.BoxStatus.Clone();
                    UpdateChildBoxStates(newContentBoxStatus);
                    // Complete after advancing means nothing remains, so an Error result with no
                    // area ends the continuation.
                    if (newContentBoxStatus.LayoutStatus == BoxLayoutStatus.Complete)
                    {
                        return new LayoutResult(null, LayoutStatus.Error, new SizeF());
                    }

                    content = new FormattedTextContentRange(content.StaticContentRange.ContinueRange(context), _formattedText,
                        newContentBoxStatus, PointF.Empty, content.Status, content.HorizontalActualSize,
                        content.BottomRight);

                }
            }
            else
            {
                // First page: the status tree is built fresh from the block.
                var newBoxStatus = CreateInitialBoxStatus(_formattedText.ContainingBlock);
                content = new FormattedTextContentRange(_formattedText, newBoxStatus, PointF.Empty,
                    LayoutStatus.Error, SizeF.Empty, PointF.Empty);
            }

            return MeasureContent(content, context.LayoutDirection, new SizeF(context.AvailableSize.Width, context.AvailableSize.Height), false, _fpl);
        }

        /// <summary>
        /// In fixed-page mode the item's fixed size replaces maxSize unless both dimensions are
        /// zero (SizeF.IsEmpty), and the returned result then carries that size and
        /// LayoutStatus.Error whatever the helper produced.
        /// </summary>
        private LayoutResult MeasureContent(FormattedTextContentRange content, LayoutDirection direction,
            SizeF maxSize, bool layout, bool isFpl)
        {
            if(isFpl)
            {
                var maxFixedSize = new SizeF(content.FormattedText.Width.ToTwips(), content.FormattedText.Height.ToTwips());
                if(!maxFixedSize.IsEmpty)
                {
                    maxSize = maxFixedSize;
                }
            }

            // Layout calls pass true to use LayoutContentRangeForPage, and Measure calls pass
            // false to use MeasureContentRangeForPage; both share _firstPass by reference.
            LayoutResult result =  layout
                ? Layout.LayoutManager.LayoutContentRangeForPage(content, direction, maxSize, ref _firstPass)
            : Layout.LayoutManager.MeasureContentRangeForPage(content, direction, maxSize, ref _firstPass);

            if (isFpl)
            {
                var size = new SizeF(content.FormattedText.Width.ToTwips(), content.FormattedText.Height.ToTwips());
                return size.IsEmpty ? result : new LayoutResult(result.LayoutArea, result.ContentRange, LayoutStatus.Error, size);
            }

            return result;
        }

        /// <summary>
        /// A null block gives a childless status that is already All; otherwise the root gets the
        /// arguments 0, -1 and the block's child count, with nested states added beneath it.
        /// </summary>
        internal static BoxStatus CreateInitialBoxStatus(ContainingBlock block)
        {
            if (block == null)
            {
                return new BoxStatus(0, 0, 0, BoxLayoutStatus.All);
            }

            var newBoxStatus = new BoxStatus(0, -1, block.SortedChildren.Count, BoxLayoutStatus.None);
            AddChildBoxStates(block, newBoxStatus);
            return newBoxStatus;
        }

        /// <summary>
        /// Only children that are IPaged and have children of their own get a state, so ChildStates
        /// can be shorter than SortedChildren and its indexes need not line up with it.
        /// </summary>
        private static void AddChildBoxStates(IPaged pagedBox, BoxStatus flowStatus)
        {
            foreach (var box in pagedBox.SortedChildren)
            {
                if (box is IPaged && ((IPaged)box).SortedChildren.Count > 0)
                {
                    var newBoxStatus = new BoxStatus(0, -1, ((IPaged)box).SortedChildren.Count, BoxLayoutStatus.None);
                    AddChildBoxStates(box as IPaged, newBoxStatus);
                    flowStatus.ChildStates.Add(newBoxStatus);
                }
            }
        }

        /// <summary>
        /// Moves a status one step on: All becomes Complete, None and Complete stay as they are,
        /// and any other state is handled by recursing into each child first.
        /// </summary>
        internal static void UpdateChildBoxStates(BoxStatus boxStatus)
        {
            if (boxStatus.LayoutStatus == BoxLayoutStatus.All)
            {
                boxStatus.LayoutStatus = BoxLayoutStatus.Complete;
            }
            else if (boxStatus.LayoutStatus != BoxLayoutStatus.None && boxStatus.LayoutStatus != BoxLayoutStatus.Complete)
            {
                if (boxStatus.HasChildren)
                {
                    for (var i = 0; i < boxStatus.ChildStates.Count; i++)
                    {
                        var childStatus = boxStatus.ChildStates[i];
                        UpdateChildBoxStates(childStatus);

                        if (childStatus.LayoutStatus == BoxLayoutStatus.Some || childStatus.LayoutStatus == BoxLayoutStatus.None)
                        {
                            boxStatus.StartPosition = Math.Min(boxStatus.StartPosition, i);
                        }
                    }
                }

                boxStatus.StartPosition = boxStatus.EndPosition + 1;
            }
        }
        #endregion

        /// <summary>
        /// Builds formattedText.ContainingBlock from the parsed HTML and measures it at size. Empty
        /// HTML sets the flag without building a block. A missing parse result, an SGML error or an
        /// XML error each leads to a block holding a red message instead, and the XML case adds the
        /// parser's own text through Resources.InvalidHTML.
        /// </summary>
        private static void CreateInitialBlock(FormattedTextReportItem formattedText,
            ITextMetricsProvider metricsProvider, SizeF size, out bool isReportItemCreated)
        {
            isReportItemCreated = false;
            try
            {
                if (string.IsNullOrEmpty(formattedText.Html))
                {
                    isReportItemCreated = true;
                    return;
                }

                if(formattedText.ParsedHtml == null)
                {
                    // Thrown so that the first catch below swaps in the standard error text.
                    throw new FormattedTextException();
                }

                // The cast throws InvalidCastException if the parsed document is not a
                // CssXmlDocument, and that exception is not caught here.
                var body = ((CssXmlDocument) formattedText.ParsedHtml).GetBody();
                var initialContainingBlock = new InitialContainingBlock(size);
                formattedText.ContainingBlock = new ContainingBlock(body,
                    initialContainingBlock, new CreateBoxContext(new ResourceProvider(), metricsProvider, (IImageLocatorService)formattedText.GetService(typeof(IImageLocatorService))));

                // The block is measured at once, so it already has its sizes when the first range
                // is laid out.
                formattedText.ContainingBlock.Measure(size);
                isReportItemCreated = true;
            }
            catch (FormattedTextException)
            {
                CreateErrorBlock(formattedText, metricsProvider, size,
                    "<html><body><span style='color:red'>" + FormattedTextException.ErrorMessage +
                    "</span></body></html>", out isReportItemCreated);
            }
            catch (SgmlParseException)
            {
                CreateErrorBlock(formattedText, metricsProvider, size,
                    "<html><body><span style='color:red'>" + FormattedTextException.ErrorMessage +
                    "</span></body></html>", out isReportItemCreated);
            }
            catch(XmlException ex)
            {
                CreateErrorBlock(formattedText, metricsProvider, size,
                    "<html><body><span style='color:red'>" + string.Format(Resources.InvalidHTML, ex.Message) +
                    "</span></body></html>", out isReportItemCreated);
            }
        }

        /// <summary>
        /// Same construction as the normal path, but the source is a fixed HTML string loaded
        /// through DocumentLoader, with the ResourceLocator service attached; the body is found by
        /// local name whatever its namespace, and exceptions raised here propagate.
        /// </summary>
        private static void CreateErrorBlock(FormattedTextReportItem formattedText,
            ITextMetricsProvider metricsProvider, SizeF size, string HTMLWithError, out bool isReportItemCreated)
        {
            var errorBlock = DocumentLoader.FromString(HTMLWithError);
            errorBlock.ResourceLocator = formattedText.GetService(typeof(ResourceLocator)) as ResourceLocator;
            var body = errorBlock.SelectSingleNode("//*[local-name()='body']") as CssXmlElement;
            var initialContainingBlock = new InitialContainingBlock(size);
            formattedText.ContainingBlock = new ContainingBlock(body,
                initialContainingBlock, new CreateBoxContext(new ResourceProvider(), metricsProvider, (IImageLocatorService)formattedText.GetService(typeof(IImageLocatorService))));

            formattedText.ContainingBlock.Measure(size);
            isReportItemCreated = true;
        }
    }
}
