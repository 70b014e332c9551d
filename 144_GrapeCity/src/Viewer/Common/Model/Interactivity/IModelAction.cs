/*
 * Holds the hit-test base type with a shared empty instance, and the three action types that
 * DefaultActionHandler checks for: a URL to open, a page and area to scroll to, and a target
 * report for drillthrough. Each action only stores what its constructor receives.
 */
namespace GrapeCity.Viewer.Common.Model.Interactivity
{
    public abstract class HitTestInfoBase
    {
        private class NullHitTestInfo : HitTestInfoBase
        {
        }

        public bool AcceptsEvents { get; protected set; }

        public bool ShowTooltip { get; protected set; }

        /// <summary>
        /// AcceptsEvents and ShowTooltip both keep their default false on this instance.
        /// </summary>
        public static readonly HitTestInfoBase Empty = new NullHitTestInfo();
    }

    public class HyperlinkAction : IAction
    {
        public HyperlinkAction(string url)
        {
            Url = url;
        }

        public string Url { get; internal set; }
    }

    public class BookmarkAction : IAction
    {
        public BookmarkAction(int targetPage, Rect targetArea)
        {
            TargetPage = targetPage;
            TargetArea = targetArea;
        }

        /// <summary>
        /// The page index and area are used as given; no range check is made here.
        /// </summary>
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
