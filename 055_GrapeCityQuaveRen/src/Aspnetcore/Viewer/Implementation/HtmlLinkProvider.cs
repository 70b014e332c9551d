/*
 * Builds the compact JSON strings that the HTML viewer stores in each interactive element's
 * data-action attribute, and chooses the base64 SVG data URLs drawn as toggle and sort icons. Link
 * methods cast the area's content-range owner to a toggle or sorting controller, or read the
 * bookmark, drillthrough or hyperlink action, and emit an object whose type field names the
 * action; an empty string means the element gets no action. Image methods instead find the
 * interactivity area whose Id matches a key and pick an icon from its ControllerState.
 * Document-map methods return empty strings.
 */
using GrapeCity.QuaveRen.Export.Html.Page;
using System;
using System.IO;
using System.Net;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal sealed class HtmlLinkProvider : ILinkProvider
    {
        /// <summary>
        /// Collapsed-toggle icon: a square outline with a plus sign, encoded once as a data URL
        /// when the class initializes.
        /// </summary>
        private static string CollapsedImage =
            ConvertSvgToDataUrl(
                "<svg version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\" width=\"8px\" height=\"8px\" viewBox=\"0 0 120 120\">" +
                "<path d=\"M 0 0 h 120 v 120 h -120 z\" stroke=\"DarkCyan\" stroke-width=\"10\" fill=\"none\"/>" +
                "<path d=\"M 20 60 h 80 M 60 20 v 80\" stroke=\"Black\" stroke-width=\"10\"/>" +
                "</svg>");

        /// <summary>
        /// Expanded counterpart: the same square with only the horizontal bar, i.e. a minus sign.
        /// </summary>
        private static string ExpandedImage =
            ConvertSvgToDataUrl(
                "<svg version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\" width=\"8px\" height=\"8px\" viewBox=\"0 0 120 120\">" +
                "<path d=\"M 0 0 h 120 v 120 h -120 z\" stroke=\"DarkCyan\" stroke-width=\"10\" fill=\"none\"/>" +
                "<path d=\"M 20 60 h 80\" stroke=\"Black\" stroke-width=\"10\"/>" +
                "</svg>");

        /// <summary>
        /// Unsorted icon with one triangle pointing up and one pointing down.
        /// </summary>
        private static string SortingNoneImage =
            ConvertSvgToDataUrl(
                "<svg version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\" width=\"8px\" height=\"8px\" viewBox=\"0 0 200 200\">" +
                "<path d=\"M 100 0 L 180 80 L 20 80 z M 100 200 L 180 120 L 20 120 z\" fill=\"Black\" stroke-width=\"10\"/>" + 
                "</svg>");

        /// <summary>
        /// Ascending icon: a single upward triangle.
        /// </summary>
        private static string SortingAscImage =
            ConvertSvgToDataUrl(
                "<svg version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\" width=\"8px\" height=\"8px\" viewBox=\"0 0 200 200\">" +
                "<path d=\"M 100 30 L 180 110 L 20 110 z\" fill=\"Black\" stroke-width=\"10\"/>" + 
                "</svg>");

        /// <summary>
        /// Descending icon: a single downward triangle.
        /// </summary>
        private static string SortingDescImage =
                ConvertSvgToDataUrl(
                "<svg version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\" width=\"8px\" height=\"8px\" viewBox=\"0 0 200 200\">" +
                "<path d=\"M 100 110 L 180 30 L 20 30 z\" fill=\"Black\" stroke-width=\"10\"/>" +
                "</svg>");

        /// <summary>
        /// Interactivity area ids, compared case-sensitively against InteractiveArea.Id in
        /// GetInteractivity.
        /// </summary>
        private const string ToggleKey = ".toggle";
        private const string SortKey = ".sorting";
        /// <summary>
        /// ControllerState that selects the collapsed icon, matched case-insensitively; any other
        /// state, null included, gives the expanded icon.
        /// </summary>
        private const string CollapsedStateName = "Collapsed";

        private static string ToJSON(object obj)
        {
            // Serializes the anonymous object through a JObject without indentation, so the result
            // fits on one line inside an HTML attribute.
            var json = JObject.FromObject(obj);
            return json.ToString(Newtonsoft.Json.Formatting.None);
        }

        public string BookmarkLink(IMetadataDictionaryEntry entry, IHtmlRenderingExtensionContext context)
        {
            if (entry == null || context == null)
                return string.Empty;
            // Example result: {"type":"bookmark","data":{"href":"b7","page":"3"}}. The page number
            // is formatted with the invariant culture, so the digits do not depend on the server
            // locale.
            return ToJSON(new
            {
                type = "bookmark",
                data = new
                {
                    href = BookmarkLinkTarget(entry.ID, context),
                    page = entry.LayoutArea.Page.PageNumber.ToString(System.Globalization.CultureInfo.InvariantCulture)
                }
            });
        }

        public string BookmarkLinkTarget(string targetName, IHtmlRenderingExtensionContext context)
        {
            // Bookmark targets are the raw names, with no prefix and no encoding, so a bookmark
            // href equals the entry ID.
            return targetName;
        }

        public string DataAttributeName => "data-action";

        public string DocumentMapLink(IMetadataDictionaryEntry dictionaryEntry, IHtmlRenderingExtensionContext context)
        {
            return string.Empty;
        }

        public string DocumentMapTarget(string targetName, IHtmlRenderingExtensionContext context)
        {
            return string.Empty;
        }

        public string DrillthroughLink(IAction action, IHtmlRenderingExtensionContext context)
        {
            // Without a drillthrough report name there is nothing to open, so the element gets no
            // action.
            if (action == null || action.Drillthrough == null || string.IsNullOrEmpty(action.Drillthrough.ReportName))
                return string.Empty;

            var reportName = action.Drillthrough.ReportName;
            // Example: "Sales" becomes "Sales.rdlx", while "Sales.rpx" or "Sub/Sales.rdlx" keep
            // their names unchanged.
            if (!Path.HasExtension(reportName))
            {
                reportName += ".rdlx";
            }
            // The report name is HTML-encoded before JSON serialization. The drillthrough
            // parameters are serialized as they are.
            return ToJSON(new
            {
                type = "drillthrough",
                href = WebUtility.HtmlEncode(reportName),
                parameters = action.Drillthrough.Parameters
            });
        }

        public string VisibilityToggleLink(ILayoutArea layoutArea, IHtmlRenderingExtensionContext context)
        {
            // The toggle payload is the controller's ActionKey; null or empty means the area is
            // not toggleable.
            var toggleData = GetToggleActionData(layoutArea);
            if (string.IsNullOrEmpty(toggleData))
            {
                return string.Empty;
            }
            return ToJSON(new
            {
                type = "toggle",
                action = "toggle",
                data = toggleData
            });
        }

        private static string GetToggleActionData(ILayoutArea layoutArea)
        {
            // An owner that is not an IToggleController, or whose IsToggle is false, yields null,
            // which VisibilityToggleLink turns into an empty string.
            var controller = layoutArea.ContentRange.Owner as IToggleController;
            if (controller == null || !controller.IsToggle)
                return null;
            return controller.ActionKey;
        }

        private static string GetSortingActionData(ILayoutArea layoutArea)
        {
            // Same rule for sorting: only owners implementing ISortingController with CanSort set
            // produce an ActionKey.
            var controller = layoutArea.ContentRange.Owner as ISortingController;
            if (controller == null || !controller.CanSort)
                return null;
            return controller.ActionKey;
        }

        public string Hyperlink(IAction action, IHtmlRenderingExtensionContext context)
        {
            // Only a null action is rejected; the HyperLink text is HTML-encoded and stored
            // directly under data.
            if (action == null)
                return string.Empty;
            return ToJSON(new
            {
                type = "hyperlink",
                data = WebUtility.HtmlEncode(action.HyperLink)
            });
        }

        public string SortingToggleImageLink(ILayoutArea layoutArea, IHtmlRenderingExtensionContext context)
        {
            var toggle = GetInteractivity(layoutArea, SortKey);
            if (toggle == null)
                return string.Empty;
            // States compare case-insensitively. "None" gives the two-triangle icon and
            // "Ascending" the up triangle; anything else, including "Descending", null or an
            // unknown value, gives the down triangle.
            if (string.Compare(toggle.ControllerState, "None", StringComparison.OrdinalIgnoreCase) == 0)
                return SortingNoneImage;

            return string.Compare(toggle.ControllerState, "Ascending", StringComparison.OrdinalIgnoreCase) == 0
                ? SortingAscImage
                : SortingDescImage;
        }

        public string SortingToggleLink(ILayoutArea layoutArea, IHtmlRenderingExtensionContext context)
        {
            var sortingActionData = GetSortingActionData(layoutArea);
            if (string.IsNullOrEmpty(sortingActionData))
            {
                return string.Empty;
            }
            return ToJSON(new
            {
                type = "sort",
                action = "sort",
                data = sortingActionData
            });
        }

        public string VisibilityToggleImageLink(ILayoutArea layoutArea, IHtmlRenderingExtensionContext context)
        {
            var toggle = GetInteractivity(layoutArea, ToggleKey);
            if (toggle == null)
                return string.Empty;

            if (!String.Equals(toggle.ControllerState, CollapsedStateName, StringComparison.OrdinalIgnoreCase))
                return ExpandedImage;

            return CollapsedImage;
        }

        /// <summary>
        /// Returns the first interactivity area whose Id equals the key. It returns null when the
        /// layout area or its list is null, or when no area matches.
        /// </summary>
        private InteractiveArea GetInteractivity(ILayoutArea layoutArea, string actionKey)
        {
            if (layoutArea == null)
                return null;
            var areas = layoutArea.InteractivityAreas;
            if (areas == null)
                return null;

            return System.Linq.Enumerable.FirstOrDefault(areas, (a => a.Id == actionKey));
        }

        private static string ConvertSvgToDataUrl(string svg)
        {
            // The SVG text is encoded as UTF-8, then base64, and prefixed so it can be used
            // directly as an image source.
            return "data:image/svg+xml;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(svg));
        }
    }
}
