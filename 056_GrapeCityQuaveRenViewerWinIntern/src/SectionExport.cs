/*
 * Wraps a section-document export filter as one viewer export format, creating it by reflection
 * except for TIFF, which is built directly. The constructor creates the filter once and disables
 * the export when none can be created. Filter and Extension are fixed per format except HTML,
 * which follows forceOneFile, and Excel, which follows the filter's FileFormat property. DoExport
 * hands the filter to the viewer on a task, passing either an open file stream or the target
 * FileInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Export.Image.Tiff.Section;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    class SectionExport : Export
    {
        /// <summary>
        /// Also returned as ExportOptions; null when the filter could not be created, which leaves
        /// Enabled false.
        /// </summary>
        private readonly IDocumentExportEx _export;
        private readonly bool _forceOneFile;

        #region Constructors

        public SectionExport(ExportType exportType)
            : this(exportType, false)
        {
        }

        public SectionExport(ExportType exportType, bool forceOneFile)
            : base(exportType)
        {
            // Stored first because the display name below reads it; filter creation itself does
            // not take it.
            _forceOneFile = forceOneFile;
            _export = CreateExportFilter(exportType);
            Enabled = _export != null;
            // For example, Pdf gives SectionPdfDisplayName and Html with forceOneFile gives
            // SectionMhtDisplayName.
            DisplayName = ExportResources.GetResource(string.Format("Section{0}DisplayName",
                exportType == ExportType.Html && _forceOneFile ? "Mht" : exportType.ToString()));
        }

        #endregion
        #region Export abstract member implementation

        /// <summary>
        /// Only HTML without forceOneFile writes multiple files; every other format writes into the
        /// chosen file.
        /// </summary>
        public override bool IsOneFileExport
        {
            get { return ExportType != ExportType.Html || _forceOneFile; }
        }

        public override IList<string> FilteredProperties
        {
            get { return null; }
        }

        public override string Filter
        {
            get 
            {
                switch (ExportType)
                {
                    case ExportType.Image:
                        return ExportResources.GetResource("TiffFilter");
                    case ExportType.Html:
                        return ExportResources.GetResource(_forceOneFile ? "MhtFilter" : "HtmlFilter");
                    case ExportType.Pdf:
                        return ExportResources.GetResource("PdfFilter");
                    case ExportType.Word:
                        return ExportResources.GetResource("RtfFilter");
                    case ExportType.Xls:
                        // The Excel filter resource switches to xlsx when IsXlsxExport reads a
                        // FileFormat value of 2 from the filter.
                        return ExportResources.GetResource(IsXlsxExport(_export) ? "XlsxFilter" : "XlsFilter");
                    case ExportType.Xml:
                        return ExportResources.GetResource("TxtFilter");
                    default:
                        return ExportResources.GetResource("AllFilesFilter");
                }
            }
        }

        public override string Extension
        {
            get 
            {
                switch (ExportType)
                {
                    case ExportType.Image:
                        return ".tiff";
                    case ExportType.Html:
                        return !_forceOneFile ? ".html" : ".mht";
                    case ExportType.Pdf:
                        return ".pdf";
                    // Section Word exports produce RTF and section Xml exports produce plain text,
                    // unlike the page exports.
                    case ExportType.Word:
                        return ".rtf";
                    case ExportType.Xls:
                        return !IsXlsxExport(_export) ? ".xls" : ".xlsx";
                    case ExportType.Xml:
                        return ".txt";
                    default:
                        return string.Empty;
                }
            }
        }

        public override object ExportOptions
        {
            get { return _export; }
        }
        #endregion

        #region Export members

        /// <summary>
        /// The work runs on a task awaited with Wait, so the call is synchronous, and any exception
        /// goes to viewer.HandleError instead of the caller.
        /// </summary>
        public override void DoExport(IExportViewer viewer, string fileName)
        {
            var t = new Task(() =>
            {
                try
                {
                    if (IsOneFileExport)
                    {
                        // FileMode.Create overwrites an existing file; the stream is closed after
                        // the viewer returns.
                        using (var stream = new FileStream(fileName, FileMode.Create))
                            viewer.Export(_export, stream);
                    }
                    else
                        viewer.Export(_export, new FileInfo(fileName));
                }
                catch (Exception ex)
                {
                    viewer.HandleError(ex);
                }
            });
            t.Start();
            t.Wait();
            t.Dispose();
        }

        #endregion

        #region Export static members

        /// <summary>
        /// Reads FileFormat by reflection and converts it to an int; only 2 returns true, while
        /// null input, a missing property or getter, a null value or an InvalidCastException all
        /// return false.
        /// </summary>
        internal static bool IsXlsxExport(IDocumentExport excelExport)
        {
            if (excelExport == null)
                return false;
            var t = excelExport.GetType();
            var pi = t.GetProperty("FileFormat");
            if (pi == null)
                return false;
            var piGetter = pi.GetGetMethod();
            if (piGetter == null)
                return false;
            object fileFormat = piGetter.Invoke(excelExport, new object[0]);
            if (fileFormat == null)
                return false;
            try
            {
                var fileFormatNum = Convert.ToInt32(fileFormat);
                return fileFormatNum == 2;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// TIFF is constructed directly, Word and Excel need LoadExcelMsAssembly to succeed, and
        /// unmapped formats yield null; exceptions from type lookup or construction are not caught
        /// here and reach the caller.
        /// </summary>
        internal static IDocumentExportEx CreateExportFilter(ExportType exportType)
        {
            if (exportType == ExportType.Image)
                return new TiffExport();

            Assembly asm = null;
            string typeName = null;
            switch (exportType)
            {
                case ExportType.Html:
                    asm = LoadAssembly("GrapeCity.QuaveRen.Export.Html.v12");
                    typeName = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";
                    break;
                case ExportType.Pdf:
                    asm = LoadAssembly("GrapeCity.QuaveRen.Export.Pdf.v12");
                    typeName = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";
                    break;
                case ExportType.Word:
                    if (LoadExcelMsAssembly() != null)
                    {
                        asm = LoadAssembly("GrapeCity.QuaveRen.Export.Word.v12");
                        typeName = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";
                    }
                    break;
                case ExportType.Xls:
                    if (LoadExcelMsAssembly() != null)
                    {
                        asm = LoadAssembly("GrapeCity.QuaveRen.Export.Excel.v12");
                        typeName = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";
                    }
                    break;
                case ExportType.Xml:
                    asm = LoadAssembly("GrapeCity.QuaveRen.Export.Xml.v12");
                    typeName = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";
                    break;
            }

            var exportType2 = asm != null ? asm.GetType(typeName, false, true) : null;
            var export = (IDocumentExportEx) (exportType2 != null ? Activator.CreateInstance(exportType2) : null);
            // The text export gets its Encoding property set to UTF-8 by reflection right after
            // construction.
            if (exportType2 != null && exportType == ExportType.Xml)
            {
                var pi = exportType2.GetProperty("Encoding");
                pi.GetSetMethod().Invoke(export, new[] {System.Text.UTF8Encoding.UTF8});
            }
            return export;
        }
    }
}
