using System;

namespace GrapeCity.Viewer.Common.Model.Interactivity
{
	/// <summary>
	/// Action used to hyperlink to web page or file
	/// </summary>
	public class HyperlinkAction: IAction
	{
		public HyperlinkAction(string url)
		{
			Url = url;
		}
		public string Url { get; set; }
	}
	/// <summary>
	/// Action used to navigate to bookmarked element in report.
	/// </summary>
	public class BookmarkAction: IAction
	{
		public BookmarkAction(int targetPage, Rect targetArea)
		{
			TargetPage = targetPage;
			TargetArea = targetArea;
		}

		public int TargetPage { get; private set; }
		public Rect TargetArea { get; private set; }
	}
	/// <summary>
	/// Action used to drill-through to another report
	/// </summary>
	public class DrillthroughAction : IAction
	{
		public DrillthroughAction(ReportModelBase targetReport)
		{
			TargetReport = targetReport;
		}

		public ReportModelBase TargetReport { get; private set; }
	}
}
