/*
 * Builds a report section from its definition. The body is laid out in the page's columns and
 * spacing, and the page carries its own header and footer. The display name and hidden flag are
 * evaluated once, in the given data scope, at construction. Fork rebuilds the whole section in a
 * forked data scope, so those values are evaluated again there.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.QuaveRen.Rendering.Layout;
using GrapeCity.QuaveRen.Rendering.RenderingTree;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;
using GrapeCity.QuaveRen.Core.Rendering;
using ReportSectionDef = GrapeCity.QuaveRen.PageReportModel.ReportSection;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal sealed class ReportSection : ReportSectionBase
	{
		private readonly ReportSectionDef Definition;
		private readonly IReportRenderingContext _context;
		private readonly IDataScopeInternal _dataScope;

		internal ReportSection(ReportSectionDef def, IReportRenderingContext context, IDataScopeInternal dataScope)
		{
			Definition = def;
			_context = context;
			_dataScope = dataScope;
			// The body receives the page's column count and spacing, so the page definition
			// decides the column layout.
			Body = new Body(def.Body, context, dataScope, def.Page.Columns, def.Page.ColumnSpacing);
			Page = new ReportSectionPage(def.Page, context, dataScope);
			var summaryExpCompiler = new ExpressionsCompiler(context.ConstEvaluator, context.ThemeCount > 1, dataScope.DataContent);
			// Name is passed as the fallback, and the result selector also returns Name when the
			// expression yields null or an empty string.
			DisplayName = summaryExpCompiler.CompileExpression<string>(Definition.DisplayName, Name, s => !string.IsNullOrEmpty(s) ? s : Name)(dataScope);
			Hidden = dataScope.EvaluateBool(Definition.Visibility.Hidden);
		}

		/// <summary>
		/// Builds a new body, page, DisplayName and Hidden; only the definition and rendering
		/// context are reused.
		/// </summary>
		internal ReportSection Fork(RenderingContext renderingContext)
		{
			var dataScope = _dataScope.Fork(renderingContext);
			return new ReportSection(Definition, _context, dataScope);
		}

		public override IBody Body { get; }
		public override PageBase Page { get; }
		public override string Name => Definition.Name;
		public override GrapeCity.QuaveRen.PageReportModel.Length Width => Definition.Width;
		/// <summary>
		/// An empty or missing DataElementName falls back to the section's Name.
		/// </summary>
		public override string DataElementName
			=> string.IsNullOrEmpty(Definition.DataElementName) ? Name : Definition.DataElementName;
		public override GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput DataElementOutput
		{
			get
			{
				switch (Definition.DataElementOutput)
				{
					case GrapeCity.QuaveRen.PageReportModel.DataElementOutput.Output:
						return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput.Output;
					case GrapeCity.QuaveRen.PageReportModel.DataElementOutput.ContentsOnly:
						return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput.ContentsOnly;
					case GrapeCity.QuaveRen.PageReportModel.DataElementOutput.NoOutput:
						return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput.NoOutput;
					// Unknown values map to ContentsOnly.
					default:
						return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput.ContentsOnly;
				}
			}
		}

		public override string DisplayName { get; }
		public override bool Hidden { get; }
	}
}
