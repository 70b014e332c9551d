using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using System;
using PageReportApi = GrapeCity.QuaveRen.PageReport;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <summary>
	/// Answers page queries for output rendered as one continuous page. Section and cumulative
	/// values repeat the single-page values, and item lookups are always Invalid.
	/// </summary>
	internal sealed class UnpaginatedPageInformationService : IPageInformationService
	{
		/// <summary>
		/// Set once in either constructor and never changed afterwards.
		/// </summary>
		private readonly int _startPageNumber;

		/// <summary>
		/// Initializes a new instance of <see cref="UnpaginatedPageInformationService"/> for a <see cref="IReport"/>.
		/// </summary>
		/// <param name="report">The report.</param>
		public UnpaginatedPageInformationService(IReport report)
		{
			// A null report falls back to a start page of 1 rather than throwing, unlike the
			// PageReport constructor.
			_startPageNumber = report?.StartPageNumber ?? 1;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="UnpaginatedPageInformationService"/> for a <see cref="PageReportApi"/> object.
		/// </summary>
		/// <param name="pageReport">The <see cref="PageReportApi"/> object.</param>
		public UnpaginatedPageInformationService(PageReportApi pageReport)
		{
			if (pageReport == null)
				throw new ArgumentNullException(nameof(pageReport));
			
			// pageReport.Report is dereferenced without a null check, so a PageReport with no
			// Report throws here.
			_startPageNumber = pageReport.Report.StartPageNumber;
		}

		/// <summary>
		/// Gets a PageInfoResult value for the current page number
		/// </summary>
		/// <returns>A PageInfoResult value for the current page number</returns>
		public PageInfoResult GetPageNumber() => new PageInfoResult(_startPageNumber, PageInfoStatus.Valid, true);

		/// <summary>
		/// Gets a PageInfoResult value for the total page count
		/// </summary>
		/// <returns>A PageInfoResult value for the total page count</returns>
		public PageInfoResult GetPageCount() => new PageInfoResult(_startPageNumber, PageInfoStatus.Valid, true);

		/// <summary>
		/// Returns a PageInfoResult value that contains the slot on the current page for 
		/// the specific report item.
		/// </summary>
		/// <param name="reportItemName">The name of the report item.</param>
		/// <returns>A PageInfoResult value</returns>
		public PageInfoResult GetReportItemsOnCurrentPage(string reportItemName) => PageInfoResult.Invalid;

		/// <summary>
		/// Returns a PageInfoResult value that indicates the index of the start page in the section.
		/// </summary>
		/// <returns>A PageInfoResult object.</returns>
		public PageInfoResult GetPageNumberInSection() => GetPageNumber();

		/// <summary>
		/// Returns a PageInfoResult that indicates the total page count in the section.
		/// </summary>
		/// <returns>A PageInfoResult object.</returns>
		public PageInfoResult GetPageCountInSection() => GetPageCount();

		/// <summary>
		/// Gets a PageInfoResult value for the current page number
		/// </summary>
		/// <returns>A PageInfoResult value for the current page number</returns>
		public PageInfoResult GetCumulativePageNumber() => GetPageNumber();

		/// <summary>
		/// Gets a PageInfoResult value for the total page count
		/// </summary>
		/// <returns>A PageInfoResult value for the total page count</returns>
		public PageInfoResult GetCumulativePageCount() => GetPageCount();
	}
}
