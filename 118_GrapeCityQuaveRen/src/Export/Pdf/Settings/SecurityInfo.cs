using System.ComponentModel;

namespace GrapeCity.QuaveRen.Export.Pdf.Settings
{
	/// <summary>
	/// Encryption of the PDF file: whether it is encrypted, the passwords to open it and to change its
	/// security, and what a reader may do with it. Written from its callers (PdfStreamGenerator).
	/// </summary>
	public sealed class SecurityInfo
	{
		[DefaultValue(false)]
		public bool Encrypt { get; set; }

		[DefaultValue("")]
		public string UserPassword { get; set; } = string.Empty;

		[DefaultValue("")]
		public string OwnerPassword { get; set; } = string.Empty;

		[DefaultValue(PdfPermissions.Default)]
		public PdfPermissions Permissions { get; set; } = PdfPermissions.Default;
	}
}
