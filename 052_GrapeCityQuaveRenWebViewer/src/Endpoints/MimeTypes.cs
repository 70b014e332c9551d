/*
 * Holds MIME type strings for images, documents and data formats, and maps an image file extension
 * to its MIME type.
 */
namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal static class MimeTypes
	{
		public const string ImageJpeg = "image/jpeg";

		public const string ImagePng = "image/png";

		public const string ImageBmp = "image/bmp";

		public const string TextHtml = "text/html";

		/// <summary>
		/// message/rfc822 is the MIME type used for MHT web archives.
		/// </summary>
		public const string Mht = "message/rfc822";
		public const string TextCsv = "text/csv";

		public const string TextPlain = "text/plain";

		public const string ApplicationPdf = "application/pdf";

		public const string ApplicationExcel = "application/vnd.ms-excel";

		public const string ApplicationMsWord = "application/msword";

		public const string ApplicationWord = "application/word";

		public const string ApplicationJson = "application/json";

		public const string ApplicationXml = "application/xml";

		public const string ApplicationOpenXmlSpreadsheet = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

		public const string ImageTiff = "image/tiff";

        public const string ImageSvg = "image/svg+xml";

		public static string Ext2Mime(string ext)
		{
			// Matching is exact and case-sensitive and expects the leading dot: ".PNG" or "png"
			// fall to the default, as does any unlisted extension, and the default returns
			// text/html.
			switch (ext)
			{
				case ".bmp":
					return ImageBmp;
				case ".png":
					return ImagePng;
				case ".jpeg":
				case ".jpg":
					return ImageJpeg;
				case ".tiff":
					return ImageTiff;
				case ".svg":
					return ImageSvg;
				default:
					return TextHtml;
			}
		}
	}
}
