/*
 * Exposes one section-report export format (TIFF image, HTML or MHT, PDF, RTF, Excel, or text) to
 * the Windows viewer as an Export entry. The constructor builds the format's filter object by
 * reflection from a separately loaded assembly. The entry is enabled only when that filter exists
 * and, when asked, the RDF assembly can also be loaded. Filter, Extension and the one-file flag
 * come from the export type, the forceOneFile flag and, for Excel, the filter's FileFormat
 * property. DoExport hands the filter to the viewer, with either a newly created file stream or,
 * for multi-file HTML, a FileInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Internal.Export;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    internal class SectionExport : Export
    {
        #region Fields

        /// <summary>
        /// Created by CreateExportFilter and null when the format's assembly or class can't be
        /// found, which disables the entry. It is also returned as ExportOptions, so option changes
        /// made through that object apply to the next DoExport.
        /// </summary>
        private readonly IDocumentExport _export;
        /// <summary>
        /// When true, HTML is written as a single MHT file. This changes the display name, filter,
        /// extension and IsOneFileExport, and has no effect for the other types.
        /// </summary>
        private readonly bool _forceOneFile;

        /// <summary>
        /// Stays null until SetMode runs, and SetMode may also set it back to null.
        /// </summary>
        private List<string> _filteredProperties;

        #endregion

        #region Constructors

        /// <summary>
        /// Shortcut with forceOneFile and the RDF check both off.
        /// </summary>
        public SectionExport(ExportType exportType) : this(exportType, false, false)
        {
        }

        public SectionExport(ExportType exportType, bool forceOneFile, bool checkRdfRe)
            : base(exportType)
        {
            _forceOneFile = forceOneFile;
            _export = CreateExportFilter(exportType);
            // A filter is always required. When checkRdfRe is true, CheckRdfRe must also succeed;
            // when it is false, the RDF check is skipped.
            Enabled = _export != null && (!checkRdfRe || checkRdfRe && CheckRdfRe());
            // The resource key is built from the type name. For example, Pdf gives
            // "SectionPdfDisplayName", and HTML with forceOneFile gives "SectionMhtDisplayName".
            DisplayName =
                ExportResources.GetResource(string.Format("Section{0}DisplayName",
                    exportType == ExportType.Html && _forceOneFile ? "Mht" : exportType.ToString()));
        }

        /// <summary>
        /// Reports whether the RDF export assembly loads, trying the partial name first and then
        /// the full name from AssemblyHelper. Any load exception counts as unavailable.
        /// </summary>
        private bool CheckRdfRe()
        {
            try
            {
                return (Assembly.LoadWithPartialName("GrapeCity.QuaveRen.Export.Rdf") ??
                        Assembly.Load(AssemblyHelper.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Rdf"))) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Export implementation

        /// <summary>
        /// Every type except HTML writes to one stream. HTML does so only with forceOneFile;
        /// otherwise DoExport passes a FileInfo instead of a stream.
        /// </summary>
        public override bool IsOneFileExport => ExportType != ExportType.Html || _forceOneFile;

        public override IList<string> FilteredProperties => _filteredProperties;

        /// <summary>
        /// Dialog filter string from resources. For Excel it picks the XLSX or XLS resource from
        /// the filter's FileFormat, and unknown types fall back to the all-files filter.
        /// </summary>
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
                        return ExportResources.GetResource(IsXlsxExport(_export) ? "XlsxFilter" : "XlsFilter");
                    case ExportType.Xml:
                        return ExportResources.GetResource("TxtFilter");
                    default:
                        return ExportResources.GetResource("AllFilesFilter");
                }
            }
        }

        /// <summary>
        /// Matches Filter case by case; unknown types give an empty extension.
        /// </summary>
        public override string Extension
        {
            get
            {
                switch (ExportType)
                {
                    case ExportType.Image:
                        return ".tiff";
                    case ExportType.Html:
                        return _forceOneFile ? ".mht" : ".html";
                    case ExportType.Pdf:
                        return ".pdf";
                    case ExportType.Word:
                        return ".rtf";
                    case ExportType.Xls:
                        return IsXlsxExport(_export) ? ".xlsx" : ".xls";
                    case ExportType.Xml:
                        return ".txt";
                    default:
                        return String.Empty;
                }
            }
        }

        public override object ExportOptions => _export;

        /// <summary>
        /// Runs the export on a new task and blocks until it ends, so the caller returns only after
        /// the file is written or the error has been reported. Exceptions are caught inside the
        /// task and passed to viewer.HandleError, so Wait does not rethrow them.
        /// </summary>
        public override void DoExport(IExportViewer viewer, string fileName)
        {
            var task = new Task(() =>
            {
                try
                {
                    if (IsOneFileExport)
                    {
                        // FileMode.Create overwrites an existing file, and the using block closes
                        // the stream once viewer.Export returns.
                        using (var stream = new FileStream(fileName, FileMode.Create))
                        {
                            viewer.Export(_export, stream);
                        }
                    }
                    else
                    {
                        viewer.Export(_export, new FileInfo(fileName));
                    }
                }
                catch (Exception ex)
                {
                    viewer.HandleError(ex);
                }
            });
            task.Start();
            task.Wait();
            task.Dispose();
        }

        #endregion

        #region Static private members

        /// <summary>
        /// Reads the filter's FileFormat property by reflection, because the filter type is known
        /// only at run time. A missing property, getter or value, or an InvalidCastException during
        /// conversion, gives false. It returns true only when the value converts to 2, which
        /// selects the .xlsx extension and filter.
        /// </summary>
        internal static bool IsXlsxExport(IDocumentExport excelExport)
        {
            if (excelExport == null) return false;

            PropertyInfo fileFormat = excelExport.GetType().GetProperty("FileFormat");
            if (fileFormat == null) return false;

            MethodInfo getFormat = fileFormat.GetGetMethod();
            if (getFormat == null) return false;

            object code = getFormat.Invoke(excelExport, new object[] { });
            if (code == null) return false;

            try
            {
                return Convert.ToInt32(code) == 2;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the format's assembly and creates its filter class through the parameterless
        /// constructor. It returns null for an unknown type or a missing assembly or class, and for
        /// Word and Xls when LoadExcelMsAssembly returns null.
        /// </summary>
        internal static IDocumentExport CreateExportFilter(ExportType exportType)
        {
            Assembly filterAssembly = null;
            string filterClass = null;

            switch (exportType)
            {
                case ExportType.Image:
                    filterAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Image");
                    filterClass = "GrapeCity.QuaveRen.Export.Image.Tiff.Section.TiffExport";
                    break;
                case ExportType.Html:
                    filterAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Html");
                    filterClass = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";
                    break;
                case ExportType.Pdf:
                    filterAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Pdf");
                    filterClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";
                    break;
                case ExportType.Word:
                    if (LoadExcelMsAssembly() == null) return null;
                    filterAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Word");
                    filterClass = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";
                    break;
                case ExportType.Xls:
                    if (LoadExcelMsAssembly() == null) return null;
                    filterAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Excel");
                    filterClass = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";
                    break;
                case ExportType.Xml:
                    filterAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Xml");
                    filterClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";
                    break;
            }

            // throwOnError false and ignoreCase true make a missing class yield null instead of an
            // exception.
            Type exportFilterType = filterAssembly?.GetType(filterClass, false, true);
            IDocumentExport filter = (IDocumentExport)(exportFilterType != null ? Activator.CreateInstance(exportFilterType) : null);
            if (exportFilterType == null) return filter;
            // The text filter gets UTF-8 as its Encoding. This reflection chain requires the type
            // to have an Encoding property with a public setter.
            if (exportType == ExportType.Xml)
            {
                exportFilterType
                    .GetProperty("Encoding")
                    .GetSetMethod()
                    .Invoke(filter, new object[] { Encoding.UTF8 });
            }

            return filter;
        }

        /// <summary>
        /// Call this before FilteredProperties is read, since that property is null until then.
        /// </summary>
        internal void SetMode(CompatibilityModes mode)
        {
            _filteredProperties = GetFilteredProperties(ExportType, mode);
        }

        /// <summary>
        /// Only PDF outside CrossPlatform mode filters anything, and then only "Watermark"; every
        /// other combination gives null.
        /// </summary>
        private static List<string> GetFilteredProperties(ExportType exportType, CompatibilityModes mode)
        {
            if (mode == CompatibilityModes.CrossPlatform)
            {
                return null;
            }

            if (exportType == ExportType.Pdf)
            {
                return new List<string>
                {
                    "Watermark"
                };
            }

            return null;
        }

        #endregion
    }
}
