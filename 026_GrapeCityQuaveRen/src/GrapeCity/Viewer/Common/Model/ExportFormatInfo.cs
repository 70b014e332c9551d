/*
 * Describes one export format by its type, display name and file extension, and builds file-dialog
 * filter strings from them. GetPageExportFormatInfos lists four common formats (PDF, Excel, HTML,
 * CSV), then appends the formats for the given document format. Rdf and LegacyRdf get rich text
 * and plain text; Rdlx gets Word, Word 2007 and XML; any other format throws
 * ArgumentOutOfRangeException.
 */
namespace GrapeCity.Viewer.Common.Model
{
	public class ExportFormatInfo
	{
		private static readonly System.Collections.Generic.List<ExportFormatInfo> _commonExportFormats =
			new System.Collections.Generic.List<ExportFormatInfo>
				{
					new ExportFormatInfo(ExportType.Pdf, Properties.BaseResources.ExportType_Pdf, ".pdf"),
					new ExportFormatInfo(ExportType.Xls, Properties.BaseResources.ExportType_Excel, ".xlsx"),
					new ExportFormatInfo(ExportType.Html, Properties.BaseResources.ExportType_Html, ".mht"),
					new ExportFormatInfo(ExportType.Csv, Properties.BaseResources.ExportType_Csv, ".csv")
				};

		private static readonly System.Collections.Generic.List<ExportFormatInfo> _ddrSpecificExportFormats =
			new System.Collections.Generic.List<ExportFormatInfo>
				{
					new ExportFormatInfo(ExportType.Word, Properties.BaseResources.ExportType_Word, ".doc"),
					new ExportFormatInfo(ExportType.Docx, Properties.BaseResources.ExportType_Docx, ".docx"),
					new ExportFormatInfo(ExportType.Xml, Properties.BaseResources.ExportType_Xml, ".xml"),
				};

		/// <summary>
		/// These entries reuse ExportType.Word and ExportType.Xml, so their extensions and display
		/// names, not their types, tell them apart from the Rdlx Word and XML entries.
		/// </summary>
		private static readonly System.Collections.Generic.List<ExportFormatInfo> _arSpecificExportFormats =
			new System.Collections.Generic.List<ExportFormatInfo>
				{
					new ExportFormatInfo(ExportType.Word, Properties.BaseResources.ExportType_RichText, ".rtf"),
					new ExportFormatInfo(ExportType.Xml, Properties.BaseResources.ExportType_Text, ".txt"),
				};

		public ExportFormatInfo(ExportType exportType, string displayName, string extension)
		{
			ExportType = exportType;
			DisplayName = displayName;
			Extension = extension;
		}

		public ExportType ExportType { get; private set; }

		public string DisplayName { get; private set; }

		public string Extension { get; private set; }

		public string FilterString
		{
			// With a display name of "PDF" and extension ".pdf" this gives "PDF files (*.pdf) |
			// *.pdf". Without an extension only the display name is returned.
			get { return string.IsNullOrEmpty(Extension) ? DisplayName : string.Format("{0} files (*{1}) | *{1}", DisplayName, Extension); }
		}

		internal static System.Collections.Generic.IList<ExportFormatInfo> GetPageExportFormatInfos(DocumentFormat format)
		{
			// Copies the shared common list, so AddRange never grows the static list across calls.
			var formats = new System.Collections.Generic.List<ExportFormatInfo>(_commonExportFormats);
			switch (format)
			{
				case DocumentFormat.Rdf:
				case DocumentFormat.LegacyRdf:
					formats.AddRange(_arSpecificExportFormats);
					break;
				case DocumentFormat.Rdlx:
					formats.AddRange(_ddrSpecificExportFormats);
					break;
				default:
					throw new System.ArgumentOutOfRangeException();
			}
			// Callers get a read-only view and cannot change the returned list.
			return formats.AsReadOnly();
		}
	}
}
