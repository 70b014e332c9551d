/*
 * Rebuilds a Report as a PageReport and runs report-item transformation on it.
 * CopyReportProperties overwrites the target's Report properties one by one from the source. Each
 * collection is emptied and then refilled, so the target mirrors the source instead of merging
 * with it. TransformReportItems fills a new PageReport this way and returns what
 * ReportItemsTransformer produces from it.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ReportsCore.Tools.ReportUpgrade
{
    internal static class ReportTransformationExt
    {
        /// <summary>
        /// Only the two arguments are checked. If pageReport.Report or report.DocumentMap is null,
        /// a NullReferenceException stops the copy partway, after earlier properties have already
        /// been written.
        /// </summary>
        internal static void CopyReportProperties(this PageReport pageReport, Report report)
        {
            if (pageReport == null)
                throw new ArgumentNullException(nameof(pageReport));
            if (report == null)
                throw new ArgumentNullException(nameof(report));

            pageReport.Report.Author = report.Author;
            pageReport.Report.AutoRefresh = report.AutoRefresh;
            pageReport.Report.Body = report.Body;
            pageReport.Report.BottomMargin = report.BottomMargin;
            // Clearing first keeps the target's list equal to the source's. Without it, classes
            // already in the target would stay next to the copied ones, duplicates included.
            pageReport.Report.Classes.Clear();
            pageReport.Report.Classes.AddRange(report.Classes);
            pageReport.Report.Code = report.Code;
            pageReport.Report.CodeModules.Clear();
            foreach (string item in report.CodeModules)
                pageReport.Report.CodeModules.Add(item);
            pageReport.Report.CollateBy = report.CollateBy;
            pageReport.Report.ConsumeContainerWhitespace = report.ConsumeContainerWhitespace;
            pageReport.Report.Custom = report.Custom;
            pageReport.Report.CustomProperties.Clear();
            pageReport.Report.CustomProperties.AddRange(report.CustomProperties);
            pageReport.Report.DataElementName = report.DataElementName;
            pageReport.Report.DataElementStyle = report.DataElementStyle;
            pageReport.Report.DataSchema = report.DataSchema;
            pageReport.Report.DataSets.Clear();
            // If the source list is null, AddRange adds nothing, so after the Clear above the
            // target's data sets stay empty instead of failing.
            CollectionExtensions.AddRange<IDataSet>(pageReport.Report.DataSets, report.DataSets);
            pageReport.Report.DataSources.Clear();
            CollectionExtensions.AddRange<DataSource>(pageReport.Report.DataSources, report.DataSources);
            pageReport.Report.DataTransform = report.DataTransform;
            pageReport.Report.Description = report.Description;
            // The target keeps its own DocumentMap object and has its source, numbering style and
            // levels overwritten, rather than taking the source's object.
            pageReport.Report.DocumentMap.Source = report.DocumentMap.Source;
            pageReport.Report.DocumentMap.NumberingStyle = report.DocumentMap.NumberingStyle;
            pageReport.Report.DocumentMap.Levels.Clear();
            pageReport.Report.DocumentMap.Levels.AddRange(report.DocumentMap.Levels);
            pageReport.Report.EmbeddedImages.Clear();
            foreach (EmbeddedImage item in report.EmbeddedImages)
                pageReport.Report.EmbeddedImages.Add(item);
            pageReport.Report.EmbeddedStyleSheets.Clear();
            pageReport.Report.EmbeddedStyleSheets.AddRange(report.EmbeddedStyleSheets);
            pageReport.Report.InteractiveHeight = report.InteractiveHeight;
            pageReport.Report.InteractiveWidth = report.InteractiveWidth;
            // Unlike the other properties, Language falls back to the target's current value when
            // the source has none. A null language therefore never replaces an existing one.
            pageReport.Report.Language = report.Language ?? pageReport.Report.Language;
            pageReport.Report.Layers.Clear();
            CollectionExtensions.AddRange<Layer>(pageReport.Report.Layers, report.Layers);
            pageReport.Report.LeftMargin = report.LeftMargin;
            pageReport.Report.MasterReport = report.MasterReport;
            pageReport.Report.Name = report.Name;
            pageReport.Report.PageFooter = report.PageFooter;
            pageReport.Report.PageHeader = report.PageHeader;
            pageReport.Report.PageHeight = report.PageHeight;
            pageReport.Report.PageWidth = report.PageWidth;
            pageReport.Report.PaperOrientation = report.PaperOrientation;
            pageReport.Report.ReportParameters.Clear();
            foreach (ReportParameter item in report.ReportParameters)
                pageReport.Report.ReportParameters.Add(item);
            pageReport.Report.RightMargin = report.RightMargin;
            pageReport.Report.StartPageNumber = report.StartPageNumber;
            pageReport.Report.StyleSheetSource = report.StyleSheetSource;
            pageReport.Report.StyleSheetValue = report.StyleSheetValue;
            pageReport.Report.ThemeUri = report.ThemeUri;
            pageReport.Report.Themes.Clear();
            foreach (string item in report.Themes)
                pageReport.Report.Themes.Add(item);
            pageReport.Report.TopMargin = report.TopMargin;
            pageReport.Report.Width = report.Width;
        }

        /// <summary>
        /// Rejects a null report first. It then builds a fresh PageReport whose Report mirrors the
        /// source and returns the entries from ReportItemsTransformer.Transform run on it.
        /// </summary>
        internal static TransformationInfoEntry[] TransformReportItems(this Report report)
        {
            if (report == null)
                throw new ArgumentNullException(nameof(report));
            var pr = new PageReport();
            // The copy must come before Transform, because pr carries the source's content only
            // after this call.
            CopyReportProperties(pr, report);
            return ReportItemsTransformer.Transform(pr);
        }
    }
}
