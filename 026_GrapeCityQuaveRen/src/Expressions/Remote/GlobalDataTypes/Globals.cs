using System;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	/// <summary>
	/// Represents the Globals object, which exposes the Report execution time, page and totalpages.
	/// </summary>
	public sealed class Globals
	{
		private readonly IReportInformationService _reportInfo;
		private readonly IPageInformationService _pageInfo;

		internal Globals(IReportInformationService reportInfo, IPageInformationService pageInfo)
		{
			// Both services are required here, so every instance built through this constructor
			// has non-null report and page information.
			_reportInfo = reportInfo ?? throw new ArgumentNullException(nameof(reportInfo));
			_pageInfo = pageInfo ?? throw new ArgumentNullException(nameof(pageInfo));
		}

		/// <summary>
		/// Builds a copy that keeps the report information but uses different page information, so
		/// one report can be evaluated under several page contexts.
		/// </summary>
		private Globals(Globals current, IPageInformationService pageInfo)
		{
			_pageInfo = pageInfo ?? throw new ArgumentNullException(nameof(pageInfo));
			_reportInfo = current._reportInfo;
		}

		/// <summary>
		/// The original instance is left unchanged; only the returned copy sees the new page
		/// information.
		/// </summary>
		internal Globals Fork(IPageInformationService pageInfo)
		{
			return new Globals(this, pageInfo);
		}

		/// <summary>
		/// Represents date and time when the report was generated.
		/// </summary>
		public DateTime ExecutionTime => _reportInfo.ExecutionTime;

		/// <summary>
		/// Represents the report folder on the server.
		/// </summary>
		public string ReportFolder => _reportInfo.ReportFolder;

		/// <summary>
		/// Represents the report name. The displayed name in the Report Manager might be different from the name on the server.
		/// This is because the report names on the server are case sensitive and two reports can have case sensitive names.
		/// </summary>
		public string ReportName => _reportInfo.ReportName;

		/// <summary>
		/// Returns the current page number in the report. If there is a context involved, such as the current page of a group footer within the group, you need to use the Globals.PageNumberInSection property which will return the page number within the group 
		/// (restarted at 1). The Globals.PageNumber returns the page number of the full, rendered report, once the report is finished rendering.
		/// </summary>
		public object PageNumber
		{
			get { return GetPageInformation(pageInfo => pageInfo.GetPageNumber()); }
		}

		/// <summary>
		/// Returns the total number of pages in the report. If there is a context involved, such as the last footer within the group, you need to use the Globals.TotalPagesInSection property which will return the total number of pages in the group 
		/// (restarted at 1). The Globals.TotalPages returns the last page number of the full, rendered report.
		/// </summary>
		public object TotalPages
		{
			get { return GetPageInformation(pageInfo => pageInfo.GetPageCount()); }
		}

		/// <summary>
		/// Gets the current page number relative to its section (restarted at 1).
		/// </summary>
		public object PageNumberInSection
		{
			get { return GetPageInformation(pageInfo => pageInfo.GetPageNumberInSection()); }
		}

		/// <summary>
		/// Gets the total number of pages in the section.
		/// </summary>
		public object TotalPagesInSection
		{
			get { return GetPageInformation(pageInfo => pageInfo.GetPageCountInSection()); }
		}

		/// <summary>
		/// Gets the current page number relative to the entire report (not restarted at 1).
		/// </summary>
		public object CumulativePageNumber
		{
			get { return GetPageInformation(pageInfo => pageInfo.GetCumulativePageNumber()); }
		}

		/// <summary>
		/// Gets the total number of pages in the entire report.
		/// </summary>
		public object CumulativeTotalPages
		{
			get { return GetPageInformation(pageInfo => pageInfo.GetCumulativePageCount()); }
		}

		private object GetPageInformation(Func<IPageInformationService, PageInfoResult> getter)
		{
			// A pending page value is shown as the character '?' rather than null, so expressions
			// can still display something before layout is complete.
			return GetPageInformation(getter, '?');
		}

		/// <summary>
		/// Returns the placeholder while the value is still pending, the value once it is known,
		/// and null when there is no page service or no value.
		/// </summary>
		private object GetPageInformation(Func<IPageInformationService, PageInfoResult> getter, object pendingPlaceholder)
		{
			// The null check guards the lookup even though both constructors reject a null page
			// service.
			var finger = _pageInfo;
			if (finger == null)
			{
				return null;
			}
			PageInfoResult result = getter(finger);
			if (result.Status == PageInfoStatus.Pending)
			{
				return pendingPlaceholder;
			}
			if (result.HasValue && result.Value != null)
			{
				return result.Value;
			}
			return null;
		}

		[System.Runtime.CompilerServices.IndexerName("Properties")]
		public object this[string name] => this.GetProperty(name);
	}
}
