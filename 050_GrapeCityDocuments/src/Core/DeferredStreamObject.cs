/*
 * Holds a PDF stream whose bytes live either in a byte array or in another stream, and hands them
 * out as a new stream each time they are asked for. GetData uses the array first and falls back to
 * a proxy over the source stream. When neither is set it returns null, and then both
 * CreateStreamInfo and CreateStream return null. Merging copies the four data fields from another
 * deferred object, or asks the source document's incremental source to fill this object from a
 * loaded stream.
 */
using System;
using System.IO;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    ///<summary>
    /// Represents a PDF stream object from data Stream.
    ///</summary> 
    internal class DeferredStreamObject : FilteredStreamObject
	{
		/// <summary>
		/// When this is non-null it takes precedence over SourceStream in GetData.
		/// </summary>
		internal byte[] Data;
		internal Stream SourceStream;
		internal long SourceOffset;
		internal long SourceLength;

		private DeferredStreamObject( PdfDict value, Stream stream, long pos, long length, byte[] buf ) : base(value)
		{
			this.SourceStream = stream;
			this.SourceOffset = pos;
			this.SourceLength = length;
			this.Data = buf;
		}

		/// <summary>Initializes a new instance of the <see cref="DeferredStreamObject"/> class.</summary>
		/// <param name="value">The value.</param>
		public DeferredStreamObject( PdfDict value ) : this(value, null, 0, 0, null)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="DeferredStreamObject"/> class.</summary>
		/// <param name="value">The value.</param>
		public DeferredStreamObject(PdfDict value, byte[] buf) : this(value, null, 0, 0, buf)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="DeferredStreamObject"/> class.</summary>
		/// <param name="value">The value.</param>
		public DeferredStreamObject( PdfDict value, Stream stream, long pos, long length ) : this(value, stream, pos, length, null)
		{
		}

		private Stream GetData()
		{
			// Each call gets its own MemoryStream, so each caller has its own read position over
			// the array.
			if (Data != null)
				return new MemoryStream(Data);
			if (SourceStream != null)
			{
				DocumentUtils.ValidateReadable(SourceStream);
				// The source stream is wrapped with this object's SourceOffset and SourceLength
				// rather than read into memory here.
				return new ProxyStream(SourceStream, SourceOffset, SourceLength);
			}
			return null;
		}

		private protected override PdfIndirectObject<PdfDict> CloneEmpty(MergeDocumentsData data)
		{
			return new DeferredStreamObject(null);
		}

		private protected override void MergeFrom(PdfIndirectObject<PdfDict> tmpl, MergeDocumentsData data)
		{
			// A SourceStreamObject template leaves this object untouched, and not even the
			// dictionary is merged.
			if (tmpl is SourceStreamObject)
				return;

			base.MergeFrom(tmpl, data);

			if (tmpl is DeferredStreamObject s)
			{
				Data = s.Data;
				SourceStream = s.SourceStream;
				SourceOffset = s.SourceOffset;
				SourceLength = s.SourceLength;
			}
			else if (tmpl is DocumentStreamObject p)
			{
				// For a stream from a loaded document, the incremental source of that document
				// fills this object.
				data.SourceDoc.IncrementalSource.UpdateObj(p, this, data.PredefDocObjResolver);
			}
			else
				throw new InvalidOperationException();
		}

        internal override PdfStreamInfo CreateStreamInfo( EncryptionStreamType type )
        {
			Stream data = GetData();
			if (data == null)
				return null;

			// get stream length from /Length
			long length = m_value.GetInt(PdfName.Std.Length, 0);

			// work with a fully decrypted stream
			var decStm = StreamUtil.GetStreamWithoutEncryptionFilters(data, (int)length, m_value, out var filterName, out var filterParams, out bool filterAttached, out var filterParamsAttached);
			if (decStm == null)
				return null;
            // The stripped stream is rewound so that whoever reads the PdfStreamInfo starts at the
            // beginning.
            decStm.Seek(0, SeekOrigin.Begin);

            var result	= new PdfStreamInfo(filterName, filterParams, filterAttached, filterParamsAttached, decStm, length);

            // The result now owns decStm, so the original stream is disposed only when stripping
            // returned a different object; otherwise disposing it would close the stream just
            // handed out.
            if (!ReferenceEquals(data, decStm))
                data.Dispose();

            return result;
		}

		internal override Stream CreateStream( EncryptionStreamType type, bool decrypt )
		{
			return GetData();
		}
	} // class
} // namespace
