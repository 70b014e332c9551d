/*
 * Defines the three action types that DefaultActionHandler acts on: a hyperlink URL, a bookmark
 * target page and area, and a drillthrough target report.
 */
namespace GrapeCity.Viewer.Common.Model.Interactivity
{
    public class HyperlinkAction : IAction
    {
        public HyperlinkAction(string url)
        {
            Url = url;
        }

        /// <summary>
        /// The setter is internal, so only this assembly can change the URL after construction.
        /// </summary>
        public string Url { get; internal set; }
    }

    public class BookmarkAction : IAction
    {
        public BookmarkAction(int targetPage, Rect targetArea)
        {
            TargetPage = targetPage;
            TargetArea = targetArea;
        }

        public int TargetPage { get; private set; }
        public Rect TargetArea { get; private set; }
    }

    public class DrillthroughAction : IAction
    {
        public DrillthroughAction(ReportModelBase targetReport)
        {
            TargetReport = targetReport;
        }

        public ReportModelBase TargetReport { get; private set; }
    }
}
