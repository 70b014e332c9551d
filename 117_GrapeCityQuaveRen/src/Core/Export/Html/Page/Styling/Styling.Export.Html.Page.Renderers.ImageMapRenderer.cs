/*
 * Renders chart and image areas as an image plus an HTML map element whose areas carry each
 * interactive region's action and tooltip. When charts are output as streams, a DV chart also gets
 * its data written to a separate "text/json" stream. The stream's URI goes on the element in
 * data-stream, with data-type "DvOptions". The data includes a map from interactive-area id to
 * resolved link. Alternate text is taken from the first non-empty of accessible description, chart
 * header title and chart caption, falling back to the item name.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    using Core;
    using Export;
    using Html;
    using Page;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using GrapeCity.QuaveRen.Extensibility.Layout;
    using GrapeCity.QuaveRen.Extensibility.Rendering;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.QuaveRen.Rendering.Components;
    using ImageMapArea = GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity.ImageMapArea;
    using LayoutAreaExtensions = GrapeCity.QuaveRen.Rendering.Components.LayoutAreaExtensionsPublic;
    using DV = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
    using ChartRenderer = GrapeCity.QuaveRen.Rendering.Components.DV.ChartRenderer;
    using Chart = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
    using PageReportModel;

    internal class ImageMapRenderer: ImageAreaRenderer
    {
        public ImageMapRenderer(IRenderersFactory renderersFactory) : base(renderersFactory)
        {
        }

        /// <summary>
        /// True only when all four hold: a web viewer preview, stream chart output, a DV chart
        /// item, and a background image in the area's style.
        /// </summary>
        protected override bool HasCustomBackground(IPageContext context, ILayoutArea area) =>
            (context.MainContext.HtmlSettings?.PreviewSettings?.WebViewer ?? false) &&
            context.MainContext.HtmlSettings?.OutputChart == DataOutputType.Stream &&
            area.ReportItem is DV.IChart &&
            LayoutAreaExtensions.GetStyle(area)?.BackgroundImageValue != null;

        protected override void RenderImageMap(IPageContext context, ILayoutArea area, string mapName)
        {
            context.BodyWriter.StartElement("map");
            context.BodyWriter.AddAttribute("name", mapName);

            foreach (var interactiveArea in area.InteractivityAreas)
            {
                // Regions are shifted by minus the area's left and top, so map coordinates are
                // relative to the image rather than the page.
                foreach (var mapArea in GetImageMapAreas(interactiveArea.Region, -area.Left, -area.Top))
                {
                    LinkRenderer.RenderLink(context, null, interactiveArea.Action, null, interactiveArea.Tooltip, mapArea, null, false);
                }
            }

            context.BodyWriter.EndElement();
        }

        protected override void CloseArea(IPageContext context)
        {
            context.BodyWriter.EndElement();
        }

        protected override void ApplyAreaAttributes(ILayoutArea area, IPageContext context, RenderInfo info, NameValueCollection attributes)
        {
            WriteAreaAttributes(context, area, info.AddFlags(Renderers.RenderOptions.HideOverflow), "div", attributes);
        }

        protected override string GetAlternateText(IReportItem item)
        {
            switch (item)
            {
                // When a when-clause fails, matching continues with the next case. An accessible
                // item with an empty description can still use a chart title.
                case IAccessibleItem accessible when !string.IsNullOrEmpty(accessible.AccessibleDescription):
                    return accessible.AccessibleDescription;
                case DV.IChart dvChart when !string.IsNullOrEmpty(dvChart.Header.Title):
                    return dvChart.Header.Title;
                case Chart.IChart chart when !string.IsNullOrEmpty(chart.Title.Caption):
                    return chart.Title.Caption;
                default:
                    return item.Name;
            }
        }

        protected override void PrepareImageAttributes(IPageContext context, ILayoutArea area, string name, NameValueCollection attributes)
        {
            if (context.MainContext.HtmlSettings?.OutputChart == DataOutputType.Stream)
            {
                if (area.ReportItem is DV.IChart c)
                {
                    //area responsible for handling image maps
                    var mapAreas = ChartRenderer.GetInteractiveAreas(c, area);
                    //action map for handle data
                    var actionMap = BuildActionMap(context, mapAreas);
                    //handling chart data
                    var image = context.MainContext.GetImageStream(name + "-data", "text/json");
                    // The using declaration disposes the stream at the end of the enclosing if
                    // block, after WriteData has filled it.
                    using var stream = image.Stream;
                    ChartRenderer.WriteData(c, stream, actionMap);
                    var value = HtmlStyleHelper.GetSrcUri(image.Uri, context);
                    attributes.Add("data-stream", value);
                    attributes.Add("data-type", "DvOptions");
                }
            }
        }

        /// <summary>
        /// Only mouse areas that have an action are kept, and links that resolve to null or empty
        /// are dropped. Distinct removes identical id/link pairs, but ToDictionary throws if one id
        /// remains with two different links.
        /// </summary>
        private Dictionary<string, string> BuildActionMap(IPageContext context, List<InteractiveArea> areas) =>
            areas.Where(area => area.EventType == InteractiveEventTypes.Mouse && area.Action != null)
               .Select(area => new { Id = area.Id, Link = ResolveActionLink(context, area.Action) }).Where(pair => !string.IsNullOrEmpty(pair.Link)).Distinct().ToDictionary(pair => pair.Id, pair => pair.Link);

        private string ResolveActionLink(IPageContext context, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IAction action)
        {
            var linkProvider = context.MainContext.LinkProvider;
            // A provider that handles ActionBase directly takes precedence. Its non-null result is
            // returned without looking at the action type.
            if (linkProvider is IActionLinkProvider actionLinkProvider && action is ActionBase actionBase)
            {
                var url = actionLinkProvider.GetActionLink(actionBase);
                if (url != null)
                    return url;
            }

            switch (action.ActionType)
            {
                case ActionType.HyperLink:
                    return linkProvider.Hyperlink(action);
                case ActionType.BookmarkLink:
                    // With no bookmark dictionary, the entry is null and is still passed to
                    // BookmarkLink.
                    var entry = context.MainContext.BookmarkDictionary?[action.BookmarkLink];
                    return linkProvider.BookmarkLink(entry);
                case ActionType.DrillThrough:
                    return linkProvider.DrillthroughLink(action);
                default:
                    return null;
            }
        }
    }
}
