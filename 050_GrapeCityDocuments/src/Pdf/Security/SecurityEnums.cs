using System;

namespace GrapeCity.Documents.Pdf.Security
{
	/// <summary>
	/// Specifies the changes permitted on a certified document.
	/// </summary>
	public enum AccessPermissions
	{
		/// <summary>
		/// No changes are permitted.
		/// </summary>
		NoChanges = 1,
		/// <summary>
		/// Filling in forms and signing are permitted.
		/// </summary>
		FormFilling = 2,
		/// <summary>
		/// Filling in forms, signing and annotating are permitted.
		/// </summary>
		FormFillingAndAnnotations = 3
	}

	/// <summary>
	/// Specifies the kind of access granted to a document.
	/// </summary>
	internal enum AccessType
	{
		/// <summary>
		/// The password is invalid.
		/// </summary>
		InvalidPassword,
		/// <summary>
		/// User access.
		/// </summary>
		User,
		/// <summary>
		/// Owner access.
		/// </summary>
		Owner
	}

	/// <summary>
	/// Specifies whether copying content is permitted.
	/// </summary>
	internal enum CopyContentPermissions
	{
		/// <summary>
		/// Copying is enabled.
		/// </summary>
		Enabled,
		/// <summary>
		/// Copying is disabled.
		/// </summary>
		Disabled
	}

	/// <summary>
	/// Specifies the result of decrypting a document.
	/// </summary>
	public enum DecryptionStatus
	{
		/// <summary>
		/// The document is not encrypted.
		/// </summary>
		NotEncrypted,
		/// <summary>
		/// The document was decrypted.
		/// </summary>
		Success,
		/// <summary>
		/// Decryption failed.
		/// </summary>
		Failed
	}

	/// <summary>
	/// Specifies the permitted editing operations.
	/// </summary>
	[Flags]
	internal enum EditingPermissions
	{
		/// <summary>
		/// All editing is enabled.
		/// </summary>
		Enabled = 15,
		/// <summary>
		/// Editing is disabled.
		/// </summary>
		Disabled = 0,
		/// <summary>
		/// Creating and modifying form fields is permitted.
		/// </summary>
		CreateModifyFormFields = 1,
		/// <summary>
		/// Creating and modifying annotations and filling field values is permitted.
		/// </summary>
		CreateModifyAnnotationsFillFieldValues = 2,
		/// <summary>
		/// Filling field values is permitted.
		/// </summary>
		FillFieldValues = 4,
		/// <summary>
		/// Assembling the document is permitted.
		/// </summary>
		AssembleDocument = 8
	}

	/// <summary>
	/// Specifies the encryption algorithm.
	/// </summary>
	internal enum EncryptionAlgorithm
	{
		/// <summary>
		/// RC4.
		/// </summary>
		RC4,
		/// <summary>
		/// AES.
		/// </summary>
		AES
	}

	/// <summary>
	/// Specifies the kind of stream being encrypted.
	/// </summary>
	public enum EncryptionStreamType
	{
		/// <summary>
		/// A regular stream.
		/// </summary>
		Default,
		/// <summary>
		/// A metadata stream.
		/// </summary>
		Metadata,
		/// <summary>
		/// An embedded file stream.
		/// </summary>
		EmbeddedFile,
		/// <summary>
		/// A cross-reference stream.
		/// </summary>
		CrossReferenceStream
	}

	/// <summary>
	/// Specifies which passwords match.
	/// </summary>
	[Flags]
	internal enum PasswordMatches
	{
		/// <summary>
		/// No matches.
		/// </summary>
		None = 0,
		/// <summary>
		/// The user password is empty.
		/// </summary>
		UserPasswordEmpty = 1,
		/// <summary>
		/// The owner password is empty.
		/// </summary>
		OwnerPasswordEmpty = 2,
		/// <summary>
		/// The user password matches.
		/// </summary>
		UserPasswordMatch = 4,
		/// <summary>
		/// The owner password matches.
		/// </summary>
		OwnerPasswordMatch = 8
	}

	/// <summary>
	/// Specifies whether printing is permitted.
	/// </summary>
	internal enum PrintingPermissions
	{
		/// <summary>
		/// Printing is enabled.
		/// </summary>
		Enabled,
		/// <summary>
		/// Printing is disabled.
		/// </summary>
		Disabled,
		/// <summary>
		/// Only low resolution printing is permitted.
		/// </summary>
		LowResolution
	}
}
