/*
 * Builds the strings that rendered HTML pages attach to interactive elements. Each link method
 * packs an action kind and its target into a small JSON envelope, and returns an empty string when
 * the element has no such action. Toggle and sort links read the action key from the controller
 * that owns the layout area's content. The image methods instead look up the area's interactivity
 * entry by a fixed id and map its controller state to an SVG data URI, built once in the static
 * constructor and shared by all instances.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity;
using System.Text;
using System.Net;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text.Json;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    internal sealed class HtmlLinkProvider : ILinkProvider
    {
        /// <summary>
        /// Ids of the interactivity entries searched by InteractivityKeyInLayout: the toggle key
        /// selects the visibility image and the sorting key selects the sort image.
        /// </summary>
        private const string toggleActionKey = ".toggle";
        private const string sortingActionKey = ".sorting";
        private const string ToggleStateCollapsed = "Collapsed";
        private static string plusImage;
        private static string minusImage;
        private static string noneImageForSorting;
        private static string ascImage;
        private static string descImage;

        /// <summary>
        /// Uses default System.Text.Json settings, so property names come out exactly as the
        /// envelope types declare them.
        /// </summary>
        static string Json(object obj)
        {
            return JsonSerializer.Serialize(obj);
        }

        /// <summary>
        /// For a non-null entry, the target pairs the entry id with its page number. The number is
        /// formatted with the invariant culture so the digits never depend on the server culture,
        /// and entry.LayoutArea.Page must be set.
        /// </summary>
        public string BookmarkLink(IMetadataDictionaryEntry entry)
        {
            return entry == null
                ? String.Empty
                : Json(new LinkEnvelope<string, LinkTarget<string, string>>("bookmark", new LinkTarget<string, string>(BookmarkLinkTarget(entry.ID), entry.LayoutArea.Page.PageNumber.ToString(CultureInfo.InvariantCulture))));
        }

        public string BookmarkLinkTarget(string targetName)
        {
            return targetName;
        }

        public string DocumentMapLink(IMetadataDictionaryEntry dictionaryEntry)
        {
            return String.Empty;
        }

        public string DocumentMapTarget(string targetName)
        {
            return String.Empty;
        }

        public string DrillthroughLink(IAction action)
        {
            // A missing action, a missing drillthrough or an empty report name all produce no
            // link.
            if (action?.Drillthrough == null || string.IsNullOrEmpty(action.Drillthrough.ReportName))
            {
                return String.Empty;
            }

            var path = action.Drillthrough.ReportName;
            // Only names without an extension get the default one: "Sales" becomes "Sales.rdlx",
            // while "Sales.rdl" is left as is.
            if (!Path.HasExtension(path))
            {
                path += ".rdlx";
            }

            return Json(new DrillthroughEnvelope<string, string, DrillthroughParameter[]>(
                "drillthrough",
                WebUtility.HtmlEncode(path),
                action.Drillthrough.Parameters));
        }

        public string VisibilityToggleLink(ILayoutArea layoutArea)
        {
            var actionKey = GetToggleActionKey(layoutArea);
            if (string.IsNullOrEmpty(actionKey))
            {
                return String.Empty;
            }

            return Json(new ActionEnvelope<string, string, string>("toggle", "toggle", actionKey));
        }

        /// <summary>
        /// Returns a key only when the owner of the area's content is a toggle controller whose
        /// IsToggle is true. The caller treats an empty key the same as no key.
        /// </summary>
        static string GetToggleActionKey(ILayoutArea layoutArea)
        {
            return layoutArea.ContentRange.Owner is IToggleController toggleController && toggleController.IsToggle
                ? toggleController.ActionKey
                : null;
        }

        static string GetSortingActionKey(ILayoutArea layoutArea)
        {
            return layoutArea.ContentRange.Owner is ISortingController sortingController && sortingController.CanSort
                ? sortingController.ActionKey
                : null;
        }

        public string Hyperlink(IAction action)
        {
            // EscapeUriString percent-encodes characters not allowed in a URI, so "a b.html"
            // becomes "a%20b.html".
            return action == null
                ? String.Empty
                : Json(new LinkEnvelope<string, string>("hyperlink", Uri.EscapeUriString(action.HyperLink)));
        }

        /// <summary>
        /// Finds the first interactivity area whose Id equals the given key. A null layout area or
        /// a null list yields null, which makes both image methods return an empty string.
        /// </summary>
        private InteractiveArea InteractivityKeyInLayout(ILayoutArea layoutArea, string actionKey)
        {
            if (layoutArea == null)
            {
                return null;
            }

            IList<InteractiveArea> interactivityAreas = layoutArea.InteractivityAreas;
            if (interactivityAreas == null)
            {
                return null;
            }

            return interactivityAreas.FirstOrDefault(a => a.Id == actionKey);
        }

        public string SortingToggleImageLink(ILayoutArea layoutArea)
        {
            // The loop body runs at most once and acts as a null check on the found area.
            for (var interactiveArea = InteractivityKeyInLayout(layoutArea, sortingActionKey);
                interactiveArea != null;)
            {
                // Comparison ignores case. "None" gives the neutral image, "Ascending" gives the
                // ascending one, and any other state, including null, gives the descending one.
                return string.Compare(
                        interactiveArea.ControllerState,
                        "None",
                        StringComparison.OrdinalIgnoreCase) == 0
                    ? noneImageForSorting
                    : string.Compare(
                        interactiveArea.ControllerState,
                        "Ascending",
                        StringComparison.OrdinalIgnoreCase) == 0
                        ? ascImage
                        : descImage;
            }

            return String.Empty;
        }

        public string SortingToggleLink(ILayoutArea layoutArea)
        {
            var actionKey = GetSortingActionKey(layoutArea);
            if (string.IsNullOrEmpty(actionKey))
            {
                return String.Empty;
            }

            return Json(new ActionEnvelope<string, string, string>("sort", "sort", actionKey));
        }

        public string VisibilityToggleImageLink(ILayoutArea layoutArea)
        {
            for (var interactiveArea = InteractivityKeyInLayout(layoutArea, toggleActionKey);
                interactiveArea != null;)
            {
                // Any state other than "Collapsed" (ignoring case), null included, means the
                // content is shown and gets the minus image; a collapsed area gets the plus image.
                return !string.Equals(
                    interactiveArea.ControllerState,
                    ToggleStateCollapsed,
                    StringComparison.OrdinalIgnoreCase)
                    ? minusImage
                    : plusImage;
            }

            return String.Empty;
        }

        /// <summary>
        /// Wraps the markup as a base64 data URI so the image travels inside the HTML itself.
        /// </summary>
        static string GetDataURi(string svg)
        {
            return "data:image/svg+xml;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(svg));
        }

        /// <summary>
        /// Both toggle icons draw a square outline with a horizontal stroke; the plus icon adds a
        /// vertical stroke.
        /// </summary>
        static HtmlLinkProvider()
        {
            plusImage = GetDataURi(@"<svg version=""1.1"" xmlns=""http://www.w3.org/2000/svg"" width=""8px"" height=""8px"" viewBox=""0 0 140 140""><path d=""M 10 10 h 120 v 120 h -120 z"" stroke=""DarkCyan"" stroke-width=""10"" fill=""none""/><path d=""M 30 70 h 80 M 70 30 v 80"" stroke=""Black"" stroke-width=""10""/></svg>");
            minusImage = GetDataURi(@"<svg version=""1.1"" xmlns=""http://www.w3.org/2000/svg"" width=""8px"" height=""8px"" viewBox=""0 0 140 140""><path d=""M 10 10 h 120 v 120 h -120 z"" stroke=""DarkCyan"" stroke-width=""10"" fill=""none""/><path d=""M 30 70 h 80"" stroke=""Black"" stroke-width=""10""/></svg>");
            noneImageForSorting = GetDataURi(String.Empty);
            ascImage = GetDataURi(String.Empty);
            descImage = GetDataURi(String.Empty);
        }

        public string DataAttributeName => "data-action";
    }
}
