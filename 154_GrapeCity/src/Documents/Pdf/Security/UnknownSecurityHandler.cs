/*
 * Security handler that refuses all cryptographic work. Its query overrides report a key as
 * available, the password as valid, a user password as required and every stream as needing
 * encryption. Yet any attempt to transform, encrypt or decrypt data, or to prepare a document,
 * throws InvalidOperationException. InitializeDecryption returns false.
 */
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.IO;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Security
{
	internal class UnknownSecurityHandler : SecurityHandlerBase
	{
		#region ctor
		internal UnknownSecurityHandler(IPdfDict prms)
			: base(prms)
		{
		}
		#endregion ctor
		/// <summary>
		/// Merging produces a fresh handler with no dictionary.
		/// </summary>
		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
		{
			return new UnknownSecurityHandler(null);
		}

		internal override bool IsKeyAvailable()
		{
			return true;
		}

		internal override bool IsPasswordValid()
		{
			return true;
		}

		internal override bool RequiresUserPassword()
		{
			return true;
		}

		internal override bool ShouldEncryptStream(EncryptionStreamType streamType)
		{
			return true;
		}

		internal override void TransformStream(Stream source, Stream target, int length, EncryptionStreamType streamType, int objectNumber, int generation)
		{
			throw new InvalidOperationException();
		}

		internal override void DecryptString(PdfString value, int objectNumber, int generation)
		{
			throw new InvalidOperationException();
		}

		internal override byte[] EncryptBytes(byte[] data, int length, EncryptionStreamType streamType, int objectNumber, int generation)
		{
			throw new InvalidOperationException();
		}

		internal override byte[] DecryptBytes(byte[] data, int objectNumber, int generation)
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Reports that decryption could not be set up, unlike the query overrides above, which all
		/// return true.
		/// </summary>
		private protected override bool InitializeDecryption(EldeRaDocument doc, DecryptionOptions options)
		{
			return false;
		}

		internal override void PrepareDocument(EldeRaDocument doc)
		{
			throw new InvalidOperationException();
		}
	}
}
