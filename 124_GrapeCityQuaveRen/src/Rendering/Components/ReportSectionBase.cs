using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// How a section's pages are cut: to the page height, or grown to fit the content when the
	/// page height is zero.
	/// </summary>
	internal enum Pagination
	{
		Standard,
		AutoHeight
	}

	/// <summary>
	/// Page settings of a report section (written from its implementations and callers).
	/// </summary>
	internal abstract class PageBase
	{
		public abstract IPageSection PageHeader { get; }
		public abstract IPageSection PageFooter { get; }
		public abstract Pagination Pagination { get; }
		public abstract PageReportModel.Length PageWidth { get; }
		public abstract PageReportModel.Length PageHeight { get; }
		public abstract PageReportModel.Length LeftMargin { get; }
		public abstract PageReportModel.Length TopMargin { get; }
		public abstract PageReportModel.Length RightMargin { get; }
		public abstract PageReportModel.Length BottomMargin { get; }
		public abstract PaperOrientation PaperOrientation { get; }
		/// <summary>
		/// The body the page shows (a section's pages may each have their own).
		/// </summary>
		public abstract IBody Body { get; }
		public abstract bool Hidden { get; }
	}

	/// <summary>
	/// One section of a running report: its body and page, the section width and its data
	/// output settings (written from its implementations and callers).
	/// </summary>
	internal abstract class ReportSectionBase
	{
		public abstract IBody Body { get; }
		public abstract PageBase Page { get; }
		public abstract string Name { get; }
		public abstract PageReportModel.Length Width { get; }
		public abstract string DataElementName { get; }
		public abstract DataElementOutput DataElementOutput { get; }
		public abstract string DisplayName { get; }
		public abstract bool Hidden { get; }
		/// <summary>
		/// The section's pages in order; the exports skip hidden ones.
		/// </summary>
		public abstract IReadOnlyList<PageBase> Pages { get; }
		/// <summary>
		/// Text a table of contents links to the section by; null when the section has none.
		/// </summary>
		public abstract string Label { get; }
	}

	/// <summary>
	/// Running report as the layout engine sees it: its sections, viewer type, first page number
	/// and licensing (written from its implementation and callers).
	/// </summary>
	internal abstract class ReportBase : GrapeCity.QuaveRen.Core.Rendering.Charts.RenderComponentBase
	{
		public abstract IReadOnlyList<ReportSectionBase> ReportSections { get; }
		public abstract PageReportModel.ViewerType ViewerType { get; }
		public abstract int StartPageNumber { get; }
		public abstract LicenseLevel LicenseLevel { get; }
		public virtual EvalPosition EvaluationPosition { get; set; }

		public abstract string GetEvaluationMessage(bool pro);
	}
}
