/*
 * Presents a whole report definition as a single ReportSectionBase named MainSection. Its body,
 * page header and page footer are either built here from the definition or passed in by the
 * caller. PageAdapter maps the report's page size, margins, orientation and pagination onto one
 * page. Fork always takes the building path, so a forked adapter gets new body and page sections
 * in the forked data scope.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Layout;
using GrapeCity.QuaveRen.Rendering.Tools;
using ReportDef = GrapeCity.QuaveRen.PageReportModel.Report;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal sealed class ReportSectionAdapter : ReportSectionBase
	{
		private readonly ReportDef _definition;
		private readonly IBody _body;
		private readonly IReportRenderingContext _context;
		private readonly IDataScopeInternal _dataScope;

		public ReportSectionAdapter(ReportDef definition, IReportRenderingContext context, IDataScopeInternal dataScope)
		{
			_definition = definition;
			// _body must be set before Page because PageAdapter takes it. Header and footer
			// sections are made only when the definition has them, and are null otherwise.
			_body = new RenderedBody(definition.Body, context, dataScope);
			_context = context;
			_dataScope = dataScope;
			Page = new PageAdapter(definition, definition.PageHeader != null ? new PageSection2(context, definition.PageHeader, dataScope) : null, definition.PageFooter != null ? new PageSection2(context, definition.PageFooter, dataScope) : null, _body);
		}

		/// <summary>
		/// The section of a report that already holds its body and page sections (the built
		/// ReportRenderer), so both share them.
		/// </summary>
		internal ReportSectionAdapter(ReportDef definition, IReportRenderingContext context, IDataScopeInternal dataScope, IBody body, IPageSection pageHeader, IPageSection pageFooter)
		{
			_definition = definition;
			_body = body;
			_context = context;
			_dataScope = dataScope;
			Page = new PageAdapter(definition, pageHeader, pageFooter, body);
		}

		internal ReportSectionAdapter Fork(RenderingContext renderingContext)
		{
			// Calls the building constructor, so a body and sections passed to the second
			// constructor are not carried into the fork.
			var dataScope = ReportItemExtensions4.ForkDataScope(_dataScope, renderingContext);
			return new ReportSectionAdapter(_definition, _context, dataScope);
		}
		public override IBody Body => _body;
		public override PageBase Page { get; }
		/// <summary>
		/// Fixed name; DisplayName returns it too.
		/// </summary>
		public override string Name => "MainSection";
		public override GrapeCity.QuaveRen.PageReportModel.Length Width => _definition.Width;
		public override string DataElementName => _definition.DataElementName;
		/// <summary>
		/// Section-level values are constant: always ContentsOnly, never hidden, no label.
		/// </summary>
		public override DataElementOutput DataElementOutput => DataElementOutput.ContentsOnly;
		public override string DisplayName => Name;
		public override bool Hidden => false;
		/// <summary>
		/// A new one-element array holding Page on each read.
		/// </summary>
		public override IReadOnlyList<PageBase> Pages => new[] { Page };
		public override string Label => null;
	}

	/// <summary>
	/// Page settings read from the report definition on every access; the body, header and footer
	/// are supplied by the caller.
	/// </summary>
	internal class PageAdapter : PageBase
	{
		/// <summary>
		/// Used when the definition's page width or height is not valid; margins fall back to zero
		/// instead.
		/// </summary>
		private static readonly GrapeCity.QuaveRen.PageReportModel.Length DefaultPageHeight = new GrapeCity.QuaveRen.PageReportModel.Length("11in");
		private static readonly GrapeCity.QuaveRen.PageReportModel.Length DefaultPageWidth = new GrapeCity.QuaveRen.PageReportModel.Length("8.5in");
		private readonly ReportDef _definition;

		public PageAdapter(ReportDef def, IPageSection header, IPageSection footer, IBody body)
		{
			_definition = def;
			PageHeader = header;
			PageFooter = footer;
			Body = body;
		}

		public override IBody Body { get; }
		public override bool Hidden => false;
		/// <summary>
		/// Only Landscape maps to Landscape; every other orientation becomes Portrait.
		/// </summary>
		public override PaperOrientation PaperOrientation => _definition.PaperOrientation == GrapeCity.QuaveRen.PageReportModel.PaperOrientation.Landscape ? PaperOrientation.Landscape : PaperOrientation.Portrait;

		public override IPageSection PageFooter { get; }
		/// <summary>
		/// Checks the raw definition value: a PageHeight of exactly zero selects AutoHeight and any
		/// other value Standard, regardless of the default that the PageHeight property
		/// substitutes.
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
