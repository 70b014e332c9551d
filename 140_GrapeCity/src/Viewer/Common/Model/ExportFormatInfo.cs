/*
 * Describes the file formats a page document can be exported to, each as an export type, a display
 * name and a file extension. Three fixed lists are built once in the static constructor and are
 * never handed out directly. GetPageExportFormatInfos copies the common list and appends the list
 * that matches the document format, so callers get a fresh read-only list on each call.
 */
namespace GrapeCity.Viewer.Common.Model
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.QuaveRen.Viewer.Common.Properties;

    public class ExportFormatInfo
    {
        #region Fields (3)

        /// <summary>
        /// Formats offered for every supported document format; they always come first in the
        /// combined list.
        /// </summary>
        private static readonly List<ExportFormatInfo> _commonExportFormats;
        private static readonly List<ExportFormatInfo> _ddrSpecificExportFormats;
        private static readonly List<ExportFormatInfo> _arSpecificExportFormats;

        #endregion Fields

        #region Constructors (2)

        /// <summary>
        /// Runs once before first use of the type, so the resource display names are read here and
        /// kept for the life of the process.
        /// </summary>
        static ExportFormatInfo()
        {
            _commonExportFormats = new List<ExportFormatInfo>
            {
                new ExportFormatInfo(ExportType.Pdf, Resources.ExportType_Pdf, ".pdf"),
                new ExportFormatInfo(ExportType.Xls, Resources.ExportType_Excel, ".xlsx"),
                new ExportFormatInfo(ExportType.Html,
                    Resources.ExportType_Html,
                    ".mht"),
                new ExportFormatInfo(ExportType.Csv, Resources.ExportType_Csv, ".csv"),
            };

            _ddrSpecificExportFormats = new List<ExportFormatInfo>
            {
                new ExportFormatInfo(ExportType.Word, Resources.ExportType_Word, ".doc"),
                new ExportFormatInfo(ExportType.Docx, Resources.ExportType_Docx, ".docx"),
                new ExportFormatInfo(ExportType.Xml, Resources.ExportType_Xml, ".xml"),
            };

            _arSpecificExportFormats = new List<ExportFormatInfo>
            {
                new ExportFormatInfo(ExportType.Word, Resources.ExportType_RichText, ".rtf"),
                new ExportFormatInfo(ExportType.Xml, Resources.ExportType_Text, ".txt"),
            };
        }

        public ExportFormatInfo(ExportType exportType, string displayName, string extension)
        {
            ExportType = exportType;
            DisplayName = displayName;
            Extension = extension;
        }

        #endregion Constructors

        #region Properties (3)

        /// <summary>
        /// Gets the export type identifier.
        /// </summary>
        public ExportType ExportType { get; private set; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the file extension.
        /// </summary>
        public string Extension { get; private set; }

        /// <summary>
        /// Gets the file filter string.
        /// </summary>
        public string FilterString
        {
            get
            {
                // With display name "PDF" and extension ".pdf" this gives "PDF files (*.pdf) |
                // *.pdf"; a null or empty extension returns the display name alone.
                return string.IsNullOrEmpty(this.Extension)
                    ? this.DisplayName
                    : string.Format("{0} files (*{1}) | *{1}", this.DisplayName, this.Extension);
            }
        }

        #endregion Properties

        #region Methods (1)

        // Internal Methods (1) 

        internal static IList<ExportFormatInfo> GetPageExportFormatInfos(DocumentFormat format)
        {
            // Copying keeps AddRange from growing the shared static list on every call.
            var items = new List<ExportFormatInfo>(_commonExportFormats);
            switch (format)
            {
                // Rpx and Rdf share the same extra formats, so either yields 4 + 2 = 6 entries,
                // while Rdlx yields 4 + 3 = 7.
                case DocumentFormat.Rpx:
                case DocumentFormat.Rdf:
                    items.AddRange(_arSpecificExportFormats);
                    break;
                case DocumentFormat.Rdlx:
                    items.AddRange(_ddrSpecificExportFormats);
                    break;
                default:
                    // Any other DocumentFormat value has no format list and fails here instead of
                    // returning only the common formats.
                    throw new ArgumentOutOfRangeException();
            }

            // The wrapper stops callers from adding or removing entries, but the ExportFormatInfo
            // objects in it are the same instances on every call.
            return items.AsReadOnly();
        }

        #endregion Methods
    }
}
