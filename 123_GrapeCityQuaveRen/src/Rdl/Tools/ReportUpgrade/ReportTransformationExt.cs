/*
 * Prepares a report for item transformation. A new Report receives the source report's top-level
 * properties and collection contents, and that copy is passed to ReportItemsTransformer.Transform.
 * The copy step only reads the source report.
 */
namespace GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade
{
	using System;
	using PageReportModel;

	internal static class ReportTransformationExt
	{
		/// <summary>
		/// Each target collection is cleared before being refilled, so its old contents are
		/// dropped, never merged. Items and object-valued properties such as Body or PageHeader are
		/// assigned as-is, with no cloning done here.
		/// </summary>
		internal static void CopyReportProperties(this Report pageReport, Report report)
		{
			if (pageReport == null)
				throw new ArgumentNullException(nameof(pageReport));
			if (report == null)
				throw new ArgumentNullException(nameof(report));

			pageReport.Author = report.Author;
			pageReport.AutoRefresh = report.AutoRefresh;

			pageReport.Body = report.Body;
			pageReport.BottomMargin = report.BottomMargin;
			pageReport.Classes.Clear();
			pageReport.Classes.AddRange(report.Classes);
			pageReport.Code = report.Code;

			pageReport.CodeModules.Clear();
			foreach (var codeModule in report.CodeModules)
			{
				pageReport.CodeModules.Add(codeModule);
			}

			pageReport.CollateBy = report.CollateBy;
			pageReport.ConsumeContainerWhitespace = report.ConsumeContainerWhitespace;
			pageReport.Custom = report.Custom;

			pageReport.CustomProperties.Clear();
			pageReport.CustomProperties.AddRange(report.CustomProperties);
			pageReport.DataElementName = report.DataElementName;
			pageReport.DataElementStyle = report.DataElementStyle;
			pageReport.DataSchema = report.DataSchema;

			pageReport.DataSets.Clear();
			pageReport.DataSets.AddRange(report.DataSets);

			pageReport.DataSources.Clear();
			pageReport.DataSources.AddRange(report.DataSources);

			pageReport.DataTransform = report.DataTransform;
			pageReport.Description = report.Description;

			// The target's existing DocumentMap object is kept and its fields are overwritten, so
			// both reports must already have a non-null DocumentMap.
			pageReport.DocumentMap.Source = report.DocumentMap.Source;
			pageReport.DocumentMap.NumberingStyle = report.DocumentMap.NumberingStyle;

			pageReport.DocumentMap.Levels.Clear();
			pageReport.DocumentMap.Levels.AddRange(report.DocumentMap.Levels);

			pageReport.EmbeddedImages.Clear();
			foreach (EmbeddedImage image in report.EmbeddedImages)
				pageReport.EmbeddedImages.Add(image);

			pageReport.EmbeddedStyleSheets.Clear();
			pageReport.EmbeddedStyleSheets.AddRange(report.EmbeddedStyleSheets);

			pageReport.InteractiveHeight = report.InteractiveHeight;
			pageReport.InteractiveWidth = report.InteractiveWidth;
			// A null source Language leaves the target's current language unchanged, unlike the
			// other properties, which are copied even when null.
			pageReport.Language = report.Language ?? pageReport.Language;
			pageReport.Layers.Clear();
			pageReport.Layers.AddRange(report.Layers);

			pageReport.LeftMargin = report.LeftMargin;
			pageReport.MasterReport = report.MasterReport;
			pageReport.Name = report.Name;
			pageReport.PageFooter = report.PageFooter;
			pageReport.PageHeader = report.PageHeader;
			pageReport.PageHeight = report.PageHeight;
			pageReport.PageWidth = report.PageWidth;
			pageReport.PaperOrientation = report.PaperOrientation;

			pageReport.ReportParameters.Clear();
			foreach (ReportParameter p in report.ReportParameters)
				pageReport.ReportParameters.Add(p);

			pageReport.RightMargin = report.RightMargin;
			pageReport.StartPageNumber = report.StartPageNumber;
			pageReport.StyleSheetSource = report.StyleSheetSource;
			pageReport.StyleSheetValue = report.StyleSheetValue;
			pageReport.ThemeUri = report.ThemeUri;

			pageReport.Themes.Clear();
			foreach (var theme in report.Themes)
				pageReport.Themes.Add(theme);

			pageReport.TopMargin = report.TopMargin;
			pageReport.Width = report.Width;
		}

		/// <summary>
		/// The source report is not passed to the transformer directly. A fresh Report is filled
		/// from it, and the transformer's entries for that copy are returned.
		/// </summary>
		internal static TransformationInfoEntry[] TransformReportItems(this Report report)
		{
			if (report == null)
				throw new ArgumentNullException(nameof(report));

			var pageReport = new Report();
			pageReport.CopyReportProperties(report);

			return ReportItemsTransformer.Transform(pageReport);
		}
	}
}
