using System.IO;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
	/// <summary>
	/// Represents a PDF stream object from the <see cref="Stream"/> instance.
	/// </summary>
	internal class SourceStreamObject : RawStreamObject
	{
		/// <summary>
		/// The source is opened again on every info or stream request, so each call gets its own
		/// stream to dispose.
		/// </summary>
		public readonly StreamSourceBase Source;

		/// <summary>Initializes a new instance of the <see cref="SourceStreamObject"/> class.</summary>
		/// <param name="path">File path.</param>
		public SourceStreamObject( string path ) : this(new FileStreamSource(path))
		{
		}

		/// <summary>Initializes a new instance of the <see cref="SourceStreamObject"/> class.</summary>
		/// <param name="buf">PDF stream contents.</param>
		public SourceStreamObject( byte[] buf ) : this(new ByteArraySource(buf))
		{
		}

        /// <summary>Initializes a new instance of the <see cref="SourceStreamObject"/> class.</summary>
        /// <param name="stm">PDF stream.</param>
        public SourceStreamObject( Stream stm ) : this(new PreopenedStreamSource(stm))
		{
		}

		/// <summary>Initializes a new instance of the <see cref="SourceStreamObject"/> class.</summary>
		/// <param name="source">PDF stream source.</param>
		public SourceStreamObject( StreamSourceBase source ) : base(new PdfDict())
		{
			Source = source;
		}

		private protected override PdfIndirectObject<PdfDict> CloneEmpty(MergeDocumentsData data)
		{
			// A clone reuses the same source object rather than copying its data.
			return new SourceStreamObject(Source); // we have to share the source
		}

		internal override PdfStreamInfo CreateStreamInfo( EncryptionStreamType type )
		{
			// The source stream must support Length, and it is written with no filters.
			var stream = Source.OpenStream();
			return new PdfStreamInfo(
				filterName: null,
				filterParams: null,
				filterAttached: false,
				filterParamsAttached: null,
				data: stream,
				length: stream.Length);
		}

		internal override Stream CreateStream( EncryptionStreamType type, bool decrypt )
		{
			var stream = Source.OpenStream();
            return stream;
        }
	}
}
