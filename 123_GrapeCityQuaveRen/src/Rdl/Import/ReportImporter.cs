/*
 * Reads an RDL or RDLX report from a file or a text reader through ReportSerializer, then fits the
 * model to the requested RDL version. For Rdl2011 the report is upgraded. For any other version,
 * the first report section's body, width, header, footer, orientation, page size and margins are
 * copied onto the report itself, and all sections are removed. ImportOptions carries the version
 * and per-item conversion settings that the serializer receives.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Import
{
    /// <summary>
    /// The class to import rdl,rdlx to  Report.
    /// </summary>
    public sealed class ReportImporter
    {
        /// <summary>
        /// Shared by every import on this instance; each call builds a new serializer around it.
        /// </summary>
        private readonly IReportComponentFactory _factory;

        /// <summary>
        /// The constructor
        /// </summary>
        public ReportImporter()
        {
            _factory = new ReportComponentFactory();
        }
        /// <summary>
        /// Import rdl,rdlx 
        /// </summary>
        public Report ImportRdl(FileInfo file, ImportOptions options)
        {
            // A null options argument is replaced with a new ImportOptions, whose Version then
            // decides between upgrade and downgrade.
            if (options == null) options = new ImportOptions();
            ReportSerializer v = new ReportSerializer(_factory, options);
            var r = v.DeserializeRoot(file);
            // Conversion changes the deserialized model in place before it is returned.
            ConvertReport(r, options.Version);
            return r;
        }
        /// <summary>
        /// Import rdl,rdlx 
        /// </summary>
        public Report ImportRdl(TextReader file, ImportOptions options)
        {
            // Same steps as the file overload; only the input source differs.
            if (options == null) options = new ImportOptions();
            ReportSerializer v = new ReportSerializer(_factory, options);
            var r = v.DeserializeRoot(file);
            ConvertReport(r, options.Version);
            return r;
        }
        private static void ConvertReport(Report report, RdlVersion version)
        {
            // Only Rdl2011 takes the upgrade path; every other version value downgrades.
            if (version == RdlVersion.Rdl2011)
                report.Upgrade();
            else
                Downgrade(report);
        }
        private static void Downgrade(Report report)
        {
            // A report without sections is left unchanged.
            if (report.ReportSections.Count == 0)
                return;
            // Only the first section is copied; any later sections are dropped by the Clear below.
            var rs = report.ReportSections[0];
            // A section without Page reads its page values from a fresh ReportSectionPage, so the
            // report takes that object's initial values.
            var rsp = (rs.Page ?? new ReportSectionPage());
            report.PaperOrientation = rsp.PaperOrientation;
            report.Body = rs.Body;
            report.Width = rs.Width;
            report.PageFooter = rsp.PageFooter;
            report.PageHeader = rsp.PageHeader;
            report.PageWidth = rsp.PageWidth;
            report.PageHeight = rsp.PageHeight;
            report.BottomMargin = rsp.BottomMargin;
            report.TopMargin = rsp.TopMargin;
            report.LeftMargin = rsp.LeftMargin;
            report.RightMargin = rsp.RightMargin;
            // Clearing after copying leaves the report described only by its top-level properties.
            report.ReportSections.Clear();
        }
    }

    /// <summary>
    /// Import option.
    /// </summary>
    public class ImportOptions
    {
        /// <summary>
        /// Version
        /// </summary>
        public RdlVersion Version;
        public TextBoxImportOptions TextBoxOptions = new TextBoxImportOptions();
        public ChartImportOptions ChartOptions = new ChartImportOptions();
        public TablixImportOptions TablixOptions = new TablixImportOptions();
    }
    /// <summary>
    /// The obsolete CoversionType and ConversionType are separate fields, so setting one does not
    /// change the other.
    /// </summary>
    public class TextBoxImportOptions
    {
        [Obsolete("Use ConversionType instead.")]
        public TextBoxConversionType CoversionType;
        public TextBoxConversionType ConversionType;
    }
    /// <summary>
    /// As with text boxes, the obsolete field and its replacement hold separate values.
    /// </summary>
    public class TablixImportOptions
    {
        [Obsolete("Use ConversionType instead.")]
        public TablixConversionType CoversionType;
        public TablixConversionType ConversionType;
    }
    public class ChartImportOptions
    {
        /// <summary>
        /// Indicates whether to convert to dynamic visulization. 
        /// </summary>
        public bool ConvertToDV = true;
    }
}
