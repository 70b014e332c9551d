using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Collections;
using GrapeCity.Documents.Pdf.Resources;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;

namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// Specifies how and when a document is saved.
	/// </summary>
	public enum SaveMode
    {
		/// <summary>
		/// Default save mode. A document can be saved as linearized and after changing the document by the incremental update.
		/// </summary>
		Default,
		/// <summary>
		/// Save the document as linearized - optimized for page-at-a-time network access (PDF 1.7 feature).
		/// </summary>
		Linearized,
		/// <summary>
		/// Update the document without rewriting the entire file.
		/// </summary>
		IncrementalUpdate
	}

	/// <summary>
	/// Kept for compatibility; new code describes signatures through
	/// SignatureProperties.SignatureBuilder.
	/// </summary>
	[Obsolete("Use SignatureProperties.SignatureBuilder and Pkcs7SignatureBuilder to define signature properties.")]
	public enum SignatureFormat
	{
		PKCS7Detached,
		PKCS7SHA1
	}

	/// <summary>
	/// Kept for compatibility, like SignatureFormat; choose the digest through the signature
	/// builder instead.
	/// </summary>
	[Obsolete("Use SignatureProperties.SignatureBuilder and Pkcs7SignatureBuilder to define signature properties.")]
	public enum SignatureDigestAlgorithm
	{
		SHA1,
		SHA256,
		SHA384,
		SHA512
	}
}
