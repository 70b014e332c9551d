/*
 * Renders a chart report item into HTML as a div that the image-renderer base fills, with
 * chart-specific overrides. When charts are output as a stream and the item is an IChart,
 * RenderData writes the chart data and its click-action links to a separate JSON stream. It then
 * points the element at that stream through data attributes. RenderImageMap builds an HTML map
 * from the layout area's interactivity regions, shifted into item-local coordinates. Alt text
 * falls back through several chart title sources to the item name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using IChart = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart;
using HtmlSettings = GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlSettings;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers
{
    internal class ChartHtmlRenderer : ReportItemImageRenderer
    {
        public ChartHtmlRenderer(IRenderersFactory renderersFactory) : base(renderersFactory)
        {
        }

        /// <summary>
        /// All four conditions must hold: web viewer preview, streamed chart output, an IChart item
        /// and a background image value on the style; any one missing keeps the base's normal image
        /// rendering.
        /// </summary>
        protected override bool UseBackgroundImageStyle(IPageRenderingContext context, ILayoutArea layoutArea)
        {
            return context.MainContext.HtmlSettings is
                       HtmlSettings
                       {
                           PreviewSettings: {WebViewer: true}, OutputChart: DataOutputType.Stream
                       } &&
                   layoutArea.ReportItem is IChart &&
                   layoutArea.GetStyle()?.BackgroundImageValue != null;
        }

        protected override void RenderImageMap(IPageRenderingContext context, ILayoutArea layoutArea, string imageMapId)
        {
            context.BodyWriter.RenderBeginTag("map");
            // The map is named with the imageMapId the caller passes, so the image that refers to
            // that id picks up these areas.
            context.BodyWriter.AddAttribute("name", imageMapId);
            foreach (InteractiveArea interactiveArea in layoutArea.InteractivityAreas)
            {
                // Regions are positioned relative to the page, so negating Left and Top makes them
                // relative to the chart: a chart at Left 1440 with a region at x 1500 gives an
                // area at x 60.
                foreach (ImageMapArea area in GetImageMapAreas(interactiveArea.Region, -layoutArea.Left, -layoutArea.Top))
                {
                    // One link per shape of the region, each carrying the same action and tooltip
                    // of its interactive area.
                    DefaultInteractivityRenderer.RenderLink(context,
                                                            null,
                                                            interactiveArea.Action,
                                                            null,
                                                            interactiveArea.Tooltip,
                                                            area);
                }
            }

            context.BodyWriter.RenderEndTag();
        }

        protected override void RenderCloseTag(IPageRenderingContext context)
        {
            context.BodyWriter.RenderEndTag();
        }

        protected override void RenderOpenTag(
            ILayoutArea layoutArea,
            IPageRenderingContext context,
            RenderInfo renderInfo,
            NameValueCollection attributes)
        {
            // Overflow is hidden even when the chart sits in a table, unlike the checkbox
            // renderer, which skips the flag there.
            WriteOpeningTag(context, layoutArea, renderInfo.AddFlags(RenderOptions.HideOverflow), "div", attributes);
        }

        /// <summary>
        /// Sources are tried in order and the first non-empty one wins: accessible description, DV
        /// chart header title, classic chart title caption, then the item name. A chart with no
        /// description and a header title "Sales" yields "Sales".
        /// </summary>
        protected override string GetAltAttributeText(IReportItem reportItem)
        {
            if (reportItem is IAccessibleItem accessItem && !string.IsNullOrEmpty(accessItem.AccessibleDescription))
            {
                return accessItem.AccessibleDescription;
            }

            if (reportItem is IChart dvChart && !string.IsNullOrEmpty(dvChart.Header.Title))
            {
                return dvChart.Header.Title;
            }

            if (reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart chart && !string.IsNullOrEmpty(chart.Title.Caption))
            {
                return chart.Title.Caption;
            }

            return reportItem.Name;
        }

        /// <summary>
        /// Does nothing unless chart output is Stream and the item is a DV IChart; otherwise attr
        /// is left unchanged.
        /// </summary>
        protected override void RenderData(IPageRenderingContext context, ILayoutArea layoutArea, string uniqueID, NameValueCollection attr)
        {
            if (context.MainContext.HtmlSettings?.OutputChart == DataOutputType.Stream && layoutArea.ReportItem is IChart chart)
            {
                var areas = ChartRenderer.GetInteractiveAreas(chart, layoutArea);
                var actions = PrepareActions(context, areas);
                // The stream is named after the element's id plus "-data", so "chart1" produces
                // "chart1-data", keeping it distinct from the chart's image stream.
                HtmlStream stream = context.MainContext.GetImageStream(uniqueID + "-data", "text/json");
                using Stream output = stream.Stream;
                ChartRenderer.WriteData(chart, output, actions);
                string uri = HtmlUtils.GetSrcUri(stream.Uri, context);
                // The element carries the stream's URI, resolved against the page context, plus a
                // data-type of "DvOptions" naming the format written by WriteData.
                attr.Add("data-stream", uri);
                attr.Add("data-type", "DvOptions");
            }
        }

        /// <summary>
        /// Keeps only click areas that have an action, resolves each to a link, drops empty links
        /// and maps area Id to link. Distinct removes repeated Id/link pairs because anonymous
        /// types compare by value, but one Id paired with two different links still reaches
        /// ToDictionary twice and throws ArgumentException.
        /// </summary>
        private Dictionary<string, string> PrepareActions(IPageRenderingContext context, List<InteractiveArea> interactivityAreas)
        {
            return interactivityAreas
                   .Where(i => i.EventType == InteractiveEventTypes.Click && i.Action is not null)
                   .Select(i => new { i.Id, Link = GetActionLink(context, i.Action) })
                   .Where(a => !string.IsNullOrEmpty(a.Link))
                   .Distinct()
                   .ToDictionary(i => i.Id, i => i.Link);
        }

        /// <summary>
        /// A provider implementing IActionLinkProvider gets first say for ActionBase actions; a
        /// null answer falls through to the per-type switch. Action types not listed return null,
        /// which PrepareActions then discards.
        /// </summary>
        private string GetActionLink(IPageRenderingContext context, IAction action)
        {
            var provider = context.MainContext.LinkProvider;
            if (provider is IActionLinkProvider ap && action is ActionBase a)
            {
                var link = ap.GetActionLink(a);
                if (link is not null)
                {
                    return link;
                }
            }

            switch (action.ActionType)
            {
                case ActionType.Hyperlink:
                    return provider.Hyperlink(action);
                case ActionType.Bookmark:
                    // When the context has no bookmark dictionary, the null-conditional yields
                    // null and BookmarkLink receives a null area.
                    var bookmarkArea = context.MainContext.BookmarkDictionary?[action.BookmarkLink];
                    return provider.BookmarkLink(bookmarkArea);
                case ActionType.Drillthrough:
                    return provider.DrillthroughLink(action);
            }

            return null;
        }
    }
}
