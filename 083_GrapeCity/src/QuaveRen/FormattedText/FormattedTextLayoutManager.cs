/*
 * Lays out a formatted-text item's HTML as a box tree for the paging engine. Initialize reads the
 * fixed-page flag and resets resources. When the item has a defined width and a non-empty size, it
 * also parses the HTML body into a ContainingBlock; otherwise Layout or Measure build it lazily
 * from the available size. Each content range carries a BoxStatus tree that mirrors the nested
 * boxes. Measure advances that tree for the next vertical page, or slides a horizontal window for
 * the next horizontal piece, then delegates to the static LayoutManager helpers. Fixed-page
 * reports clamp the size to the item's declared width and height.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.Versioning;

namespace GrapeCity.QuaveRen.FormattedText
{
    internal class FormattedTextLayoutManager : ILayoutManager
    {
        LayoutCapabilities ILayoutManager.Capabilities => LayoutCapabilities.ContentRanges | LayoutCapabilities.Horizontal |
                                              LayoutCapabilities.Vertical;

        private FormattedTextReportItem _formattedText;
        /// <summary>
        /// Guards one-time creation of the box tree; it is also set after empty HTML and after the
        /// error block is built, so creation is not retried.
        /// </summary>
        private bool _isReportItemCreated;
        /// <summary>
        /// True for fixed-page reports; MeasureContent then substitutes the item's declared size.
        /// </summary>
        private bool _fpl;

        void ILayoutManager.Initialize(IReportItem forReportItem, ITargetDevice targetDevice)
        {
            if (forReportItem.GetService(typeof(PageReport)) is PageReport report && report.Report != null)
            {
                _fpl = report.Report.IsFixedPageReport;
            }
            this._formattedText = (FormattedTextReportItem)forReportItem;
            this._isReportItemCreated = false;
            // Sets the shared static LayoutManager flag on every initialization, before any block
            // is built.
            LayoutManager.FirstPass = true;
            if (_formattedText != null)
            {
                ResourceProvider.Reset();
                SizeF size;
                // With an undefined width or an empty size, no block is built here; the first
                // Layout or Measure call builds it from its available size.
                if (!_formattedText.Width.IsUndefined)
                {
                    size = new SizeF(_formattedText.Width.ToTwips(), _formattedText.Height.ToTwips());
                    if (!size.IsEmpty)
                        CreateInitialBlock(size);
                }
            }
        }

        LayoutResult ILayoutManager.Layout(LayoutContext context)
        {
            if (!_isReportItemCreated)
            {
                CreateInitialBlock(new SizeF(context.AvailableSize.Width, context.AvailableSize.Height));
            }

            FormattedTextContentRange content;
            // A continued range is laid out within the given available size. A fresh range starts
            // from a new status tree with unbounded size.
            if (context.ContentRange is FormattedTextContentRange range)
            {
                content = range;
                return MeasureContent(content, context.LayoutDirection, new SizeF(context.AvailableSize.Width, context.AvailableSize.Height), true, _fpl);
            }

            var status = CreateInitialBoxStatus(_formattedText.ContainingBlock);
            content = new FormattedTextContentRange(_formattedText, status, PointF.Empty);
            return MeasureContent(content, context.LayoutDirection, new SizeF(float.MaxValue, float.MaxValue), true, _fpl);
        }

        LayoutResult ILayoutManager.Measure(LayoutContext context)
        {
            if (!_isReportItemCreated)
            {
                CreateInitialBlock(new SizeF(context.AvailableSize.Width, context.AvailableSize.Height));
            }

            var content = context.ContentRange as FormattedTextContentRange;
            if (content != null)
            {
                if ((context.LayoutDirection & LayoutDirection.Horizontal) != 0)
                {
                    // -1 marks a range with no horizontal position yet, so there is nothing to
                    // continue horizontally and an empty result is returned.
                    if (content.HorizontalStart == -1.0f || content.HorizontalWidth == -1.0f)
                        return new LayoutResult(null, LayoutStatus.None, default);//it means that previous vertical iteration didn't begin with this iteration

                    float start = content.HorizontalWidth;
                    // The next window starts one unit past the previous one, unless the previous
                    // width was 0. For example, start 0 and width 500 give 501; with 500 available
                    // and an actual width of 1200, 1001 < 1200, so the width is 500. Otherwise the
                    // width is whatever remains up to the actual width.
                    float horizontalStart = content.HorizontalStart + start + (start == 0 ? 0 : 1);

                    float width;
                    if (horizontalStart + context.AvailableSize.Width < content.HorizontalActualSize.Width)
                        width = context.AvailableSize.Width;
                    else
                        width = content.HorizontalActualSize.Width - horizontalStart;

                    var contentRange = content.StaticContentRange.ContinueRange(context);
                    content = new FormattedTextContentRange(contentRange, this._formattedText, content.BoxStatus, content.Offset, horizontalStart, width, content.HasMoreVertical, content.HorizontalActualSize);
                }
                else
                {
                    // The status is cloned so advancing it does not change the state held by the
                    // previous range.
                    var status = content.BoxStatus.Clone() as BoxStatus;
                    UpdateChildBoxStates(status);
                    // A Complete status means every box has been placed, so no further vertical
                    // page is produced.
                    if (status.LayoutStatus == BoxLayoutStatus.Complete)
                        return new LayoutResult(null, LayoutStatus.None, default);

                    var contentRange = content.StaticContentRange.ContinueRange(context);
                    content = new FormattedTextContentRange(contentRange, this._formattedText, status, PointF.Empty);
                }
            }
            else
            {
                var status = CreateInitialBoxStatus(this._formattedText.ContainingBlock);
                content = new FormattedTextContentRange(this._formattedText, status, PointF.Empty);
            }

            return MeasureContent(content, context.LayoutDirection, new SizeF(context.AvailableSize.Width, context.AvailableSize.Height), false, _fpl);
        }

        /// <summary>
        /// The layout flag picks LayoutContentRangeForPage or MeasureContentRangeForPage. For
        /// fixed-page reports with a non-empty declared size, that size is both the limit passed in
        /// and the size reported back, with status None.
        /// </summary>
        private static LayoutResult MeasureContent(FormattedTextContentRange content, LayoutDirection direction, SizeF maxSize, bool layout, bool isFpl)
        {
            if (isFpl)
            {
                var fplSize = new SizeF(content.FormattedText.Width.ToTwips(),
                    content.FormattedText.Height.ToTwips());
                if (!fplSize.IsEmpty)
                {
                    maxSize = fplSize;
                }
            }
            var result = layout ? LayoutManager.LayoutContentRangeForPage(content, direction, maxSize)
                : LayoutManager.MeasureContentRangeForPage(content, direction, maxSize);
            if (isFpl)
            {
                var fplSize = new SizeFEx(content.FormattedText.Width.ToTwips(),
                    content.FormattedText.Height.ToTwips());
                if (!fplSize.IsEmpty)
                    return new LayoutResult(result.LayoutArea, result.ContentRange, LayoutStatus.None, fplSize);
            }

            return result;
        }

        /// <summary>
        /// A missing block yields a status of All with no children, which UpdateChildBoxStates
        /// turns into Complete on the next Measure, ending paging. Otherwise the root status is
        /// built with the block's child count and filled recursively.
        /// </summary>
        internal static BoxStatus CreateInitialBoxStatus(GrapeCity.QuaveRen.FormattedText.Layout.Boxes.ContainingBlock block)
        {
            if (block == null)
            {
                return new BoxStatus(0, 0, 0, BoxLayoutStatus.All);
            }

            var boxStatus = new BoxStatus(0, -1, block.SortedChildren.Count, BoxLayoutStatus.None);
            AddChildBoxStates(block, boxStatus);
            return boxStatus;
        }

        /// <summary>
        /// Only paged children that have children of their own get a status entry, so ChildStates
        /// positions need not match SortedChildren positions.
        /// </summary>
        private static void AddChildBoxStates(IPaged pagedBox, BoxStatus flowStatus)
        {
            foreach (var b in pagedBox.SortedChildren)
            {
                if (b is IPaged && ((IPaged)b).SortedChildren.Count > 0)
                {
                    var boxStatus = new BoxStatus(0, -1, ((IPaged)b).SortedChildren.Count, BoxLayoutStatus.None);
                    AddChildBoxStates(b as IPaged, boxStatus);
                    flowStatus.ChildStates.Add(boxStatus);
                }
            }
        }

        /// <summary>
        /// All becomes Complete; None and Complete are left unchanged. Any other state recurses
        /// into its child states first.
        /// </summary>
        private static void UpdateChildBoxStates(BoxStatus boxStatus)
        {
            if (boxStatus.LayoutStatus == BoxLayoutStatus.All)
            {
                boxStatus.LayoutStatus = BoxLayoutStatus.Complete;
                return;
            }

            if ((boxStatus.LayoutStatus == BoxLayoutStatus.None) || (boxStatus.LayoutStatus == BoxLayoutStatus.Complete))
            {
                return;
            }

            if (boxStatus.HasChildren)
            {
                int i = 0;
                for (; i < boxStatus.ChildStates.Count; i++)
                {
                    BoxStatus childState = boxStatus.ChildStates[i];
                    UpdateChildBoxStates(childState);
                    if ((childState.LayoutStatus == BoxLayoutStatus.Some) || (childState.LayoutStatus == BoxLayoutStatus.None))
                    {
                        boxStatus.StartPosition = System.Math.Min(boxStatus.StartPosition, i);
                    }
                }
            }

            // Whatever the loop set, the start position ends one past the end position; for
            // example, an end of 3 gives a next start of 4.
            boxStatus.StartPosition = boxStatus.EndPosition + 1;
        }

        /// <summary>
        /// Empty HTML only traces an error and marks the item created, without building a block.
        /// Any parse or layout exception, including a missing body, is replaced by an error block
        /// showing the message in red.
        /// </summary>
        private void CreateInitialBlock(SizeF size)
        {
            try
            {
                if (string.IsNullOrEmpty(_formattedText.Html))
                {
                    DiagContext.FormattedText.TraceError("Invalid Html - source is null or empty.");
                    _isReportItemCreated = true;
                    return;
                }
                // Matching on local-name finds body whether or not the XHTML uses a namespace.
                const string xpath = "//*[local-name()='body']";
                var document = new CssXmlDocument();
                document.LoadXml(_formattedText.Html);
                var node = document.SelectSingleNode(xpath);
                if (node == null)
                {
                    DiagContext.FormattedText.TraceError(DdrResources.GetString(DdrResources.ResourceKey.HtmlBodyNodeNotFound));
                    throw new System.ArgumentException(DdrResources.GetString(DdrResources.ResourceKey.HtmlBodyNodeNotFound));
                }
                var element = node as CssXmlElement;
                var container = new InitialContainingBlock(size);
                _formattedText.ContainingBlock = new GrapeCity.QuaveRen.FormattedText.Layout.Boxes.ContainingBlock(element, container);
                _formattedText.ContainingBlock.Measure(_formattedText.FormattedTextContext, size);
                _isReportItemCreated = true;
            }
            catch (System.Exception e)
            {
                // The exception text is escaped so characters such as < or & do not break the
                // error document's XML.
                string messageHtml = "<html><body><p><span style='color:red'>" + DdrResources.GetString(DdrResources.ResourceKey.InvalidXHTML);
                CreateErrorBlock(size, messageHtml + System.Security.SecurityElement.Escape(e.Message) + "</span></p></body></html>");
            }
        }

        /// <summary>
        /// Builds and measures the block the same way as the normal path, but without a try; a
        /// failure here propagates to the Layout or Measure caller.
        /// </summary>
        private void CreateErrorBlock(SizeF size, string message)
        {
            const string xpath = "//*[local-name()='body']";
            var document = new CssXmlDocument();
            document.LoadXml(message);
            var node = document.SelectSingleNode(xpath);
            var element = node as CssXmlElement;
            var container = new InitialContainingBlock(size);
            _formattedText.ContainingBlock = new GrapeCity.QuaveRen.FormattedText.Layout.Boxes.ContainingBlock(element, container);
            _formattedText.ContainingBlock.Measure(_formattedText.FormattedTextContext, size);
            _isReportItemCreated = true;
        }
    }
}
