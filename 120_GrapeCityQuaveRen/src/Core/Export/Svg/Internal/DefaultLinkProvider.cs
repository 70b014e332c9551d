/*
 * Turns report link requests into strings for SVG export. Bookmark sources and targets share a
 * per-instance numeric id, so a link and its target match when the same provider instance builds
 * both. Drillthroughs become a report-name HTML file, and hyperlink and toggle values pass through
 * unchanged.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Export.Svg.Page;

namespace GrapeCity.QuaveRen.Core.Export.Svg.Internal
{
    internal sealed class DefaultLinkProvider : ILinkProvider
    {
        /// <summary>
        /// A value's position in this list is the numeric id handed out for it; entries are never
        /// removed.
        /// </summary>
        private readonly IList<string> _hrefIDs = new List<string>();

        /// <summary>
        /// pageNumber does not affect the result; a null or empty id gives an empty string.
        /// </summary>
        public string BookmarkLink(string id, int pageNumber)
        {
            if (string.IsNullOrEmpty(id))
                return string.Empty;
            return "#bookmark_" + GetHrefID(id);
        }

        public string BookmarkLinkTarget(string targetName)
        {
            return $"bookmark_{GetHrefID(targetName)}";
        }

        public string Hyperlink(string link) => link;

        public string DrillthroughLink(string reportName, DrillthroughParameter[] parameters)
        {
            if (string.IsNullOrEmpty(reportName))
                return string.Empty;
            return reportName + ".html";
        }

        public string VisibilityToggleLink(string toggleUrl) => toggleUrl;

        public string SortingToggleLink(string sortUrl) => sortUrl;

        /// <summary>
        /// Example: "A" gives 0, then "B" gives 1, and "A" again gives 0, so BookmarkLink("A")
        /// yields "#bookmark_0" and BookmarkLinkTarget("A") yields "bookmark_0".
        /// </summary>
        private int GetHrefID(string value)
        {
            int id;
            if (_hrefIDs.Contains(value))
                id = _hrefIDs.IndexOf(value);
            else
            {
                id = _hrefIDs.Count;
                _hrefIDs.Add(value);
            }
            return id;
        }
    }
}
