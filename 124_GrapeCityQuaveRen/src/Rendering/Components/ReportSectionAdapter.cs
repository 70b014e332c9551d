using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Layout;
using GrapeCity.QuaveRen.Rendering.Tools;
using ReportDef = GrapeCity.QuaveRen.PageReportModel.Report;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Presents a single-section report as one section so it can use the same rendering path as
	/// sectioned reports. Its name, output mode and visibility are fixed.
	/// </summary>
	internal sealed class ReportSectionAdapter : ReportSectionBase
	{
		private readonly ReportDef _definition;
		private readonly Body _body;
		private readonly IReportRenderingContext _context;
		private readonly IDataScopeInternal _dataScope;

		public ReportSectionAdapter(ReportDef definition, IReportRenderingContext context, IDataScopeInternal dataScope)
		{
			_definition = definition;
			// Here column settings come from the body definition, unlike sectioned reports, where
			// they come from the page.
			_body = new Body(definition.Body, context, dataScope, definition.Body.Columns, definition.Body.ColumnSpacing);
			_context = context;
			_dataScope = dataScope;
			Page = new PageAdapter(definition, definition.PageHeader != null ? new PageSection(context, definition.PageHeader, dataScope) : null, definition.PageFooter != null ? new PageSection(context, definition.PageFooter, dataScope) : null);
		}

		/// <summary>
		/// Creates a fresh adapter on a forked data scope. Body and page sections are rebuilt
		/// against it.
		/// </summary>
		internal ReportSectionAdapter Fork(RenderingContext renderingContext)
		{
			var dataScope = _dataScope.Fork(renderingContext);
			return new ReportSectionAdapter(_definition, _context, dataScope);
		}
		public override IBody Body => _body;
		public override PageBase Page { get; }
		/// <summary>
		/// This fixed name also serves as DisplayName.
		/// </summary>
		public override string Name => "MainSection";
		public override GrapeCity.QuaveRen.PageReportModel.Length Width => _definition.Width;
		public override string DataElementName => _definition.DataElementName;
		public override DataElementOutput DataElementOutput => DataElementOutput.ContentsOnly;
		public override string DisplayName => Name;
		public override bool Hidden => false;
	}

	/// <summary>
	/// Page settings read directly from the report definition, with the same fallbacks as
	/// ReportSectionPage: Letter size when invalid, and zero margins when invalid.
	/// </summary>
	internal class PageAdapter : PageBase
	{
		private static readonly GrapeCity.QuaveRen.PageReportModel.Length DefaultPageHeight = new GrapeCity.QuaveRen.PageReportModel.Length("11in");
		private static readonly GrapeCity.QuaveRen.PageReportModel.Length DefaultPageWidth = new GrapeCity.QuaveRen.PageReportModel.Length("8.5in");
		private readonly ReportDef _definition;

		public PageAdapter(ReportDef def, IPageSection header, IPageSection footer)
		{
			_definition = def;
			PageHeader = header;
			PageFooter = footer;
		}

		public override IPageSection PageFooter { get; }
		/// <summary>
		/// A raw page height of zero means automatic height, even though PageHeight reports the
		/// 11in default for it.
		/// </summary>
		public override Pagination Pagination => _definition.PageHeight == GrapeCity.QuaveRen.PageReportModel.Length.Zero ? Pagination.AutoHeight : Pagination.Standard;
		public override IPageSection PageHeader { get; }
		public override GrapeCity.QuaveRen.PageReportModel.Length PageWidth => _definition.PageWidth.MakeValid(DefaultPageWidth);
		public override GrapeCity.QuaveRen.PageReportModel.Length PageHeight => _definition.PageHeight.MakeValid(DefaultPageHeight);
		public override GrapeCity.QuaveRen.PageReportModel.Length LeftMargin => _definition.LeftMargin.MakeValid(GrapeCity.QuaveRen.PageReportModel.Length.Zero);
		public override GrapeCity.QuaveRen.PageReportModel.Length TopMargin => _definition.TopMargin.MakeValid(GrapeCity.QuaveRen.PageReportModel.Length.Zero);
		public override GrapeCity.QuaveRen.PageReportModel.Length RightMargin => _definition.RightMargin.MakeValid(GrapeCity.QuaveRen.PageReportModel.Length.Zero);
		public override GrapeCity.QuaveRen.PageReportModel.Length BottomMargin => _definition.BottomMargin.MakeValid(GrapeCity.QuaveRen.PageReportModel.Length.Zero);
	}
}
