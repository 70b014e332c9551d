/*
 * Stands for a stream stored inside a loaded document, known by its offset and object id, and
 * leaves all reading to that document's incremental source. Both accessors return null when there
 * is no document or no incremental source. Cloning for a merge yields an empty
 * DeferredStreamObject, and merging into this type throws.
 */
using System;
using System.IO;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
	/// <summary>
	/// Represents a PDF stream object stored in a loaded document.
	/// </summary>
	internal class DocumentStreamObject : FilteredStreamObject
	{
		public readonly EldeRaDocument Document;
		public readonly long ObjectOffset;
		public readonly PdfObjID ObjectId;

		public DocumentStreamObject(EldeRaDocument doc, PdfDict value, long offset, PdfObjID id) : base(value)
		{
			this.Document = doc;
			this.ObjectOffset = offset;
			this.ObjectId = id;
		}

		private protected override PdfIndirectObject<PdfDict> CloneEmpty(MergeDocumentsData data)
		{
			return new DeferredStreamObject(null);
		}

		private protected override void MergeFrom( PdfIndirectObject<PdfDict> tmpl, MergeDocumentsData data )
        {
            // CloneEmpty always yields a DeferredStreamObject, so merges are carried out on that
            // type and not here.
            throw new InvalidOperationException();
        }

		internal override PdfStreamInfo CreateStreamInfo(EncryptionStreamType type)
		{
			var doc = Document;
			if (doc == null || doc.IncrementalSource == null)
				return null;
			return doc.IncrementalSource.GetStreamInfo(this, type);
		}

        internal override Stream CreateStream(EncryptionStreamType type, bool decrypt)
		{
			var doc = Document;
			if (doc == null || doc.IncrementalSource == null)
				return null;
			return doc.IncrementalSource.GetStream(this, type, decrypt);
		}
    }
}
