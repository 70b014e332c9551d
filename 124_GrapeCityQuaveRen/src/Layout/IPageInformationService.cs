namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Page information that expressions read while a report is laid out: the page number and page
	/// count overall, within the current section and across combined reports, and the report items
	/// of the current page. The layout forks one per page; renderers without pages give fixed values.
	/// </summary>
	public interface IPageInformationService
	{
		PageInfoResult GetPageNumber();

		PageInfoResult GetPageCount();

		PageInfoResult GetReportItemsOnCurrentPage(string reportItemName);

		PageInfoResult GetPageNumberInSection();

		PageInfoResult GetPageCountInSection();

		PageInfoResult GetCumulativePageNumber();

		PageInfoResult GetCumulativePageCount();
	}
}
