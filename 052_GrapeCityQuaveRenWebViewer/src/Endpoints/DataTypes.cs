/*
 * Data holders passed between viewer endpoints: an output format's MIME type and extension, the
 * description of a rendered report, and an export request. The export request's flags are parsed
 * from a string settings dictionary.
 */
using GrapeCity.QuaveRen.Document;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    internal class OutputFormat
    {
        public readonly string MimeType;
        public readonly string FileExtension;

        public OutputFormat(string mimeType, string fileExtension)
        {
            MimeType = mimeType;
            FileExtension = fileExtension;
        }
    }

    internal class RenderingInfo
    {
        public string Name;
        public bool GalleyModeAllowed;
        public object[] Parameters;
        public string ParametersView;
        public string[] Exports;

        public string DisplayType;
        public string SizeType;

        public ReportKind Type;
    }
    
	internal class ExportRequest
	{
		public readonly ActionKey[] Interactivity;
		
		public readonly bool GalleyMode;
		public readonly NameValueCollection Settings;
		public readonly string ExportType;
		public readonly TypedId<DocumentTask> DocumentId;
		public readonly bool ContentInline;     // true: inline, false: attachment
		public readonly string FileName;
		public readonly bool DisposeDocumentAfterExport;
		
		public ExportRequest(
			TypedId<DocumentTask> documentId,
			System.Collections.Generic.Dictionary<string, string> settings,
			string exportType,
			ActionKey[] interactivity = null,
			bool disposeDocumentAfterExport = false,
			bool inline = false
			)
		{
			DocumentId = documentId;
			ExportType = exportType;
			Interactivity = interactivity;
			
			if (settings != null)
			{
				Settings = new NameValueCollection();
				foreach (var setting in settings)
				{
					Settings[setting.Key] = setting.Value;
				}

				// Only the exact value "Galley" turns galley mode on. A missing key gives null and
				// leaves it false.
				GalleyMode = Settings["RenderMode"] == "Galley";
				// A missing or unparsable value leaves the flag false. PrintOnOpen=true then
				// forces inline, so ContentInline=false with PrintOnOpen=true ends up inline.
				bool.TryParse(Settings["ContentInline"], out ContentInline);
				bool.TryParse(Settings["PrintOnOpen"], out var printOnOpen);
				ContentInline |= printOnOpen;
				FileName = Settings["FileName"];
			}
			
			// The inline argument can switch inline on but never off. With null settings it alone
			// decides, and GalleyMode and FileName keep their defaults.
			ContentInline |= inline;
			DisposeDocumentAfterExport = disposeDocumentAfterExport;
		}
	}
}
