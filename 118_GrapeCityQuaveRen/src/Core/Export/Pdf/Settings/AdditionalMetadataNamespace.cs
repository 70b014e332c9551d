using System.ComponentModel;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.Settings
{
	/// <summary>
	/// Specifies the XMP namespace of a custom metadata field.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum AdditionalMetadataNamespace
	{
		/// <summary>
		/// Use this if your custom field is defined as:
		/// <code>
		/// std::string PNS = “http://purl.org/dc/elements/1.1/”;
		/// std::string PREFIX = “dc”;
		/// </code>
		/// </summary>
		PurlOrg,

		/// <summary>
		/// Use this if your custom field is defined as:
		/// <code>
		/// std::string PNS = “http://ns.adobe.com/xap/1.0/";
		/// std::string PREFIX = “xmp”;
		/// </code>
		/// </summary>
		NsAdobeComXap,

		/// <summary>
		/// Use this if your custom field is defined as:
		/// <code>
		/// std::string PNS = “http://ns.adobe.com/pdf/1.3/";
		/// std::string PREFIX = “pdf”;
		/// </code>
		/// </summary>
		NsAdobeComPdf
	}
}
