/*
 * Extension methods that turn a Report into RDLX text and back, copy and merge it, and reshape its
 * layout. Saving goes through a PersistenceFilter built on ReportComponentFactory.Instance.
 * ToRdlString and Copy both call SaveRdl, and Copy and FromString both load through
 * PersistenceFilter.DeserializeRoot, so Copy is a full save and reload in memory. PreSortReport
 * recursively sorts the containers under the report-level page header, body and footer. Upgrade
 * and Downgrade move layout between report-level properties and ReportSections in opposite
 * directions, and both rewrite the report in place.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Tools
{
    /// <summary>
    ///  Report Extensions 
    /// </summary>
    public static class ReportExtensions
    {
        /// <summary>
        /// Converts Report to RDLX file format.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="resourceLocator">The ResourceLocator.</param>
        /// <param name="reportComponentFactory">The IReportComponentFactory.</param>
        /// <returns>A <see cref="string" /> containing <c>RDLX</c>.</returns>
        public static string ToRdlString(this Report report, ResourceLocator resourceLocator, IReportComponentFactory reportComponentFactory = null, bool IsSnapShotFilter = false)
        {
            var stringWriter = new StringWriter();
            var rdlWriter = new XmlTextWriter(stringWriter);
            // Output is indented with one tab character per nesting level.
            rdlWriter.Formatting = Formatting.Indented;
            rdlWriter.Indentation = 1;
            rdlWriter.IndentChar = '\t';
            report.SaveRdl(rdlWriter, resourceLocator, IsSnapShotFilter);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Saves a report as RDLX.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="writer">Xml writer</param>
        /// <param name="resourceLocator">The resourceLocator.</param>
        public static void SaveRdl(this Report report, XmlWriter writer, ResourceLocator resourceLocator, bool isSnapShotFilter = false)
        {
            if (writer == null) { throw new System.ArgumentNullException("xmlWriter"); }

            // Always uses the shared ReportComponentFactory.Instance and passes null for the
            // master content service.
            var rdlFilter = new PersistenceFilter(ReportComponentFactory.Instance, report, resourceLocator, null, isSnapShotFilter);
            rdlFilter.SerializeRoot(report, writer);
        }

        /// <summary>
        /// Copy this report.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="resourceLocator">The resourceLocator.</param>
        public static Report Copy(this Report report, ResourceLocator resourceLocator)
        {
            using (var ms = new MemoryStream())
            {
                var xwSettings = new XmlWriterSettings();

                xwSettings.Encoding = Encoding.UTF8; //Any other encoding can be used if wanted.
                // Leaves the MemoryStream open when the XmlWriter is disposed, so the stream can
                // be rewound and read back.
                xwSettings.CloseOutput = false;

                // Disposing the writer at the end of this block flushes all RDLX bytes into the
                // stream before it is read.
                using (XmlWriter xw = XmlWriter.Create(ms, xwSettings))
                {
                    report.SaveRdl(xw, resourceLocator);
                }

                // Read again from the Stream.
                ms.Position = 0;
                using (var stream = new StreamReader(ms))
                {
                    // The loader gets the same locator that was used for saving, and no master
                    // content service.
                    return PersistenceFilter.DeserializeRoot(stream, resourceLocator, null);
                }
            }
        }

        /// <summary>
        /// Merge this report with master layout.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="resourceLocator">The resourceLocator.</param>
        public static Report MergeWithMaster(this Report report, ResourceLocator resourceLocator, IMasterContentService masterContentService = null)
        {
            // Snapshot filtering is off for merging, and a null masterContentService is passed on
            // unchanged.
            var filter = new PersistenceFilter(ReportComponentFactory.Instance, report, resourceLocator, masterContentService, false);
            
            return filter.MergeWithMaster();
        }

        /// <summary>
        /// Loads a report as RDLX from the rdlText.
        /// </summary>
        /// <param name="rdlText">RDLX string.</param>
        /// <param name="resourceLocator">The resourceLocator.</param>
        /// <returns>A <see cref="Report" /> containing the loaded report.</returns>
        public static Report FromString(string rdlText, ResourceLocator resourceLocator = null)
        {
            
            using (var sr = new StringReader(rdlText))
            {
                // A null locator is replaced by a new DefaultResourceLocator.
                return PersistenceFilter.DeserializeRoot(sr, resourceLocator ?? new DefaultResourceLocator(), null);
            }
        }

        /// <summary>
        /// Pre sort report
        /// </summary>
        /// <param name="report"></param>
        public static void PreSortReport(this Report report)
        {
            // Only the report-level PageHeader, Body and PageFooter are walked, and a null one is
            // skipped.
            PreSortContainer(report.PageHeader);
            PreSortContainer(report.Body);
            PreSortContainer(report.PageFooter);
        }

        /// <summary>
        /// Returns false only when given null. That includes items that are not IRdlContainer,
        /// because callers pass them through an as cast. Returns true for any real container, even
        /// one without an item collection.
        /// </summary>
        private static bool PreSortContainer(IRdlContainer container)
        {
            if (container == null)
            {
                return false;
            }

            ReportItemCollection reportItems = container.ReportItems;
            if (reportItems == null) { return true; }

            // Each container is sorted before its children are visited, so sorting proceeds from
            // the top down.
            container.SortReportItems();

            foreach (var reportItem in reportItems)
            {
                // A false result means the item is not an IRdlContainer. In that case a FixedPage
                // is still sorted, through each of its Pages.
                if (!PreSortContainer(reportItem as IRdlContainer))
                {
                    FixedPage page = reportItem as FixedPage;
                    if (page != null)
                    {
                        foreach (object pg in page.Pages)
                        {
                            PreSortContainer((Page)pg);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Get all report items from report.
        /// </summary>
        /// <param name="report">Report</param>
        /// <returns>Report items.</returns>
        public static IEnumerable<ReportItem> GetAllReportItems(this Report report)
        {
            return ReportItemExtensions2.AllReportItems(report);
        }

        /// <summary>
        /// Get selft and all descendents report items.
        /// </summary>
        /// <param name="reportItem">Report item.</param>
        /// <returns>Report items.</returns>
        public static IEnumerable<ReportItem> GetSelfAndAllDescendants(this ReportItem reportItem)
        {
            return ReportItemExtensions2.SelfAndDescendants(reportItem);
        }

        /// <summary>
        /// Upgrades report 13-like to RDLX aware.
        /// </summary>
        /// <param name="report">RDL report to upgrade.</param>
        public static void Upgrade(this Report report)
        {
            // A section is built only when the report has none, but the report-level parts are
            // cleared below either way.
            if (report.ReportSections.Count == 0)
            {
                // Requires a non-null report.Body here, since its Columns and ColumnSpacing are
                // read. Page = { ... } has no new, so it fills the Page object the section already
                // holds instead of assigning a new one.
                ReportSection reportSection = new ReportSection
                {
                    Name = "ReportSection1",
                    Body = report.Body,
                    Width = report.Width,
                    Page =
                {
                    PaperOrientation = report.PaperOrientation,
                    Columns = report.Body.Columns,
                    ColumnSpacing = report.Body.ColumnSpacing,
                    PageFooter = report.PageFooter,
                    PageHeader = report.PageHeader,
                    LeftMargin = report.LeftMargin,
                    TopMargin = report.TopMargin,
                    RightMargin = report.RightMargin,
                    BottomMargin = report.BottomMargin,
                    PageWidth = report.PageWidth,
                    PageHeight = report.PageHeight
                }
                };
                report.ReportSections.Add(reportSection);
            }

            // The section keeps its own references to these objects, so after clearing, the layout
            // is reachable only through ReportSections.
            report.Body = null;
            report.PageFooter = null;
            report.PageHeader = null;
        }

        /// <summary>
        /// Downgrades RDLX report to RDL11-compatible report.
        /// </summary>
        /// <param name="report">Upgraded RDLX report to downgrade.</param>
        public static void Downgrade(this Report report)
        {
            // Does nothing for a report with no sections.
            if (report.ReportSections.Count > 0)
            {
                var reportSection = report.ReportSections.FirstOrDefault();
                // Only the first section survives, and any others are dropped along with the old
                // collection.
                report.ReportSections = new ReportSectionsCollection();
                report.Body = reportSection.Body;
                // Column settings move from the section's page onto the report body, which
                // requires the section's Body to be non-null.
                report.Body.Columns = reportSection.Page.Columns;
                report.Body.ColumnSpacing = reportSection.Page.ColumnSpacing;
                report.Width = reportSection.Width;
                report.PageFooter = reportSection.Page.PageFooter;
                report.PageHeader = reportSection.Page.PageHeader;
                report.LeftMargin = reportSection.Page.LeftMargin;
                report.RightMargin = reportSection.Page.RightMargin;
                report.TopMargin = reportSection.Page.TopMargin;
                report.BottomMargin = reportSection.Page.BottomMargin;

                // An undefined page size leaves the report's existing PageWidth and PageHeight
                // untouched.
                if (!reportSection.Page.PageWidth.IsUndefined)
                {
                    report.PageWidth = reportSection.Page.PageWidth;
                }
                if (!reportSection.Page.PageHeight.IsUndefined)
                {
                    report.PageHeight = reportSection.Page.PageHeight;
                }

            }
        }
    }
}
