using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// The report's Language (PropertyAttributeFactory): a string constant or an expression, with the specific
	/// cultures' names as standard values. Written from its caller, like the font family converter.
	/// </summary>
	internal sealed class LanguageExpressionInfoConverter : StringExpressionInfoConverter
	{
		private static StandardValuesCollection _languages;

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) =>
			_languages ?? (_languages = new StandardValuesCollection(CultureInfo.GetCultures(CultureTypes.SpecificCultures)
				.Select(c => c.Name).OrderBy(n => n).Select(n => ExpressionInfo.Parse(n, ExpressionResultType.String)).ToArray()));
	}

	/// <summary>
	/// The image item's MIMEType (PropertyAttributeFactory): a string constant or an expression, with the image
	/// types a report definition allows as standard values. Written from its caller.
	/// </summary>
	internal sealed class MimeTypeExpressionInfoConverter : StringExpressionInfoConverter
	{
		private static readonly string[] MimeTypes = { "image/bmp", "image/jpeg", "image/gif", "image/png", "image/x-png" };

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) =>
			new StandardValuesCollection(MimeTypes.Select(t => ExpressionInfo.Parse(t, ExpressionResultType.String)).ToArray());
	}
}

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.SmartPanelUITypeEditors
{
	// The page report properties whose editor is a page of the item's smart panel (PropertyAttributeFactory):
	// each runs the command that opens that page, as the report's themes editor does. Written from their caller.

	internal sealed class ChartCustomPaletteColorsUiTypeEditor : SmartPanelUiTypeEditor<global::GrapeCity.QuaveRen.PageReportModel.Chart>
	{
		public ChartCustomPaletteColorsUiTypeEditor() : base(DdrCommands.EditCustomPaletteColors) { }
	}

	internal sealed class FiltersUiTypeEditor<T> : SmartPanelUiTypeEditor<T> where T : IComponent
	{
		public FiltersUiTypeEditor() : base(DdrCommands.EditFilters) { }
	}

	internal sealed class ReportParametersUiTypeEditor : SmartPanelUiTypeEditor<Report>
	{
		public ReportParametersUiTypeEditor() : base(DdrCommands.ReportParams) { }
	}

	internal sealed class ReportClassesUiTypeEditor : SmartPanelUiTypeEditor<Report>
	{
		public ReportClassesUiTypeEditor() : base(DdrCommands.ReportClasses) { }
	}

	internal sealed class ReportImagesUiTypeEditor : SmartPanelUiTypeEditor<Report>
	{
		public ReportImagesUiTypeEditor() : base(DdrCommands.ReportImages) { }
	}

	internal sealed class ReportReferencesUiTypeEditor : SmartPanelUiTypeEditor<Report>
	{
		public ReportReferencesUiTypeEditor() : base(DdrCommands.ReportReferences) { }
	}

	// DdrCommands.Parameters is the subreport's edit-parameters command (0xF01A), which opens its parameters page.
	internal sealed class SubreportParametersUiTypeEditor : SmartPanelUiTypeEditor<SubreportDesigner>
	{
		public SubreportParametersUiTypeEditor() : base(DdrCommands.Parameters) { }
	}

	// The subreport's ReportName: the designer's Properties command opens its smart panel, whose general page names the report.
	internal sealed class SubreportReportNameTypeEditor : SmartPanelUiTypeEditor<SubreportDesigner>
	{
		public SubreportReportNameTypeEditor() : base(DdrCommands.Properties) { }
	}
}
