/*
 * Maps one section's page definition onto a page. Width and height fall back to 8.5in by 11in, and
 * margins to zero, when the defined value is not valid. Header and footer PageSection objects are
 * built at construction, but only when the definition has them. Pagination switches to AutoHeight
 * when the defined page height is exactly zero.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Tools;
using ReportSectionPageDef = GrapeCity.QuaveRen.PageReportModel.ReportSectionPage;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal sealed class ReportSectionPage : PageBase
	{
		private static readonly Length DefaultPageHeight = new Length("11in");
		private static readonly Length DefaultPageWidth = new Length("8.5in");
		private readonly ReportSectionPageDef Definition;

		public ReportSectionPage(ReportSectionPageDef reportSectionPage, IReportRenderingContext context, IDataScopeInternal dataScope)
		{
			Definition = reportSectionPage;
			// Null when the definition lacks a header or footer; both sections share the data
			// scope given to this page.
			PageHeader = Definition.PageHeader != null ? new PageSection(context, Definition.PageHeader, dataScope): null;
			PageFooter = Definition.PageFooter != null ? new PageSection(context, Definition.PageFooter, dataScope) : null;
		}

		public override Length PageWidth => Definition.PageWidth.MakeValid(DefaultPageWidth);
		public override Length PageHeight => Definition.PageHeight.MakeValid(DefaultPageHeight);
		public override GrapeCity.QuaveRen.PageReportModel.Length LeftMargin => Definition.LeftMargin.MakeValid(GrapeCity.QuaveRen.PageReportModel.Length.Zero);
		public override GrapeCity.QuaveRen.PageReportModel.Length TopMargin => Definition.TopMargin.MakeValid(GrapeCity.QuaveRen.PageReportModel.Length.Zero);
		public override GrapeCity.QuaveRen.PageReportModel.Length RightMargin => Definition.RightMargin.MakeValid(GrapeCity.QuaveRen.PageReportModel.Length.Zero);
		public override GrapeCity.QuaveRen.PageReportModel.Length BottomMargin => Definition.BottomMargin.MakeValid(GrapeCity.QuaveRen.PageReportModel.Length.Zero);
		public override IPageSection PageFooter { get; }
		public override IPageSection PageHeader { get; }
		/// <summary>
		/// Compares the raw definition value, not the PageHeight property, so the 11in default
		/// plays no part in this choice.
		/// </summary>
		public override Pagination Pagination => Definition.PageHeight == GrapeCity.QuaveRen.PageReportModel.Length.Zero ? Pagination.AutoHeight : Pagination.Standard;
	}
}
