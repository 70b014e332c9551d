using System;
using GrapeCity.Documents.Pdf;

namespace GrapeCity.QuaveRen.Export.Pdf.Settings
{
	/// <summary>
	/// Specifies PDF permissions.
	/// </summary>
	[Flags]
	public enum PdfPermissions
	{
		/// <summary>
		/// The default permissions (see <see cref="PdfSecurity.DefaultPermissions"/> static property ).
		/// </summary>
		Default = 1852,
		/// <summary>
		/// All permissions are prohibited.
		/// </summary>
		None = 0,
		/// <summary>
		/// Printing of the PDF document is allowed.
		/// </summary>
		AllowPrint = 1 << 2,
		/// <summary>
		/// Modifying the PDF document content is allowed.
		/// </summary>
		AllowModifyContents = 1 << 3,
		/// <summary>
		/// Copying text and graphics out of the PDF document is allowed
		/// either with a shortcut or in the Copy menu item. This permission
		/// also enables extracting text and graphics programmatically.
		/// </summary>
		AllowCopy = 1 << 4,
		/// <summary>
		/// Adding or modifying text annotations, filling in interactive form fields
		/// and, if AllowModifyContents is set, creating or modifying interactive
		/// form fields (including signature fields).
		/// </summary>
		AllowModifyAnnotations = 1 << 5,
		/// <summary>
		/// Filling in existing interactive form fields. This permission is independent
		/// of the AllowModifyAnnotations permission, below. The latter grants permission to
		/// create or modify form fields only. Filling in a form field may be considered
		/// annotation modification, but filling in interactive form fields are 
		/// controlled independently by this permission.
		/// </summary>
		AllowFillIn = 1 << 8,
		/// <summary>
		/// Using text and graphics for accessibility purposes, for example, 
		/// with screen reader software or other assistive technology - even if copying
		/// of the document content has been prohibited. Because screen readers use 
		/// copying machinery to get access to the document text, you should always set the
		/// AllowAccessibleReaders flag if you wish to allow accessibility to your document,
		/// otherwise, your client may experience difficulties using their software
		/// for reading your document aloud, etc.
		/// </summary>
		AllowAccessibleReaders = 1 << 9,
		/// <summary>
		/// Allows assembling the document, such as inserting, rotating or deleting pages, even when
		/// AllowModifyContents is not set. Its value is bit 10, so it is 1024.
		/// </summary>
		AllowAssembly = 1 << 10,
	}
}
