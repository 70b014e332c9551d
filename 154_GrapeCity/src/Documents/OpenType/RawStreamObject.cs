/*
 * Holds a stream object's data either as a byte array or as a byte range of another stream, for
 * FilteredStreamObject's writing code. InternalGetStream prefers the array over the range.
 * GetStreamInfoFor decodes that data through StreamDecoder, using the dictionary's Length.
 * CopyContentFrom fills an empty copy from another RawStreamObject, or reads the bytes of a
 * DocumentStreamObject from its document.
 */
using System;
using System.IO;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    internal class RawStreamObject : FilteredStreamObject
    {
        /// <summary>
        /// When Data is set, it takes precedence over Stream, Offset and Length.
        /// </summary>
        internal byte[] Data;
        internal Stream Stream;
        internal long Offset;
        internal long Length;

        private RawStreamObject(
            PdfDict dict, Stream s, long streamPosition, long streamLength, byte[] data) : base(dict)
        {
            Stream = s;
            Offset = streamPosition;
            Length = streamLength;
            Data = data;
        }

        public RawStreamObject(PdfDict dict) : this(dict, null, 0, 0, null) { }

        public RawStreamObject(PdfDict dict, byte[] data) : this(dict, null, 0, 0, data) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawStreamObject"/> class
        /// representing a range of the specified stream.
        /// </summary>
        /// <param name="dict">The dictionary.</param>
        /// <param name="s">The stream.</param>
        /// <param name="streamOffset">The stream offset.</param>
        /// <param name="streamLength">Length of the stream.</param>
        public RawStreamObject(PdfDict dict, Stream s, long streamOffset, long streamLength)
            : this(dict, s, streamOffset, streamLength, null) { }

        /// <summary>
        /// Each call returns a new stream over the data, or null when neither Data nor Stream is
        /// set.
        /// </summary>
        Stream InternalGetStream()
        {
            if (Data != null)
                return new MemoryStream(Data);

            if (Stream != null)
            {
                DocumentUtilities.ValidateStream(Stream);
                return new ByteRangeStream(Stream, Offset, Length);
            }

            return null;
        }

        private protected override PdfIndirectObject<PdfDict> CreateEmptyCopy(
            MergeDocumentsData docData)
        {
            return new RawStreamObject((PdfDict)null);
        }

        /// <summary>
        /// A DataSourceStreamObject source copies nothing, not even the base content. A source of
        /// any type other than the three handled throws.
        /// </summary>
        private protected override void CopyContentFrom(
            PdfIndirectObject<PdfDict> src, MergeDocumentsData docData)
        {
            if (src is DataSourceStreamObject)
                return;

            base.CopyContentFrom(src, docData);

            if (src is RawStreamObject sp)
            {
                // Data and Stream are shared by reference with the source object, not duplicated.
                Data = sp.Data;
                Stream = sp.Stream;
                Offset = sp.Offset;
                Length = sp.Length;
            }
            else if (src is DocumentStreamObject dso)
                docData.SourceDoc.IncrementalSource.ReadStreamBytes(dso, this, docData.IsCopyPending);
            else
                throw new InvalidOperationException();
        }

        internal override PdfStreamInfo GetStreamInfoFor(
            EncryptionStreamType streamType)
        {
            Stream s = InternalGetStream();
            if (s == null)
                return null;

            // A missing Length entry gives 0, and the value is cast to int for the decoder.
            long objLen = ((IPdfDict)this).GetInt(PdfName.Std.Length, 0);

            Stream rawStream = StreamDecoder.GetFilteredStream_FlateLZWEtc(
                s, (int)objLen, ((PdfIndirectObject<PdfDict>)this).Content, out var fltrName,
                out var fltrParams, out var cascade, out var metadata);
            if (rawStream == null)
                return null;

            // The decoded stream is rewound so that readers start at its first byte.
            rawStream.Seek(0, SeekOrigin.Begin);
            var streamInfo = new PdfStreamInfo(fltrName, fltrParams, cascade, metadata, rawStream, objLen);
            // The source stream is disposed only when the decoder returned a different stream.
            // When the decoder returned the same stream, that stream stays open inside streamInfo.
            if (!ReferenceEquals(s, rawStream))
                s.Dispose();

            return streamInfo;
        }

        internal override Stream OpenStream(
            EncryptionStreamType streamType, bool lockAndDecrypt)
        {
            // streamType and lockAndDecrypt are not used; the data is returned as held, without
            // decoding.
            return InternalGetStream();
        }
    }
}
