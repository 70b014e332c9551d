/*
 * Represents a subreport item during rendering and builds its inner report lazily from the
 * definition, data scope and parent report culture the first time Report is read. A failure while
 * building is caught and kept, so later reads return null without retrying and ProcessedWithError
 * becomes true. NoRows and the two covering text boxes let callers show a no-rows message or the
 * error message in place of the subreport, sized to the subreport's own box.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using TextBoxProgram = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.TextBoxProgram;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal sealed class Subreport : ReportItemBase<GrapeCity.QuaveRen.PageReportModel.Subreport, SubreportProgram>, ISubreport
	{
		internal readonly string ErrorMessage;

		private IReport _report;
		private Exception _error;

		public Subreport(SubreportProgram program, SubreportDataScope dataScope, string errorMessage) : base(program, dataScope)
		{
			ErrorMessage = errorMessage;
		}

		public string NoRowsMessage => Program.NoRowsMessage.Invoke(DataScope);

		public bool ProcessedWithError => Report == null && _error != null;

		public IReport Report
		{
			get
			{
				if (_report != null)
					return _report;
				if (_error != null)
					return null;
				try
				{
					_report = RenderingContext.CreateSubreportReport(ReportItemDefinition, DataScope, Program.Report.Culture);
					// The result is ignored here; any exception this call throws is caught below
					// and recorded the same way as a build failure.
					CalcNoRows(_report);
				}
				catch (Exception err)
				{
					_report = null;
					_error = err;
				}
				return _report;
			}
		}

		public bool NoRows => !ProcessedWithError && CalcNoRows(Report);

		/// <summary>
		/// True for a missing report or when every top-level data region in the body has no rows; a
		/// body with no data regions counts as having rows. For example, two regions with only one
		/// empty gives false.
		/// </summary>
		private static bool CalcNoRows(IReport report)
		{
			if (report == null)
				return true;
			var dataRegions = report.Body.ReportItems.OfType<IDataRegion>().ToArray();
			if (dataRegions.Any())
				return dataRegions.All(r => r.NoRows);
			return false;
		}

		public ITextBox NoRowsTextBox => CreateCoveringTextBox(this, Name + "_NoRowsMessage", ReportItemDefinition.NoRows, DataScope);
		public ITextBox ErrorTextBox => CreateCoveringTextBox(this, Name + "_ErrorMessage", ExpressionInfo.FromString(ErrorMessage), DataScope);

		public string OverflowName => ReportItemDefinition.OverflowName;

		public string PageName => Program.PageName.Invoke(DataScope);

		/// <summary>
		/// Places the text box at the item's origin with the item's width, height and style so it
		/// covers the item, and takes its program from the item's rendering context.
		/// </summary>
		internal static ITextBox CreateCoveringTextBox(ExpressionItem itemInternal, string name, ExpressionInfo value, IDataScopeInternal dataScope)
		{
			var textBoxDefinition = new GrapeCity.QuaveRen.PageReportModel.TextBox
			{
				Name = name,
				Value = value,
				Left = Length.Zero,
				Top = Length.Zero,
				Width = itemInternal.ReportItemDefinition.Width,
				Height = itemInternal.ReportItemDefinition.Height,
				Style = itemInternal.ReportItemDefinition.Style
			};

			var textBoxProgram = (TextBoxProgram)itemInternal.Program.RenderingContext.GetProgram(textBoxDefinition, dataScope);

			return new TextBox(textBoxProgram, dataScope);
		}
	}
}
