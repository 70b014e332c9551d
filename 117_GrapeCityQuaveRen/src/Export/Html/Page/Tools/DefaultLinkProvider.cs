/*
 * Default link provider for static HTML output. Document-map and bookmark links become in-page
 * fragment links with numbered ids. Hyperlinks pass through unchanged, drillthrough links point to
 * "<report>.html", and the toggle, sort and slicer links are empty. The numbers come from
 * _hrefIDs, a list shared by the link and target methods, so one string always gets the same
 * number within one instance.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;


namespace GrapeCity.QuaveRen.Export.Html.Page.Tools
{
    internal sealed class DefaultLinkProvider : ILinkProvider, ISlicerLinkProvider
    {
        /// <summary>
        /// Position in this list is the numeric id, and entries are only ever appended, so ids stay
        /// stable for the life of the provider.
        /// </summary>
        private readonly IList<string> _hrefIDs = new List<string>();

        /// <summary>
        /// Returning null makes DefaultInteractivityRenderer write the link as a real href, not as
        /// a data attribute.
        /// </summary>
        public string DataAttributeName => null;

        public string DocumentMapLink(IMetadataDictionaryEntry dictionaryEntry)
        {
            return dictionaryEntry == null ? string.Empty : "#toc_" + GetHrefID(dictionaryEntry.Name);
        }

        public string DocumentMapTarget(string targetName)
        {
            return "toc_" + GetHrefID(targetName);
        }

        /// <summary>
        /// Links use the entry's ID while DocumentMapLink uses Name, so each target method must
        /// receive the same string to get the same number.
        /// </summary>
        public string BookmarkLink(IMetadataDictionaryEntry dictionaryEntry)
        {
            return dictionaryEntry == null ? string.Empty : "#bookmark_" + GetHrefID(dictionaryEntry.ID);
        }

        public string BookmarkLinkTarget(string targetName)
        {
            return "bookmark_" + GetHrefID(targetName);
        }

        public string Hyperlink(IAction action)
        {
            return action == null ? string.Empty : action.HyperLink;
        }

        /// <summary>
        /// Requires action.Drillthrough to be set whenever action is non-null.
        /// </summary>
        public string DrillthroughLink(IAction action)
        {
            return action == null ? string.Empty : action.Drillthrough.ReportName + ".html";
        }

        public string VisibilityToggleLink(ILayoutArea layoutArea)
        {
            return string.Empty;
        }

        public string VisibilityToggleImageLink(ILayoutArea layoutArea)
        {
            return string.Empty;
        }

        public string SortingToggleLink(ILayoutArea layoutArea)
        {
            return string.Empty;
        }

        public string SortingToggleImageLink(ILayoutArea layoutArea)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns the index of an existing value or appends a new one. Example: "A" gives 0, "B"
        /// gives 1, and "A" again gives 0. Lookup is a linear search of the list.
        /// </summary>
        private int GetHrefID(string value)
        {
            int num;
            if (_hrefIDs.Contains(value))
            {
                num = _hrefIDs.IndexOf(value);
            }
            else
            {
                num = _hrefIDs.Count;
                _hrefIDs.Add(value);
            }
            return num;
        }

        public string GetSlicerLink(IAction action)
        {
            return string.Empty;
        }
    }
}
