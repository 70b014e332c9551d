/*
 * Links a table-of-contents caption to a page item and derives a fixed anchor name from the
 * caption; AnchorFullName joins the page name and that anchor.
 */
using System;

using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Html.Section
{
    internal class HtmlBookmark
    {
        private PageItem linkedPageItem;
        private int uniqueId = -1;
        private string pageName = "";
        private string caption = "";

        public HtmlBookmark(PageItem linkedPageItem, string caption)
        {
            this.linkedPageItem = linkedPageItem;
            this.caption = caption;
            AnchorName = GetTocAnchorName(caption);
        }

        /// <summary>
        /// Returns the Base64 of the label's bytes in the system default encoding, so the name
        /// holds only letters, digits, '+', '/' and '='. Example: "AB" gives "QUI=". A null label
        /// throws.
        /// </summary>
        internal static string GetTocAnchorName(string label)
        {
            return System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(label));
        }

        public int UniqueId
        {
            get { return uniqueId; }
        }

        public PageItem LinkedPageItem
        {
            get { return linkedPageItem; }
            set { linkedPageItem = value; }
        }

        public string AnchorName
        {
            get; private set;
        }

        public string PageName
        {
            get { return pageName; }
            set { pageName = value; }
        }

        public string AnchorFullName
        {
            get { return pageName + "#" + AnchorName; }
        }

        /// <summary>
        /// Changing the caption does not update AnchorName, which was fixed in the constructor.
        /// </summary>
        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }
    }
}
