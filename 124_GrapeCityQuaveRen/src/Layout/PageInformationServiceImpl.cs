/*
 * Answers page number and page count queries during layout by reading the shared
 * ReportLayoutState. The root instance registers itself in the report's service container through
 * Inject and removes itself through Eject. Fork creates instances bound to one page and section
 * that share the same state. Numbers are shifted by the report's StartPageNumber minus one, and
 * page counts are marked Dependent until layout is completed.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

using static GrapeCity.QuaveRen.Rendering.GraphicalRenderers.ReportItemExtensions;

namespace GrapeCity.QuaveRen.Layout
{
	internal sealed class PageInformationServiceImpl : IPageInformationService
	{
		public ReportLayoutState ReportState { get; private set; }
		public ILayoutPage CurrentPage { get; private set; }
		public ISectionRegion CurrentSection { get; private set; }
		public IReport Report => ReportState.Report;

		/// <summary>
		/// Each instance, forked ones included, has its own lock, which only serialises queries
		/// made on that instance.
		/// </summary>
		private readonly object _syncRoot = new object();

		public PageInformationServiceImpl(ReportLayoutState reportState)
		{
			ReportState = reportState;
		}

		/// <summary>
		/// Forks share the report state but are never registered in the service container.
		/// </summary>
		private PageInformationServiceImpl(PageInformationServiceImpl current, ILayoutPage page, ISectionRegion section)
		{
			ReportState = current.ReportState;

			CurrentPage = page;
			CurrentSection = section;
		}

		public IPageInformationService Fork(ILayoutPage page, ISectionRegion section) => new PageInformationServiceImpl(this, page, section);

		public void Inject(IReport report)
		{
			if (report.GetService(typeof(IServiceContainer)) is IServiceContainer sc)
				sc.ReplaceService<IPageInformationService>(this);
		}

		public void Eject(IReport report)
		{
			// The service is removed only if the one currently registered is this instance, so a
			// replacement registered later stays in place.
			if (report.GetService(typeof(IServiceContainer)) is IServiceContainer sc
				&& report.GetService(typeof(IPageInformationService)) is IPageInformationService current && current == this)
			{
				sc.RemoveService(typeof(IPageInformationService));
			}
		}

		/// <summary>
		/// For example, a StartPageNumber of 5 makes the first page report 5.
		/// </summary>
		private int PageNumberAdjustment => Report.StartPageNumber - 1;
		private bool IsCompleted => ReportState.IsCompleted;
		private int PageCount => ReportState.PageCount;

		#region PageInformationResolver

		public PageInfoResult GetPageNumber()
		{
			lock (_syncRoot)
			{
				// Only a LayoutPage exposes OriginalPageNumber; any other page type gives an
				// invalid result.
				if (CurrentPage is LayoutPage page)
					return new PageInfoResult(PageNumberAdjustment + page.OriginalPageNumber, PageInfoStatus.Valid, true);
				return PageInfoResult.Invalid;
			}
		}

		public PageInfoResult GetPageCount()
		{
			lock (_syncRoot)
				return new PageInfoResult(PageNumberAdjustment + PageCount, IsCompleted ? PageInfoStatus.Valid : PageInfoStatus.Dependent, true);
		}

		public PageInfoResult GetReportItemsOnCurrentPage(string reportItemName)
		{
			lock (_syncRoot)
			{
				var currentPage = CurrentPage;
				if (currentPage is {BodyArea: { } area})
					return new PageInfoResult(FindReportItems(area, reportItemName).ToArray(), PageInfoStatus.Valid, true);
				return new PageInfoResult(null, PageInfoStatus.Invalid, false);
			}
		}

		public PageInfoResult GetPageNumberInSection()
		{
			// With page 7 in a section that spans pages 5 to 9, this gives 3. Without a valid
			// section range it falls back to the overall page number. No lock is taken here, and
			// no start page offset is applied to in-section numbers.
			GetCurrentRegion(out var page, out var range);
			if (range.Start < 0) return GetPageNumber();
			return new PageInfoResult(page - range.Start + 1, PageInfoStatus.Valid, true);
		}

		public PageInfoResult GetPageCountInSection()
		{
			GetCurrentRegion(out _, out var range);
			if (range.Start < 0) return GetPageCount();
			// For a section spanning pages 5 to 9, the count is 9 - 5 + 1 = 5.
			return new PageInfoResult(range.End - range.Start + 1, PageInfoStatus.Valid, true);
		}

		public PageInfoResult GetCumulativePageNumber()
		{
			lock (_syncRoot)
			{
				// Uses PageNumber instead of OriginalPageNumber, so the cumulative number keeps
				// counting across themes.
				if (CurrentPage is not null)
					return new PageInfoResult(PageNumberAdjustment + CurrentPage.PageNumber, PageInfoStatus.Valid, true);
				return PageInfoResult.Invalid;
			}
		}

		public PageInfoResult GetCumulativePageCount()
		{
			lock (_syncRoot)
				return new PageInfoResult(PageNumberAdjustment + ReportState.TotalPageCount, IsCompleted ? PageInfoStatus.Valid : PageInfoStatus.Dependent, true);
		}
		#endregion

		/// <summary>
		/// Outputs -1 and Range.Invalid when there is no current page. The range also stays invalid
		/// when there is no section or the section's range cannot be found.
		/// </summary>
		private void GetCurrentRegion(out int page, out Range range)
		{
			page = -1;
			range = Range.Invalid;
			if (CurrentPage is null) return;

			page = (CurrentPage as LayoutPage)?.OriginalPageNumber ?? CurrentPage.PageNumber; 

			if (CurrentSection is not null && !ReportState.Sections.GetPageRange(CurrentSection, out range))
				range = Range.Invalid;
		}

		/// <summary>
		/// Searches depth-first and stops descending at a text box whose name matches. It returns
		/// every match in child order, or an empty sequence.
		/// </summary>
		private static IEnumerable<IReportItem> FindReportItems(ILayoutArea area, string name)
		{
			if (area.ReportItem is ITextBox && area.ReportItem.Name == name)
				return new[] { area.ReportItem };

			if (area.Children is not null)
				return from child in area.Children
					where child is not null
					from item in FindReportItems(child, name)
					select item;

			return Enumerable.Empty<IReportItem>();
		}
	}
}
