/*
 * Walks a report component tree and fills a second Report from an existing one, so that the report
 * item transformer runs on a separate Report object rather than the one passed in. CopyFrom moves
 * the report-level settings and collections from one Report to another. CloneAndTransform builds a
 * fresh Report, fills it through CopyFrom and returns the transformer's entries. Traverse visits
 * components depth first and gives tablixes special treatment.
 */
using System;
using System.CodeDom;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class ComponentTraversal
    {
        /// <summary>
        /// Visits in pre-order: the action runs on a component before any of its children, and
        /// recursion only continues into components that are containers. A null component ends that
        /// branch, and a null action still lets the walk proceed without doing anything.
        /// </summary>
        public static void Traverse(IReportComponent component, Action<IReportComponent> Action)
        {
            if (component == null)
                return;

            Action?.Invoke(component);

            if (!(component is IReportComponentContainer container))
                return;

            // A Tablix is walked through its corner, column hierarchy, row hierarchy and body, in
            // that order, instead of its Components list. A missing list is treated as empty, and
            // null entries are skipped by the null check on entry.
            var components = component is Tablix tablix ?
                (System.Collections.Generic.IEnumerable<IReportComponent>)new IReportComponent[] { tablix.TablixCorner, tablix.TablixColumnHierarchy, tablix.TablixRowHierarchy, tablix.TablixBody } :
                container.Components;

            (components ?? Enumerable.Empty<IReportComponent>()).ForEach(_ => Traverse(_, Action));
        }
    }

    internal static class ReportCopyExtensions
    {
        /// <summary>
        /// Overwrites pageReport with the values of report, and both must be non-null. Each
        /// collection is cleared before the source items are added, so the target ends with the
        /// source's items instead of a merge of both.
        /// </summary>
        internal static void CopyFrom(this Report pageReport, Report report)
        {
            if (pageReport == null)
                throw new ArgumentNullException("pageReport");
            if (report == null)
                throw new ArgumentNullException("report");

            pageReport.Author = report.Author;
            pageReport.AutoRefresh = report.AutoRefresh;
            pageReport.ReportSections.Clear();
            pageReport.ReportSections.AddRange<ReportSectionsCollection, ReportSection>(report.ReportSections);
            pageReport.Body = report.Body;
            pageReport.BottomMargin = report.BottomMargin;
            pageReport.Classes.Clear();
            pageReport.Classes.AddRange(report.Classes);
            pageReport.Code = report.Code;
            pageReport.CodeModules.Clear();
            foreach (string module in report.CodeModules)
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
            pageReport.DataSets.AddRange<DataSetCollection, IDataSet>(report.DataSets);
            pageReport.DataSources.Clear();
            pageReport.DataSources.AddRange<DataSourceCollection, DataSource>(report.DataSources);
            pageReport.DataTransform = report.DataTransform;
            pageReport.Description = report.Description;
            // DocumentMap is not assigned as a whole; its source, numbering style and levels are
            // set one by one on the target's existing DocumentMap.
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
            // A null source language leaves the target's current language in place instead of
            // clearing it.
            pageReport.Language = report.Language ?? pageReport.Language;
            pageReport.Layers.Clear();
            pageReport.Layers.AddRange<LayerCollection, Layer>(report.Layers);
            pageReport.LeftMargin = report.LeftMargin;
            pageReport.MasterReport = report.MasterReport;
            pageReport.Name = report.Name;
            pageReport.PageFooter = report.PageFooter;
            pageReport.PageHeader = report.PageHeader;
            pageReport.PageHeight = report.PageHeight;
            pageReport.PageWidth = report.PageWidth;
            pageReport.PaperOrientation = report.PaperOrientation;
            pageReport.ReportParameters.Clear();
            foreach (ReportParameter parameter in report.ReportParameters)
                pageReport.ReportParameters.Add(parameter);
            pageReport.RightMargin = report.RightMargin;
            pageReport.StartPageNumber = report.StartPageNumber;
            pageReport.StyleSheetSource = report.StyleSheetSource;
            pageReport.StyleSheetValue = report.StyleSheetValue;
            pageReport.ThemeUri = report.ThemeUri;
            pageReport.Themes.Clear();
            foreach (string theme in report.Themes)
                pageReport.Themes.Add(theme);
            pageReport.TopMargin = report.TopMargin;
            pageReport.Width = report.Width;
        }

        internal static TransformationInfoEntry[] CloneAndTransform(this Report report)
        {
            if (report == null)
                throw new ArgumentNullException("report");

            // The transformer is given a new Report object filled from report, and the entries it
            // returns describe the result; the new Report itself is not returned to the caller.
            Report copy = new Report();
            copy.CopyFrom(report);
            return ReportItemsTransformer.Transform(copy);
        }
    }
}
