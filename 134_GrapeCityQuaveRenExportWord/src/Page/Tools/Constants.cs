/*
 * Holds the string keys, HTML and MHT markup fragments and footnote/endnote separator names for
 * the Word-page export, plus one shared map of XML namespace prefixes built on first use.
 */
using GrapeCity.QuaveRen.Export.Word.AR;
using World = GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources.Resources;
using Res = GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources.ResourceKey;

namespace GrapeCity.QuaveRen.Export.Word.Page.Tools
{
	/// <summary>
	/// Each key constant from LineBreaking through DocumentCompatibilityVersion has a value equal
	/// to its own name, so renaming a constant does not change the key string unless the value is
	/// edited too.
	/// </summary>
	internal static class Constants
	{
		public const string LineBreaking = "LineBreaking";
		public const string Author = "Author";
		public const string Generator = "Generator";
		public const string Title = "Title";
		public const string Categories = "Categories";
		public const string Pagination = "Pagination";
		public const string PageWidth = "PageWidth";
		public const string PageHeight = "PageHeight";
		public const string BaseHref = "BaseHref";
		public const string BaseUrl = "BaseUrl";
		public const string UseMhtOutput = "UseMhtOutput";
		public const string WebViewer = "WebViewer";
		public const string FixedPageLayout = "FixedPageLayout";
		public const string FileFormat = "FileFormat";
		public const string TOCAutoUpdate = "TOCAutoUpdate";
		public const string CompanyName = "CompanyName";
		public const string PaperSize = "PaperSize";
		public const string Orientation = "Orientation";
		public const string PageSettings = "PageSettings";
		public const string WritePassword = "WritePassword";
		public const string Password = "Password";
		public const string ReadOnlyRecommended = "ReadOnlyRecommended";
		public const string SecuritySettings = "SecuritySettings";
		public const string DpiX = "DpiX";
		public const string DpiY = "DpiY";
		public const string DocumentCompatibilityVersion = "DocumentCompatibilityVersion";
		/// <summary>
		/// Markup and MHT text from here on is written out as-is, so the exact spelling, quoting
		/// and spacing of each value matters.
		/// </summary>
		public const string ImageShapeTypeId = "#_x0000_t75";
		public const string On = "on";
		public const string Off = "off";
		public const string OfficePrefix = "o:";
		/// <summary>
		/// The two meta tags are joined by a newline and declare UTF-8 content and a Word.Document
		/// ProgId in one string.
		/// </summary>
		public const string ProgIdMetaTag = "<meta http-equiv=\"content-type\" content=\"text/html;charset=UTF-8\" />\n<meta name=\"ProgId\" content=\"Word.Document\" />";
		public const string PageSection = "page Section";
		public const string DivPageSection = "div.Section";
		public const string StylePageSection = "page:Section";
		/// <summary>
		/// Static readonly rather than const because the value comes from RtfResources.CreatedBy
		/// when the class is first initialised.
		/// </summary>
		public static readonly string DDGenerator = RtfResources.CreatedBy;

		/// <summary>
		/// Forces a page break that is also marked as a section break through the mso-break-type
		/// style.
		/// </summary>
		public const string PageBreak = "<br clear=\"all\" style='page-break-before:always;mso-break-type:section-break' />";
		/// <summary>
		/// The plain separator rule spans a third of the width, while ContiniousSeparator below has
		/// no width and so spans the full line.
		/// </summary>
		public const string Separator = "<hr align=left size=1 width=\"33%\">";
		public const string ContiniousSeparator = "<hr align=left size=1>";
		public const string MhtMimeVersion = "MIME-Version: 1.0";
		public const string MhtBoundary = "----=_NextPart_01C72A74.AC06D3D0";
		/// <summary>
		/// The boundary in this header repeats MhtBoundary character for character, so changing one
		/// without the other breaks the multipart parts.
		/// </summary>
		public const string MhtContentHeader = "Content-Type: multipart/related; boundary=\"----=_NextPart_01C72A74.AC06D3D0\"";
		public const string MhtContentLocation = "Content-Location: ";
		public const string MhtContentTransferEncoding = "Content-Transfer-Encoding: ";
		public const string MhtContentType = "Content-Type: ";
		public const string MhtPrefix = "3D";

		public static string ProfessionalEdition = "ProfessionalEdition";

		/// <summary>
		/// The four short ids pair in order with the four mso-*-separator names below: fs, fcs, es
		/// and ecs.
		/// </summary>
		public const string FootnoteSeparatorId = "fs";
		public const string FootnoteContinuationSeparatorId = "fcs";
		public const string EndnoteSeparatorId = "es";
		public const string EndnoteContinuationSeparatorId = "ecs";

		public const string FootnoteSeparator = "mso-footnote-separator";
		public const string FootnoteContinuationSeparator = "mso-footnote-continuation-separator";
		public const string EndnoteSeparator = "mso-endnote-separator";
		public const string EndnoteContinuationSeparator = "mso-endnote-continuation-separator";
	}

	/// <summary>
	/// Lazily builds one namespace map that every caller of List shares.
	/// </summary>
	internal static class DocumentNamespaces
	{
		/// <summary>
		/// Lock object guarding the first build of _namespaces.
		/// </summary>
		private static readonly object _sync = new object();

		private static System.Collections.Specialized.ListDictionary _namespaces;

		public static System.Collections.Specialized.ListDictionary List
		{
			get
			{
				// Double-checked locking: the outer check avoids taking the lock once the map
				// exists, and the inner check keeps a second thread that waited on the lock from
				// building a second map.
				if (_namespaces == null)
				{
					lock (_sync)
					{
						if (_namespaces == null)
						{
							// Four prefix-to-URI pairs: VML, Office, Word and the HTML 4.0 default
							// namespace.
							_namespaces = new System.Collections.Specialized.ListDictionary() { { "xmlns:v", "urn:schemas-microsoft-com:vml" }, { "xmlns:o", "urn:schemas-microsoft-com:office:office" }, { "xmlns:w", "urn:schemas-microsoft-com:office:word" }, { "xmlns", "http://www.w3.org/TR/REC-html40" } };
						}
					}
				}

				// Every caller gets the same ListDictionary instance, so any change made through
				// it is seen by all later callers.
				return _namespaces;
			}
		}
	}
}
