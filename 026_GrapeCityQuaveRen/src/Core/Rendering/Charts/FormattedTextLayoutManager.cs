/*
 * Lays out HTML-formatted text for a report item. On the first Layout or Measure after Initialize,
 * the item's parsed HTML body becomes a measured LayoutBox2 stored on the item, or a red error
 * message when the markup cannot be used. Later calls wrap that block in FormattedTextRange
 * objects, which carry a BoxLayoutNode tree of progress and a horizontal window, and pass them to
 * FlowLayout. Measure continues from an earlier range in one of two ways: it advances a cloned
 * status tree vertically, or it slides the window right horizontally. Fixed page reports pin the
 * size to the item's own width and height.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.FormattedText;
using System.Diagnostics;
using System.Xml;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using LayoutDirection = GrapeCity.QuaveRen.Extensibility.Layout.LayoutDirection;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class FormattedTextLayoutManager : ILayoutManager
    {
        /// <summary>
        /// Set by Initialize. The cast there throws if the item is not a FormattedTextReportItem.
        /// </summary>
        private FormattedTextReportItem _reportItem;
        /// <summary>
        /// Stays false until a containing block is built, so the block is built once per Initialize
        /// by whichever of Layout or Measure runs first.
        /// </summary>
        private bool _isMeasured;

        #region Implementation of ILayoutManager
        LayoutCapabilities ILayoutManager.Capabilities => LayoutCapabilities.CanShrinkVertically | LayoutCapabilities.CanGrowVertically | LayoutCapabilities.CanSplitVertically | LayoutCapabilities.CanSplitHorizontally;

        /// <summary>
        /// Left unchanged when the item offers no Report service.
        /// </summary>
        private bool _isFixedPageReport;
        void ILayoutManager.Initialize(IReportItem forReportItem, ITargetDevice targetDevice)
        {
            if (forReportItem.GetService(typeof(Report)) is Report report)
            {
                _isFixedPageReport = report.IsFixedPageReport;
            }
            _reportItem = (FormattedTextReportItem)forReportItem;
            _isMeasured = false;
            _isFirstLayout = true;
        }
        /// <summary>
        /// Passed by reference into FlowLayout, which may change it between calls. Initialize sets
        /// it back to true.
        /// </summary>
        private bool _isFirstLayout = false;
        LayoutResult ILayoutManager.Layout(LayoutContext context)
        {
            if (!_isMeasured)
            {
                // For fixed page reports the build height is the item's height. Otherwise the
                // height is effectively unlimited.
                this.BuildContainingBlock(context.MetricsProvider, new SizeF(context.AvailableSize.Width, _isFixedPageReport ? _reportItem.Height.ToTwips() : int.MaxValue));
            }

            // A continued range is laid out within the space offered. Without one, a fresh range
            // over the whole block is laid out with no size limit.
            if (context.ContentRange is FormattedTextRange baseContentRange)
                return DoLayout(baseContentRange, context.LayoutDirection, new SizeF(context.AvailableSize.Width, context.AvailableSize.Height), true, _isFixedPageReport);

            var blockBox = CreateBlockState(_reportItem.ContainingBlock);
            baseContentRange = new FormattedTextRange((FormattedTextReportItem)_reportItem, blockBox, PointF.Empty);
            return DoLayout(baseContentRange, context.LayoutDirection, new SizeF(float.MaxValue, float.MaxValue), true, _isFixedPageReport);
        }

        LayoutResult ILayoutManager.Measure(LayoutContext context)
        {
            if (!_isMeasured)
            {
                // Unlike Layout, Measure always builds with the item's height, whatever the report
                // type.
                BuildContainingBlock(context.MetricsProvider, new SizeF(context.AvailableSize.Width, _reportItem.Height.ToTwips()));
            }

            FormattedTextRange baseContentRange;

            if (context.ContentRange is FormattedTextRange currentBaseRange)
            {
                if ((context.LayoutDirection & LayoutDirection.Horizontal) != 0)
                {
                    // A value of -1 marks a range with no horizontal window, so there is nothing
                    // further to the right.
                    if (currentBaseRange.HorizontalStart == -1f || currentBaseRange.HorizontalWidth == -1f)
                    {
                        return new LayoutResult(null, LayoutStatus.NoContent, SizeF.Empty);
                    }

                    float gapBetweenColumns = currentBaseRange.HorizontalWidth;
                    // The next window starts one unit after the previous one ends, unless the
                    // width was zero. Example: start 0 and width 500 give offsetX 501; with
                    // available width 500 and actual width 1200, 1001 < 1200, so the width is 500.
                    // The next call gives offsetX 1002; 1502 is not below 1200, so the width is
                    // 1200 - 1002 = 198.
                    float offsetX = currentBaseRange.HorizontalStart + gapBetweenColumns + (gapBetweenColumns == 0 ? 0 : 1);
                    float width = offsetX + context.AvailableSize.Width < currentBaseRange.ActualSize.Width ? context.AvailableSize.Width : currentBaseRange.ActualSize.Width - offsetX;
                    currentBaseRange = new FormattedTextRange(currentBaseRange.Range.ContinueRange(context), _reportItem, currentBaseRange.BoxStatus, currentBaseRange.Offset, offsetX, width, currentBaseRange.HasMoreVertical, currentBaseRange.ActualSize);
                    baseContentRange = currentBaseRange;
                }
                else
                {
                    // Cloning keeps the caller's range status untouched while the copy is advanced
                    // past what was already placed.
                    BoxLayoutNode statusClone = (BoxLayoutNode)currentBaseRange.BoxStatus.Clone();
                    AdvanceStatus(statusClone);
                    // A block with no content has status All, which becomes Complete here, so a
                    // second Measure returns NoContent.
                    if (statusClone.Status == BoxLayoutStatus.Complete)
                        return new LayoutResult(null, LayoutStatus.NoContent, SizeF.Empty);
                    baseContentRange = new FormattedTextRange(currentBaseRange.Range.ContinueRange(context), _reportItem, statusClone, PointF.Empty);
                }
            }
            else
            {
                var blockBox = CreateBlockState(_reportItem.ContainingBlock);
                baseContentRange = new FormattedTextRange((FormattedTextReportItem)_reportItem, blockBox, PointF.Empty);
            }
            // Passing false selects FlowLayout.LayoutContentRange rather than LayoutRange.
            return DoLayout(baseContentRange, context.LayoutDirection, new SizeF(context.AvailableSize.Width, context.AvailableSize.Height), false, _isFixedPageReport);
        }

        /// <summary>
        /// For fixed page reports, the item's width and height replace maxSize and the returned
        /// size unless both are zero, and the status is then forced to NoContent.
        /// </summary>
        private LayoutResult DoLayout(FormattedTextRange content, LayoutDirection direction, SizeF maxSize, bool layout, bool isFpl)
        {
            SizeF size;
            if (isFpl)
            {
                size = new SizeF(content.ReportItem.Width.ToTwips(), content.ReportItem.Height.ToTwips());
                if (!size.IsEmpty)
                    maxSize = size;
            }
            LayoutResult result = layout ? FlowLayout.LayoutRange(content, direction, maxSize, ref _isFirstLayout) : FlowLayout.LayoutContentRange(content, direction, maxSize, ref _isFirstLayout);
            if (isFpl)
            {
                size = new SizeF(content.ReportItem.Width.ToTwips(), content.ReportItem.Height.ToTwips());
                if (!size.IsEmpty)
                    return new LayoutResult(result.LayoutArea, result.ContentRange, LayoutStatus.NoContent, size);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Builds a progress tree that mirrors the block's container hierarchy. A null block yields
        /// a childless node already marked All.
        /// </summary>
        internal static BoxLayoutNode CreateBlockState(LayoutBox2 block)
        {
            if (block == null)
                return new BoxLayoutNode(0, 0, 0, BoxLayoutStatus.All);
            var blockState = new BoxLayoutNode(0, -1, block.SortedChildren.Count, BoxLayoutStatus.None);
            FillChildStates(block, blockState);
            return blockState;
        }

        /// <summary>
        /// Only containers that have children get a node, so a node's Children may hold fewer
        /// entries than the count it was created with.
        /// </summary>
        private static void FillChildStates(BoxContainer pagedBox, BoxLayoutNode flowStatus)
        {
            foreach (LayoutBox child in pagedBox.SortedChildren)
            {
                if (child is BoxContainer childBox)
                {
                    if (childBox.SortedChildren.Count > 0)
                    {
                        var childStatus = new BoxLayoutNode(0, -1, childBox.SortedChildren.Count, BoxLayoutStatus.None);
                        FillChildStates(childBox, childStatus);
                        flowStatus.Children.Add(childStatus);
                    }
                }
            }
        }

        /// <summary>
        /// None stays as it is, All becomes Complete and Complete is left alone. For other states,
        /// each child is advanced recursively, and then the node's start position is set to one
        /// past its end position.
        /// </summary>
        private static void AdvanceStatus(BoxLayoutNode boxStatus)
        {
            switch (boxStatus.Status)
            {
                case BoxLayoutStatus.None:
                    return;
                case BoxLayoutStatus.All:
                    boxStatus.Status = BoxLayoutStatus.Complete;
                    return;
            }
            if (boxStatus.Status == BoxLayoutStatus.Complete)
                return;
            if (boxStatus.HasChildren)
            {
                int num = 0;
                while (num < boxStatus.Children.Count)
                {
                    var child = boxStatus.Children[num];
                    AdvanceStatus(child);
                    if (child.Status == BoxLayoutStatus.Some || child.Status == BoxLayoutStatus.None)
                        boxStatus.StartPosition = Math.Min(boxStatus.StartPosition, num);
                    num++;
                }
            }
            boxStatus.StartPosition = boxStatus.EndPosition + 1;
        }

        /// <summary>
        /// Builds and measures the item's containing block from its HTML body at the given size.
        /// Empty HTML only logs an error and leaves the block as it was.
        /// </summary>
        private void BuildContainingBlock(ITextMetricsProvider metricsProvider, SizeF size)
        {
            try
            {
                if (string.IsNullOrEmpty(_reportItem.Html))
                {
                    var errorStr = "Invalid Html - source is null or empty.";
                    Trace.TraceError(errorStr);
                    _isMeasured = true;
                }
                else
                {
                    // ParsedHtml returns null when parsing threw an XmlException. The first catch
                    // below turns this into the generic error block.
                    if (_reportItem.ParsedHtml == null)
                    {
                        throw new FormattedTextException();
                    }
                    var htmlNode = ((HtmlDocument)_reportItem.ParsedHtml).GetBodyElement();
                    var masterDiscontinuousContainingBlock = new RootRange(size);
                    // The render context resolves fonts, measures with the given provider and
                    // takes images from the item's image locator service.
                    _reportItem.ContainingBlock = new LayoutBox2(htmlNode, masterDiscontinuousContainingBlock, new RenderContext2(new FontInfoResolver(), metricsProvider, (IImageLocatorService) _reportItem.GetService(typeof(IImageLocatorService))));
                    _reportItem.ContainingBlock.Measure(size);
                    _isMeasured = true;
                }
            }
            catch (FormattedTextException textException)
            {
                // FormattedTextException derives from XmlException, so its handler must stay ahead
                // of the XmlException one for the fixed message to be shown.
                Trace.TraceError("Invalid Html - " + textException);
                BuildErrorContainingBlock(metricsProvider, size, "<html><body><span style='color:red'>" + FormattedTextException.ErrorMessage + "</span></body></html>");
            }
            catch (EntityXmlException cssException)
            {
                Trace.TraceError("Invalid Html - " + cssException);
                BuildErrorContainingBlock(metricsProvider, size, "<html><body><span style='color:red'>" + FormattedTextException.ErrorMessage + "</span></body></html>");
            }
            catch (XmlException xmlException)
            {
                Trace.TraceError("Invalid Html - " + xmlException);
                // Only this handler shows the parser's own message, formatted through the
                // InvalidHTML resource.
                BuildErrorContainingBlock(metricsProvider, size, "<html><body><span style='color:red'>" + string.Format(GrapeCity.QuaveRen.Rendering.Properties.Resources.InvalidHTML, xmlException.Message) + "</span></body></html>");
            }
        }

        /// <summary>
        /// Replaces the block with one built from the given error markup. The body is found by
        /// local name, so any namespace matches. Exceptions from this markup are not caught here.
        /// </summary>
        private void BuildErrorContainingBlock(ITextMetricsProvider metricsProvider, SizeF size, string HTMLWithError)
        {
            HtmlDocument document = HtmlDocumentReader.FromString(HTMLWithError);
            document.ResourceLocator = _reportItem.GetService(typeof(ResourceLocator)) as ResourceLocator;
            var htmlNode = document.SelectSingleNode("//*[local-name()='body']") as StyledElement;
            var masterDiscontinuousContainingBlock = new RootRange(size);
            _reportItem.ContainingBlock = new LayoutBox2(htmlNode, masterDiscontinuousContainingBlock, new RenderContext2(new FontInfoResolver(), metricsProvider, (IImageLocatorService)_reportItem.GetService(typeof(IImageLocatorService))));
            _reportItem.ContainingBlock.Measure(size);
            _isMeasured = true;
        }
    }
}
