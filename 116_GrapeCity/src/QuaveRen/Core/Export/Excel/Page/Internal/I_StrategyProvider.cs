/*
 * Picks, for each layout area of a page exported to Excel, one of a set of shared renderer
 * instances, and defines the step order those renderers follow. Selection first handles areas with
 * no report item, then filters by target device, then matches built-in item types. After that it
 * asks the injected factory whether it offers an image renderer for the item, and otherwise falls
 * back to a stub. RendererBase.Render draws before-content and hyperlink steps only for areas
 * without overflow and paints the background whenever a rendering area exists. Borders are
 * deferred to OnAfterChildrenRendered. ContainerRenderer fills in the background, border and
 * hyperlink steps from the area's style and action.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// The renderers are static fields shared by every selector instance, so each renderer gets all
    /// per-call data through the parameters of Render and OnAfterChildrenRendered.
    /// </summary>
    internal class ReportItemRendererSelector : IRendererFactory
    {
        private static readonly IRenderer _invisibleRenderer = new PlaceholderRenderer();
        private static readonly IRenderer _stubRenderer = new StubRenderer();
        private static readonly IRenderer _lineRenderer = new LineRenderer();
        private static readonly IRenderer _textRenderer = new CellRenderer();
        private static readonly IRenderer _imageRenderer = new ImageRenderer();
        private static readonly IRenderer _containerRenderer = new ContainerRenderer();
        private static readonly IRenderer _imageRenderableRenderer = new ImageRenderableRenderer();
        private readonly IRenderersFactory _renderersFactory;
        private readonly TargetDeviceKind _settingsTarget;

        public ReportItemRendererSelector(IRenderersFactory renderersFactory, TargetDeviceKind settingsTarget)
        {
            _renderersFactory = renderersFactory;
            _settingsTarget = settingsTarget;
        }

        public IRenderer GetRenderer(ILayoutArea area)
        {
            return SelectRenderer(area, _renderersFactory, _settingsTarget);
        }

        /// <summary>
        /// An area with no report item never reaches the visibility check: a layout section gets
        /// the container renderer, anything else gets the stub.
        /// </summary>
        private IRenderer SelectRenderer(ILayoutArea area, IRenderersFactory renderersFactory, TargetDeviceKind target)
        {
            var reportItem = area.ReportItem;
            if (reportItem == null)
            {
                return area is ILayoutSection ? _containerRenderer : _stubRenderer;
            }

            // Items whose TargetDevice does not match the configured target get the placeholder
            // renderer instead of the renderer for their type.
            if (!GrapeCity.QuaveRen.Layout.LayersUtils.IsVisible(reportItem.TargetDevice, target))
            {
                return _invisibleRenderer;
            }

            // Built-in types take precedence, so a text item is never offered to the factory. When
            // neither lookup matches, the stub is returned, so the result is never null.
            return GetBuiltInRenderer(reportItem) ?? GetCustomRenderer(reportItem, renderersFactory) ?? _stubRenderer;
        }

        /// <summary>
        /// The type checks run in order, so an item implementing both ITextItem and
        /// IReportItemContainer gets the text renderer.
        /// </summary>
        private IRenderer GetBuiltInRenderer(IReportItem reportItem)
        {
            if (reportItem is ITextItem)
            {
                return _textRenderer;
            }
            if (reportItem is ILine)
            {
                return _lineRenderer;
            }

            if (reportItem is IImage)
            {
                return _imageRenderer;
            }

            if (reportItem is IReportItemContainer ||
                reportItem is IFixedPage ||
                reportItem is Extensibility.Rendering.Components.Table.ITable ||
                reportItem is IList ||
                reportItem is Extensibility.Rendering.Components.Matrix.IMatrix ||
                reportItem is IBandedList ||
                reportItem is ISubreport ||
                reportItem is IShape ||
                reportItem is Extensibility.Rendering.Components.Tablix.ITablix)
            {
                return _containerRenderer;
            }

            return null;
        }

        /// <summary>
        /// Only whether the factory returns a non-null IImageRenderer matters. The returned object
        /// is discarded and the shared ImageRenderableRenderer is used.
        /// </summary>
        private IRenderer GetCustomRenderer(IReportItem reportItem, IRenderersFactory renderersFactory)
        {
            if (reportItem != null)
            {
                if (renderersFactory.GetRenderer<IImageRenderer>(reportItem) != null)
                {
                    return _imageRenderableRenderer;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares by identity and hashes with RuntimeHelpers.GetHashCode, so objects that
        /// override Equals or GetHashCode are still told apart by reference.
        /// </summary>
        private class ReferenceComparer<T> : IEqualityComparer<T>
            where T : class
        {
            public bool Equals(T x, T y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(T obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }

    internal abstract class RendererBase : IRenderer
    {
        public void Render(ExportContext context, PageMapState sheetContext, ILayoutArea layoutArea)
        {
            // A null rendering area means this layout area has no cells on the current sheet, so
            // nothing is drawn.
            ICellOverflowInfo page = sheetContext.GetRenderingArea(layoutArea);
            if (page == null)
            {
                return;
            }

            // For an overflowed portion (HasOverflow) only the background is painted; the
            // before-content and hyperlink steps are skipped.
            if (!page.HasOverflow)
            {
                RenderBeforeContent(context, sheetContext, page, layoutArea);
            }

            RenderBackground(context, sheetContext, page, layoutArea);
            if (!page.HasOverflow)
            {
                RenderHyperlink(context, sheetContext, page, layoutArea);
            }
        }

        /// <summary>
        /// Borders are applied here rather than in Render. It re-queries the rendering area and
        /// returns early on null, just as Render does.
        /// </summary>
        public void OnAfterChildrenRendered(ExportContext context, PageMapState sheetContext, ILayoutArea layoutArea)
        {
            ICellOverflowInfo page = sheetContext.GetRenderingArea(layoutArea);
            if (page == null)
            {
                return;
            }

            RenderBorders(context, sheetContext, page, layoutArea);
        }

        /// <summary>
        /// The default hooks do nothing; subclasses override only the steps they need.
        /// </summary>
        protected virtual void RenderBeforeContent(ExportContext context, PageMapState sheetContext, ICellOverflowInfo page, ILayoutArea layoutArea)
        {
        }

        protected virtual void RenderBackground(ExportContext context, PageMapState sheetContext, ICellOverflowInfo page, ILayoutArea layoutArea)
        {
        }

        protected virtual void RenderBorders(ExportContext context, PageMapState sheetContext, ICellOverflowInfo page, ILayoutArea layoutArea)
        {
        }

        protected virtual void RenderHyperlink(ExportContext context, PageMapState sheetContext, ICellOverflowInfo page, ILayoutArea layoutArea)
        {
        }
    }

    internal class ContainerRenderer : RendererBase
    {
        protected override void RenderBackground(ExportContext context, PageMapState sheetContext, ICellOverflowInfo page, ILayoutArea layoutArea)
        {
            var style = GrapeCity.QuaveRen.Rendering.Components.LayoutAreaExtensionsPublic.GetStyle(layoutArea);
            var range = page.Range;
            if (style == null)
            {
                return;
            }

            // A missing or empty BackgroundColor becomes Transparent, which is still written to
            // the range rather than leaving it untouched.
            var backgroundColor = string.IsNullOrEmpty(style.BackgroundColor) ?
                System.Drawing.Color.Transparent :
                GrapeCity.QuaveRen.Rendering.Tools.ColorExtension.ToColor(style.BackgroundColor);

            range.SetBackgroundColor(backgroundColor);
        }

        protected override void RenderBorders(ExportContext context, PageMapState sheetContext, ICellOverflowInfo page, ILayoutArea layoutArea)
        {
            var style = GrapeCity.QuaveRen.Rendering.Components.LayoutAreaExtensionsPublic.GetStyle(layoutArea);
            var range = page.Range;
            if (style == null)
            {
                return;
            }

            // Areas whose report item is IListContent get no borders from this renderer.
            if (!(layoutArea.ReportItem is IListContent))
            {
                // Passes the vertical and horizontal overflow flags and the right-to-left setting
                // on to the border helper.
                ReportItemHelper.RenderPartialBorders(layoutArea, style, range, page.HasOverflowVertical, page.HasOverflowHorizontal, context.Settings.RightToLeft);
            }
        }

        protected override void RenderHyperlink(ExportContext context, PageMapState sheetContext, ICellOverflowInfo page, ILayoutArea layoutArea)
        {
            if (page.Range == null)
            {
                return;
            }

            var action = layoutArea.ReportItem?.Action;
            if (action == null)
            {
                return;
            }

            // Only HyperLink actions become links, with the range's current text as the display
            // text; other action types are ignored.
            if (action.ActionType == ActionType.HyperLink)
            {
                var url = action.HyperLink;
                page.Range.AddHyperlink(url, page.Range.Text);
            }
        }
    }
}
