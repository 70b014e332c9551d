/*
 * Exposes one laid-out report page to the viewer as a flat, indexed list of text and image items,
 * plus a paper size. The layout areas of the header, body and footer are walked depth first down
 * to their leaves and filtered for hidden or off-screen items. The remaining areas are wrapped as
 * page items, and the list is built on first request and cached. The paper size is the page's twip
 * size converted to inches, plus the margins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Viewer.Common;
using static GrapeCity.Viewer.Common.Model.DocumentModel;
using IPage = GrapeCity.Viewer.Common.Model.DocumentModel.IPage;
using TargetDeviceKind = GrapeCity.QuaveRen.Extensibility.Rendering.Components.TargetDeviceKind;
using PaperOrientation = GrapeCity.QuaveRen.Extensibility.Rendering.Components.PaperOrientation;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    internal sealed class RdlxPage : IPage
    {
        /// <summary>
        /// 1440 twips make an inch. RdlxPageView uses the same constant to turn device offsets into
        /// twips.
        /// </summary>
        public const double TwipsPerInch = 1440.0;

        public RdlxPage(ILayoutPage page, IRenderersFactory renderersFactory = null)
        {
            if (page == null) throw new ArgumentNullException("page");

            _page = page;
            _renderersFactory = renderersFactory;
        }

        /// <summary>
        /// Report page margins
        /// </summary>
        public Margin Margins { get; set; }

        /// <summary>
        /// Yields only leaf areas, depth first; an area with null or empty Children is itself a
        /// leaf. With reversed set, the children at each level are walked from last to first.
        /// </summary>
        private static IEnumerable<ILayoutArea> Recursive(IEnumerable<ILayoutArea> children, bool reversed)
        {
            IEnumerable<ILayoutArea> tree = reversed ? children.Reverse() : children;
            foreach (var child in tree)
            {
                if (child.Children != null && child.Children.Any())
                {
                    foreach (var ch1 in Recursive(child.Children, reversed))
                    {
                        yield return ch1;
                    }
                }
                else {
                    yield return child;
                }
            }
        }

        public IList<IPageItem> GetItems()
        {
            // Built once. The header, body and footer are added in that order, and each call
            // starts at items.Count, so indices run on across sections: two header items take 0
            // and 1, and the first body item gets 2.
            if (_pageItems == null)
            {
                var items = new List<IPageItem>();
                if (_page.Header != null && _page.Header.Children != null)
                {
                    IReadOnlyList<ILayoutArea> headerChildren = _page.Header.Children;
                    items.AddRange(GetPageItems(items.Count, headerChildren));
                }
                if (_page.BodyArea != null && _page.BodyArea.Children != null)
                {
                    IReadOnlyList<ILayoutArea> children = _page.BodyArea.Children;
                    items.AddRange(GetPageItems(items.Count, children));
                }
                if (_page.Footer != null && _page.Footer.Children != null)
                {
                    IReadOnlyList<ILayoutArea> footerChildren = _page.Footer.Children;
                    items.AddRange(GetPageItems(items.Count, footerChildren));
                }
                _pageItems = items;
            }

            return _pageItems;
        }

        readonly private ILayoutPage _page;
        IRenderersFactory _renderersFactory = null;
        private IList<IPageItem> _pageItems = null;

        /// <summary>
        /// Areas without a content range are skipped, as are hidden report items and items not
        /// visible on screen. Skipped areas use up no index.
        /// </summary>
        public IEnumerable<IPageItem> GetPageItems(int itemIndex, IEnumerable<ILayoutArea> children)
        {
            IEnumerable<ILayoutArea> areas = Recursive(children, false);

            foreach (var area in areas)
            {
                if (area.ContentRange == null)
                    continue;
                if (area.ReportItem != null && (area.ReportItem.Hidden || !LayersUtils.IsVisible((TargetDeviceKind)area.ReportItem.TargetDevice, TargetDeviceKind.Screen)))
                    continue;
                IReportItem owner = area.ContentRange.Owner;
                IPageItem item = null;
                // The injected factory is asked first, and the shared RenderersFactory.Instance is
                // used when there is none or it returns null. A text renderer wins over the image
                // check, and areas that match neither produce no item.
                ITextRenderer rendererFromFactory = _renderersFactory?.GetRenderer<ITextRenderer>(owner) ?? RenderersFactory.Instance.GetRenderer<ITextRenderer>(owner);
                if (rendererFromFactory != null)
                {
                    item = new LayoutAreaTextItem(itemIndex, area, rendererFromFactory);
                }
                else if (LayoutAreaImageItem.Acceptable(owner))
                {
                    item = new LayoutAreaImageItem(itemIndex, area, owner);
                }
                if (item != null)
                {
                    yield return item;
                    itemIndex++;
                }
            }
        }

        public IPageItem GetItem(int itemIndex)
        {
            // Builds the cached list if needed; an index outside it makes the list throw.
            return GetItems()[itemIndex];
        }

        public PaperInfo PaperInfo
        {
            get
            {
                // Converts twips to inches: 12240 by 15840 twips gives 8.5 by 11 inches, before
                // the margins are added.
                Size pageSize = new Size(_page.Width, _page.Height) * (1.0 / TwipsPerInch);
                var section = _page.BodyArea as ILayoutSection;
                var reportSection = section != null ? section.Report : null;
                // Landscape only when the body area is a layout section whose report says so;
                // anything else counts as portrait.
                bool isLandscape = reportSection != null &&
                                   reportSection.PaperOrientation == PaperOrientation.Landscape;
                var margin = Margins;
                var paperSize = new PaperInfo(pageSize + new Size(margin.Horizontal, margin.Vertical), isLandscape);
                return paperSize;
            }
        }
    }
}
