/*
 * Copies the report-level settings of one Report onto another, then uses that copy to run the
 * report item transformation. CopyFrom assigns each scalar property directly. For each collection
 * it clears the target and refills it with the source's elements. TransformItems fills a fresh
 * Report with CopyFrom and passes that copy, not the argument, to
 * ReportItemsTransformer.Transform.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade;
using static System.Linq.Enumerable;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class ReportExtensions2
	{
		internal static void CopyFrom(this Report pageReport, Report report)
		{
			if(pageReport == null) throw new ArgumentNullException(nameof(pageReport));
			if(report == null) throw new ArgumentNullException(nameof(report));
			pageReport.Author = report.Author;
			pageReport.AutoRefresh = report.AutoRefresh;
			pageReport.Body = report.Body;
			pageReport.BottomMargin = report.BottomMargin;
			// Each collection is cleared before the source is read, so pageReport and report must
			// be different instances, or the collection ends up empty.
			pageReport.Classes.Clear();
			pageReport.Classes.AddRange(report.Classes);
			pageReport.Code = report.Code;
			pageReport.CodeModules.Clear();
			foreach(var module in report.CodeModules)
				pageReport.CodeModules.Add(module);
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
			// The DocumentMap object itself is not replaced; its Source, NumberingStyle and Levels
			// are copied into pageReport's existing map, so both reports need a non-null
			// DocumentMap.
			pageReport.DocumentMap.Source = report.DocumentMap.Source;
			pageReport.DocumentMap.NumberingStyle = report.DocumentMap.NumberingStyle;
			pageReport.DocumentMap.Levels.Clear();
			pageReport.DocumentMap.Levels.AddRange(report.DocumentMap.Levels);
			pageReport.EmbeddedImages.Clear();
			foreach(var image in report.EmbeddedImages)
				pageReport.EmbeddedImages.Add(image);
			pageReport.EmbeddedStyleSheets.Clear();
			pageReport.EmbeddedStyleSheets.AddRange(report.EmbeddedStyleSheets);
			pageReport.InteractiveHeight = report.InteractiveHeight;
			pageReport.InteractiveWidth = report.InteractiveWidth;
			// Unlike the other properties, a null source Language does not overwrite the target;
			// pageReport keeps its current language.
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
			foreach(var param in report.ReportParameters)
				pageReport.ReportParameters.Add(param);
			pageReport.RightMargin = report.RightMargin;
			pageReport.StartPageNumber = report.StartPageNumber;
			pageReport.StyleSheetSource = report.StyleSheetSource;
			pageReport.StyleSheetValue = report.StyleSheetValue;
			pageReport.ThemeUri = report.ThemeUri;
			pageReport.Themes.Clear();
			foreach(var theme in report.Themes)
				pageReport.Themes.Add(theme);
			pageReport.TopMargin = report.TopMargin;
			pageReport.Width = report.Width;
		}

		internal static TransformationInfoEntry[] TransformItems(this Report report)
		{
			if(report == null) throw new ArgumentNullException(nameof(report));
			// The transformer gets a new Report filled from the argument, not the argument itself.
			var copy = new Report();
			copy.CopyFrom(report);
			return ReportItemsTransformer.Transform(copy);
		}
	}
}
