/*
 * Collects clickable regions for an SVG page as invisible elements in page.InteractivityElements.
 * Each element carries its target in a data-action attribute, or in an anchor href for built-in
 * hyperlinks. Link text comes from the ILinkProvider, and type tests detect its optional action
 * and interactive capabilities. Interactive go-tos, Links-mode URLs and drillthroughs are queued
 * and added only when Flush runs, in reverse order of queuing; everything else is added at once.
 * Dispose drops anything not yet flushed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core.Canvas;
using GrapeCity.QuaveRen.Export.Svg.Page;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Tools;
using IActionLinkProvider = GrapeCity.QuaveRen.Core.Export.Html.Page.IActionLinkProvider;
using GrapeCity.Documents.Svg;

namespace GrapeCity.QuaveRen.Core.Export.Svg.Internal
{
    internal class SvgInteractivityRenderer : IDisposable
    {
        /// <summary>
        /// The resolution handed to ToRect and ToPoint for every area and point.
        /// </summary>
        private const int PixelsPerInch = 96;
        private const string DataActionKey = "data-action";
        private readonly ILinkProvider _linkProvider;
        private readonly IInteractiveLinkProvider _interactiveLinkProvider;
        /// <summary>
        /// Holds deferred work from the go-to and drillthrough methods. Because it is a stack,
        /// Flush runs the last pushed action first.
        /// </summary>
        private readonly Stack<Action> _finishActions = new Stack<Action>();

        public SvgInteractivityRenderer(ILinkProvider linkProvider)
        {
            _linkProvider = linkProvider ?? throw new ArgumentNullException(nameof(linkProvider));
            // This is null when the provider lacks the interactive interface; AddToggle and
            // AddSorting branch on that.
            _interactiveLinkProvider = linkProvider as IInteractiveLinkProvider;
        }

        public void AddInteractivity(SvgPage page, string key, RectangleF area)
        {
            // Without an interactive provider the link is null, SetCustomAttribute skips it, and
            // the rectangle is added with no data-action.
            string link = _interactiveLinkProvider?.GetInteractiveLink(new[] { key });
            AddLink(page, area, link);
        }

        /// <summary>
        /// Returns false and adds nothing when the provider cannot resolve actions or gives an
        /// empty link; true means exactly one element was added.
        /// </summary>
        public bool AddAction(SvgPage page, ActionBase action, RectangleF area)
        {
            if (!(_linkProvider is IActionLinkProvider linkProvider))
                return false;

            string link = linkProvider.GetActionLink(action);
            if (string.IsNullOrEmpty(link))
                return false;

            AddLink(page, area, link);
            return true;
        }

        public bool AddAction(SvgPage page, ActionBase action, RectangleF area, string title)
        {
            if (!(_linkProvider is IActionLinkProvider linkProvider))
                return false;

            string link = linkProvider.GetActionLink(action);
            if (string.IsNullOrEmpty(link))
                return false;

            AddLink(page, area, link, title);
            return true;
        }

        private static void AddLink(SvgPage page, RectangleF area, string link, string title = null)
        {
            // The area is scaled before the rectangle is built, and the resulting element has no
            // ID.
            RectangleF rect = area.ToRect(PixelsPerInch);
            SvgElement element = SvgInteractivityFactory
                .CreateInteractiveAreaElement(null, rect.X, rect.Y, rect.Width, rect.Height);
            element.SetCustomAttribute(DataActionKey, link);
            AddInteractiveElement(page, element, title);
        }

        private static void AddLink(SvgPage page, PointF[] path, string link, string title = null)
        {
            // Points are converted in place, so the caller's array is changed.
            for (int i = 0; i < path.Length; i++)
                path[i] = path[i].ToPoint(PixelsPerInch);

            SvgElement element = SvgInteractivityFactory
                .CreateInteractiveAreaElement(null, path);
            element.SetCustomAttribute(DataActionKey, link);

            AddInteractiveElement(page, element, title);
        }

        private static void AddInteractiveElement(SvgPage page, SvgElement interactivityElement, string title)
        {
            // A non-empty title becomes a child title element holding the text, which SVG viewers
            // commonly show as a tooltip.
            if (!string.IsNullOrEmpty(title))
            {
                SvgTitleElement titleElement = new SvgTitleElement();
                titleElement.Children.Add(
                    new SvgContentElement(XmlNodeType.Text)
                    {
                        Content = title,
                    });

                interactivityElement.Children.Add(titleElement);
            }

            page.InteractivityElements.Add(interactivityElement);
        }

        public bool AddAction(SvgPage page, ActionBase action, PointF[] path, string title)
        {
            if (!(_linkProvider is IActionLinkProvider linkProvider))
                return false;

            string link = linkProvider.GetActionLink(action);
            if (string.IsNullOrEmpty(link))
                return false;

            AddLink(page, path, link, title);
            return true;
        }

        /// <summary>
        /// With an interactive provider, the raw key is resolved through GetInteractiveLink.
        /// Otherwise the key goes through VisibilityToggleLink, which DefaultLinkProvider returns
        /// unchanged.
        /// </summary>
        public void AddToggle(SvgPage page, string key, RectangleF sourceArea)
        {
            if (_interactiveLinkProvider != null)
            {
                AddInteractivity(page, key, sourceArea);
                return;
            }

            AddLink(page, sourceArea, _linkProvider.VisibilityToggleLink(key));
        }

        public void AddSorting(SvgPage page, string key, RectangleF sourceArea)
        {
            if (_interactiveLinkProvider != null)
            {
                AddInteractivity(page, key, sourceArea);
                return;
            }

            AddLink(page, sourceArea, _linkProvider.SortingToggleLink(key));
        }

        public void AddInteractiveGoTo(SvgPage page, RectangleF area, String[] keys)
        {
            ILinkProvider linkProvider = _linkProvider;
            // Without an interactive provider, the go-to is dropped silently.
            if (!(linkProvider is IInteractiveLinkProvider interactiveLinkProvider))
                return;

            // Keys, page and area are captured now; the link is resolved only when Flush runs.
            _finishActions.Push(() =>
            {
                string link = interactiveLinkProvider.GetInteractiveLink(keys);
                AddLink(page, area, link);
            });
        }

        public void UrlGoTo(SvgPage page, string link, RectangleF sourceArea, InteractivityType interactivityType)
        {
            // BuiltinHyperlinks: an anchor with target _blank wraps the hit rectangle, uses the
            // link as given and is added at once. Links: a data-action rectangle built through
            // Hyperlink is deferred to Flush. Any other type adds nothing.
            if (interactivityType == InteractivityType.BuiltinHyperlinks)
            {
                RectangleF rect = sourceArea.ToRect(PixelsPerInch);
                SvgElement areaElement = SvgInteractivityFactory
                    .CreateInteractiveAreaElement(null, rect.X, rect.Y, rect.Width, rect.Height);

                SvgElement anchorElement = SvgInteractivityFactory
                    .CreateInteractiveAnchorElement(null, link, "_blank");
                anchorElement.Children.Add(areaElement);

                page.InteractivityElements.Add(anchorElement);
            }
            else if (interactivityType == InteractivityType.Links)
            {
                _finishActions.Push(() =>
                {
                    RectangleF rect = sourceArea.ToRect(PixelsPerInch);
                    SvgElement element = SvgInteractivityFactory
                        .CreateInteractiveAreaElement(null, rect.X, rect.Y, rect.Width, rect.Height);
                    element.SetCustomAttribute(DataActionKey, _linkProvider.Hyperlink(link));
                    page.InteractivityElements.Add(element);
                });
            }
        }

        public void DrillthroughGoTo(SvgPage page, string reportName, IDictionary<string, object> parameters,
            RectangleF area)
        {
            // A null dictionary becomes an empty one so the deferred lambda can enumerate it. The
            // dictionary is captured by reference, so its entries as they stand at Flush time are
            // the ones converted.
            parameters ??= new Dictionary<string, object>();

            _finishActions.Push(() =>
            {
                var drillParams = parameters.Select(p => new DrillthroughParameter(p.Key, p.Value, false)).ToArray();
                var link = _linkProvider.DrillthroughLink(reportName, drillParams);
                AddLink(page, area, link);
            });
        }

        public void Flush()
        {
            // Pops until the stack is empty, so an action that pushed more work during Flush would
            // also run in this same loop.
            while (_finishActions.Count > 0)
            {
                var action = _finishActions.Pop();
                action();
            }
        }

        public void Dispose()
        {
            // Queued actions are discarded without running, so Flush must come first for deferred
            // links to appear.
            _finishActions.Clear();
        }

        /// <summary>
        /// Unlike AddBookmarkTarget, this does not pass the area through the graphics transform.
        /// With DefaultLinkProvider, targetPage has no effect, and an empty key gives an empty
        /// link, so no data-action is set.
        /// </summary>
        public void AddGoToBookmark(SvgPage documentInfo, string key, RectangleF sourceArea, int targetPage)
        {
            RectangleF rect = sourceArea.ToRect(PixelsPerInch);
            SvgElement element = SvgInteractivityFactory
                .CreateInteractiveAreaElement(null, rect.X, rect.Y, rect.Width, rect.Height);
            element.SetCustomAttribute(DataActionKey, _linkProvider.BookmarkLink(key, targetPage));
            documentInfo.InteractivityElements.Add(element);
        }

        public void AddBookmarkTarget(SvgPage documentInfo, string key, RectangleF targetArea)
        {
            if (string.IsNullOrEmpty(key))
                return;

            string link = _linkProvider.BookmarkLinkTarget(key);
            // Skips a key whose target ID already exists, compared without regard to case, so
            // repeated targets yield one element. Example: a second call with the same key gets
            // the same bookmark_N from DefaultLinkProvider and returns here.
            if (documentInfo.InteractivityElements.Any(i =>
                    string.Equals(i.ID, link, StringComparison.InvariantCultureIgnoreCase)))
                return;

            // The target rectangle is mapped through the page's current transform before scaling.
            // It is then added as an invisible rect whose ID is the link target.
            RectangleF rect = documentInfo.Graphics.Transform.Apply(targetArea).ToRect(PixelsPerInch);
            SvgElement element = SvgElementFactory.CreateRectElement(link, rect.X, rect.Y, rect.Width, rect.Height);
            element.SetCustomAttribute("opacity", "0");
            documentInfo.InteractivityElements.Add(element);
        }

        internal void RenderInteractivityRegion(RegionEx region, InteractiveArea area, SvgPage page)
        {
            if (region == null || page == null || area == null)
                return;
            // Compiling splits the region into entities; each rectangle or polygon becomes a
            // separate hit element sharing the area's action and tooltip.
            CompiledRegion compiledRegion = region.Compile();
            foreach (CompiledRegion.Entity entity in compiledRegion.Entities)
                if (entity.IsRect)
                    RenderInteractiveArea(area, entity.Rectangle, page);
                else
                    RenderInteractiveArea(area, entity.Points, page);
        }

        private void RenderInteractiveArea(InteractiveArea area, RectangleF rectangle, SvgPage page)
        {
            AddAction(page, (ActionBase)area.Action, rectangle, area.Tooltip?.Value);
        }

        private void RenderInteractiveArea(InteractiveArea area, PointF[] path, SvgPage page)
        {
            if (path == null || path.Length == 0)
                return;
            AddAction(page, (ActionBase)area.Action, path, area.Tooltip?.Value);
        }
    }
}
