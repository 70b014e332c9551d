using System.Drawing;

namespace GrapeCity.QuaveRen.Web.Models
{
    /// <summary>
    /// Represents the result of: <see cref="GrapeCity.Viewer.Common.ServiceResult.SearchService.Search(string, Model.SearchOptions, Model.SearchResult)"/> method.
    /// </summary>
    public sealed class SearchResult
    {
        /// <summary>
        /// Contains item index where was found the search string.
        /// </summary>
        public int ItemIndex { get; set; }

        /// <summary>
        /// Contains information about page index in the report where was found the search string.
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// Represents position in the report where the layout item is located.
        /// </summary>
        public RectangleF ItemArea { get; set; }

        /// <summary>
        /// Represents the index of the character where the search string is found.
        /// </summary>
        public int TextStart { get; set; }

        /// <summary>
        /// Represents the length of the found string.
        /// </summary>
        public int TextLen { get; set; }

        /// <summary>
        /// Represents the layout item text where the search string is found.
        /// </summary>
        public string DisplayText { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchResult"/> class.
        /// </summary>
        public SearchResult() { }

        private SearchResult(GrapeCity.Viewer.Common.Model.SearchResult result, RectangleF itemArea, string displayText)
        {
            PageIndex = result.PageIndex;
            ItemIndex = result.ItemIndex;
            ItemArea = itemArea;
            TextStart = result.Range.Start;
            TextLen = result.Range.Length;
            DisplayText = displayText;
        }

        internal static SearchResult FromModelResult(GrapeCity.Viewer.Common.Model.SearchResult result)
        {
            var itemArea = result.ItemArea;
            // Rounds each coordinate to two decimals before it goes to the client, so 12.3456
            // becomes 12.35.
            var r = new RectangleF(Round(itemArea.X), Round(itemArea.Y), Round(itemArea.Width), Round(itemArea.Height));
            return new SearchResult(result, r, result.DisplayText);
        }

        /// <summary>
        /// Maps the sentinel page indexes back to the model markers: any negative page means before
        /// the first match, and int.MaxValue means past the last one.
        /// </summary>
        internal GrapeCity.Viewer.Common.Model.SearchResult ToModelResult()
        {
            var pageIndex = PageIndex;
            if (pageIndex < 0)
                return Viewer.Common.Model.SearchResult.BeforeBegin;

            if (PageIndex == int.MaxValue)
                return Viewer.Common.Model.SearchResult.PastEnd;

            // Only an ordinary page index rebuilds a full model result, with the range taken from
            // TextStart and TextLen.
            return Viewer.Common.Model.SearchResult.Create(PageIndex, ItemIndex,
                new Viewer.Common.Model.Range(TextStart, TextLen),
                DisplayText, new Viewer.Common.Rect(ItemArea.Left, ItemArea.Top, ItemArea.Width, ItemArea.Height));
        }

        /// <summary>
        /// Rounding is done in double and then narrowed to float, so the float can still carry a
        /// tiny binary error beyond two decimals.
        /// </summary>
        static float Round(double value)
        {
            return (float)System.Math.Round(value, 2);
        }
    }
}
