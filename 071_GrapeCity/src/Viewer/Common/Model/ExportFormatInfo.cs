using System.Collections.Generic;
using GrapeCity.QuaveRen.Web;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Provides information about export format.
    /// </summary>
    public class ExportFormatInfo
    {
        /// <summary>
        /// Initializes the instance of ExportFormatInfo class.
        /// </summary>
        /// <param name="exportType">
        /// The <see cref="ExportType"/>.
        /// </param>
        /// <param name="displayName">
        /// The name of format.
        /// </param>
        /// <param name="extension">
        /// The extension of formatted file.
        /// </param>
        public ExportFormatInfo(ExportType exportType, string displayName, string extension)
        {
            ExportType = exportType;
            DisplayName = displayName;
            Extension = extension;
        }

        /// <summary>
        /// Gets the export type.
        /// </summary>
        public ExportType ExportType { get; private set; }

        /// <summary>
        /// Gets a display name including extension and description.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets an extention of exported file.
        /// </summary>
        public string Extension { get; private set; }

        /// <summary>
        /// Gets a filter string including extensions and description.
        /// </summary>
        public string FilterString
        {
            get
            {
                // With an extension, for example display name PDF and ".pdf", this gives "PDF
                // files (*.pdf) | *.pdf"; without one the bare display name is used.
                return (string.IsNullOrEmpty(Extension)) ? DisplayName : string.Format("{0} files (*{1}) | *{1}", DisplayName, Extension);
            }
        }

        static readonly List<ExportFormatInfo> _commonExportFormats = new List<ExportFormatInfo>
        {
            new ExportFormatInfo(ExportType.Pdf, BaseResources.ExportType_Pdf, ".pdf"),
            new ExportFormatInfo(ExportType.Xls, BaseResources.ExportType_Excel, ".xlsx"),
            new ExportFormatInfo(ExportType.Html, BaseResources.ExportType_Html, ".mht"),
            new ExportFormatInfo(ExportType.Csv, BaseResources.ExportType_Csv, ".csv"),
        };

        static readonly List<ExportFormatInfo> _ddrSpecificExportFormats = new List<ExportFormatInfo>
        {
            new ExportFormatInfo(ExportType.Word, BaseResources.ExportType_Word, ".doc"),
            new ExportFormatInfo(ExportType.Docx, BaseResources.ExportType_Docx, ".docx"),
            new ExportFormatInfo(ExportType.Xml, BaseResources.ExportType_Xml, ".xml"),
        };

        /// <summary>
        /// These formats reuse the Word and Xml export types but produce RTF and plain-text files.
        /// </summary>
        static readonly List<ExportFormatInfo> _arSpecificExportFormats = new List<ExportFormatInfo>
        {
            new ExportFormatInfo(ExportType.Word, BaseResources.ExportType_RichText, ".rtf"),
            new ExportFormatInfo(ExportType.Xml, BaseResources.ExportType_Text, ".txt"),
        };

        internal static IList<ExportFormatInfo> GetPageExportFormatInfos(DocumentFormat format)
        {
            // Each call returns a new list, so the shared static lists are never changed.
            var result = new List<ExportFormatInfo>(_commonExportFormats);

            switch (format)
            {
                // Rdf and Rpx documents get the RTF and text formats after the common ones.
                case DocumentFormat.Rdf:
                case DocumentFormat.Rpx:
                    result.AddRange(_arSpecificExportFormats);
                    break;

                // Rdlx documents get the Word, Docx and XML formats after the common ones.
                case DocumentFormat.Rdlx:
                    result.AddRange(_ddrSpecificExportFormats);
                    break;

                default:
                    // Any other document format has no export list and fails.
                    throw new System.ArgumentOutOfRangeException();
            }

            return result.AsReadOnly();
        }
    }
}
