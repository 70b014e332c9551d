/*
 * Writes PDF stream objects into an output document, choosing the method by where each object's
 * data comes from. SimpleStreamObject hands its stream info straight to the writer's EndStream.
 * FilteredStreamObject chooses one of four paths: re-encoding, decrypting or encrypting, raw
 * copying, or copying as stored. The choice depends on the document's StreamHandlingMode,
 * compression level, decryption status and security handlers. Both classes rely on subclasses for
 * GetStreamInfoFor and OpenStream. DocumentStreamObject reads through the loaded document's
 * IncrementalSource, and DataSourceStreamObject opens a fresh stream from an IStreamProvider on
 * each call.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Represents a PDF stream object whose data is written to the document as is.
    /// </summary>
    internal abstract class SimpleStreamObject : PdfStreamObjectBase
    {
        public SimpleStreamObject(PdfDict dict) : base(dict)
        {
        }

        /// <summary>
        /// The stream info is disposed when the using block ends, after EndStream has consumed it.
        /// When GetStreamInfoFor returns null, the null-conditional reads pass null for the stream,
        /// the filter name and the decode parameters.
        /// </summary>
        internal override void WriteStreamBody(
            PdfDocStreamWriter writer,
            Func<PdfName, IPdfObject, bool> filter)
        {
            var encMode = GetStreamType();
            using (var streamInfo = GetStreamInfoFor(encMode))
            {
                // The filter name and decode parameters from the stream info are not written here;
                // they go to EndStream together with the data.
                writer.AddDictEntriesSkipStreamProps(this, filter);
                // The fourth argument is false only for metadata streams, and the last argument is
                // false on every call from here.
                writer.EndStream(
                    streamInfo?.Stream,
                    streamInfo?.ImageFilterName,
                    streamInfo?.ImageFilterDecodeParams,
                    encMode != EncryptionStreamType.Metadata,
                    encMode,
                    false);
            }
        }
    }

    /// <summary>
    /// Represents a PDF stream object whose data may be recompressed, encrypted or decrypted when written.
    /// </summary>
    internal abstract class FilteredStreamObject : PdfStreamObjectBase
    {
        public FilteredStreamObject(PdfDict dict) : base(dict)
        {
        }

        /// <summary>
        /// Writes the dictionary entries and the stream data of this object to the PDF document.
        /// </summary>
        /// <param name="writer">The writer of the PDF document.</param>
        /// <param name="filter">Selects the dictionary entries to write.</param>
        internal override void WriteStreamBody(
            PdfDocStreamWriter writer,
            Func<PdfName, IPdfObject, bool> filter)
        {
            // Everything the branches need is read once up front, including the object ID that the
            // encryption calls receive as ID and Gen.
            EldeRaDocument doc = writer.Doc;
            CompressionLevel compressionLevel = doc.CompressionLevel;
            DecryptionStatus decryptStatus = doc.Security.DecryptStatus;
            EncryptionStreamType streamType = GetStreamType();
            SecurityHandlerBase decryptHandler = doc.Security.DecryptHandler;
            SecurityHandlerBase encryptHandler = doc.Security.EncryptHandler;
            PdfObjID objID = ObjID;
            // When isRaw holds, every path below writes Length as a number, and no new indirect
            // Length object is allocated.
            bool isRaw = writer.ForceDirectLength || writer.Doc.ObjectStreamMaxCount != 0;

            bool encryptionExpected, decryptionExpected;
            // A failed decryption turns off both encryption and decryption. The re-encoding block
            // below is also skipped, so the stream goes to the raw copy or the as-stored copy.
            if (decryptStatus == DecryptionStatus.Failed)
            {
                decryptionExpected = encryptionExpected = false;
            }
            else
            {
                // Each handler decides per stream type, and a missing handler counts as false
                // through the null-conditional comparison.
                encryptionExpected = encryptHandler?.ShouldEncryptStream(streamType) == true;
                decryptionExpected = decryptHandler?.ShouldEncryptStream(streamType) == true;
            }

            // Any path inside this block that does not return falls through to the branches after
            // it, with nothing written yet.
            if (doc.StreamHandlingMode != PdfStreamHandling.Copy && decryptStatus != DecryptionStatus.Failed)
            {
                using (var streamInfo = GetStreamInfoFor(streamType))
                {
                    // Without stream info, or for JBIG2Decode data, re-encoding is skipped and the
                    // later branches handle the object.
                    if (streamInfo != null &&
                        streamInfo.ImageFilterName != PdfName.Std.JBIG2Decode)
                    {
                        // data stays null unless the MinimizeSize or isRaw branch builds it. A
                        // null value later selects the path that streams the source into the
                        // output.
                        byte[] data = null;
                        bool useFallback = false;
                        if (doc.StreamHandlingMode == PdfStreamHandling.MinimizeSize)
                        {
                            // It's almost always beneficial to decompress and compress again,
                            // so that we use 'the best' method for the data
                            data = BitFlags.ToArray(
                                streamInfo.Stream, compressionLevel, doc.UseSingleWriteOperationWithStreams);
                            // Encryption is applied before the size check, so the comparison uses
                            // the bytes that would actually be written.
                            if (encryptionExpected)
                            {
                                data = doc.Security.EncryptHandler.EncryptBytes(data, data.Length, streamType, objID.ID, objID.Gen);
                            }

                            // The recompressed data is used only if it is smaller than the original
                            useFallback = data.Length >= streamInfo.Length;
                        }
                        else if (isRaw)
                        {
                            // With isRaw the bytes are built the same way but kept whatever their
                            // size.
                            data = BitFlags.ToArray(
                                streamInfo.Stream, compressionLevel, doc.UseSingleWriteOperationWithStreams);
                            if (encryptionExpected)
                            {
                                data = doc.Security.EncryptHandler.EncryptBytes(data, data.Length, streamType, objID.ID, objID.Gen);
                            }
                        }

                        // Nothing has gone to the writer before this point, so a fallback leaves
                        // the output untouched for the branches that follow.
                        if (!useFallback)
                        {
                            writer.AddDictEntriesSkipStreamProps(this, filter);

                            // Filters and their parameters are collected in parallel, so each
                            // index pairs a filter with its parameter. An image mask, a
                            // compression level other than NoCompression and an image filter give
                            // three filters: Crypt, FlateDecode, then the image filter. Their
                            // parameters are, in order, the stream dictionary, null and the image
                            // decode parameters.
                            PdfArray fltrArray = new PdfArray(3);
                            PdfArray fltrParamsArray = new PdfArray(3);
                            // There may be more than a single filter specified for a
                            // stream -> apply filters in their order
                            if (streamInfo.IsImageMask)
                            {
                                fltrArray.Add(PdfName.Std.Crypt);
                                fltrParamsArray.Add(streamInfo.StreamDict);
                            }

                            if (compressionLevel != CompressionLevel.NoCompression)
                            {
                                fltrArray.Add(PdfName.Std.FlateDecode);
                                fltrParamsArray.Add(PdfNull.Instance);
                            }

                            if (streamInfo.ImageFilterName != null)
                            {
                                fltrArray.Add(streamInfo.ImageFilterName);
                                fltrParamsArray.Add(streamInfo.ImageFilterDecodeParams);
                            }

                            // One filter is written as a single value and several as an array;
                            // with none, no Filter entry appears.
                            if (fltrArray.Count == 1)
                            {
                                writer.AddDictEntry(PdfName.Std.Filter, fltrArray[0]);
                            }
                            else if (fltrArray.Count > 1)
                                writer.AddDictEntry(PdfName.Std.Filter, fltrArray);

                            // A lone parameter is written inline only when it is a dictionary. For
                            // example, FlateDecode alone contributes PdfNull, so no DecodeParms
                            // entry is written.
                            if (fltrParamsArray.Count == 1 && fltrParamsArray[0] is IPdfDict fd)
                            {
                                writer.BeginDictEntry(PdfName.Std.DecodeParms);
                                writer.AddDictEntries(fd);
                                writer.EndDictEntry();
                            }
                            else if (fltrParamsArray.Count > 1 &&
                                fltrParamsArray.FirstOrDefault(
                                    x => x != PdfNull.Instance && x != null) != null)
                            {
                                // Filter params array can't have all params replaced with nulls
                                writer.AddDictEntry(PdfName.Std.DecodeParms, fltrParamsArray);
                            }

                            // With prebuilt bytes, Length is their exact count and the data goes
                            // out in one write.
                            if (data != null)
                            {
                                writer.AddDictEntry(PdfName.Std.Length, data.Length);
                                writer.EndDict();
                                writer.Write(PdfTokens.NewLine);
                                writer.Write(PdfTokens.StreamKeyword);
                                writer.Write(PdfTokens.NewLine);
                                writer.Write(data);
                                writer.Write(PdfTokens.NewLine);
                                writer.Write(PdfTokens.ReservedTokenBc);
                                return;
                            }
                            else
                            {
                                // The length of a compressed or unknown-length stream is written
                                // as an indirect object after the stream data
                                bool hasIndirRefOrNotMinSize = false;
                                // A negative streamLen, like any compression level other than
                                // NoCompression, forces the indirect Length path below.
                                long streamLen = DocumentUtilities.GetStreamLength(streamInfo.Stream);
                                if (streamLen < 0 || compressionLevel != CompressionLevel.NoCompression)
                                {
                                    // An object number is reserved and referenced from the
                                    // dictionary before the data is written, because the byte
                                    // count is known only afterwards.
                                    int streamLenObjNum = doc.ObjectTableValue.NewObjNum();
                                    writer.AddDictEntryObjRef(PdfName.Std.Length, streamLenObjNum);
                                    hasIndirRefOrNotMinSize = true;
                                    writer.EndDict();
                                    writer.Write(PdfTokens.NewLine);
                                    writer.Write(PdfTokens.StreamKeyword);
                                    writer.Write(PdfTokens.NewLine);
                                    // p1 and p2 bracket the bytes written to the output, so the
                                    // recorded length is the output size. For example, 4,000
                                    // source bytes that come out as 1,100 record 1,100.
                                    long p1 = writer.GetPosition();
                                    if (compressionLevel != CompressionLevel.NoCompression)
                                    {
                                        // The using declaration disposes zos when this if block
                                        // ends, which is before p2 is read.
                                        using var zos = writer.CreateCompressionStream();
                                        long len = BitFlags.CopyToAndCountBytes(
                                            streamInfo.Stream, zos, doc.UseSingleWriteOperationWithStreams);
                                        // When the source yields no bytes, a zero-length write is
                                        // still issued on zos.
                                        if (len <= 0)
                                        {
                                            zos.Write(BitFlags.ZEROARRAY, 0, 0);
                                        }
                                    }
                                    else
                                        BitFlags.CopyToAndCountBytes(
                                            streamInfo.Stream, writer.Stream, false);

                                    long p2 = writer.GetPosition();
                                    writer.Write(PdfTokens.NewLine);
                                    writer.Write(PdfTokens.ReservedTokenBc);
                                    // p2 - p1 is stored under the reserved object number that the
                                    // dictionary already references.
                                    writer.SetStreamLength(streamLenObjNum, p2 - p1);
                                }
                                // Reached only for an uncompressed stream of known length. For
                                // example, a streamLen of 500 is written directly as Length 500
                                // and the bytes are copied unchanged.
                                if (hasIndirRefOrNotMinSize == false)
                                {
                                    writer.AddDictEntry(PdfName.Std.Length, streamLen);
                                    writer.EndDict();
                                    writer.Write(PdfTokens.NewLine);
                                    writer.Write(PdfTokens.StreamKeyword);
                                    writer.Write(PdfTokens.NewLine);
                                    BitFlags.CopyToAndCountBytes(
                                        streamInfo.Stream, writer.Stream, false);
                                    writer.Write(PdfTokens.NewLine);
                                    writer.Write(PdfTokens.ReservedTokenBc);
                                }
                                return;
                            }
                        }
                    }
                }
            }

            // OpenStream is asked to decrypt only when the decrypt handler applies to this stream
            // type.
            if (decryptionExpected || encryptionExpected)
            {
                // Decrypt or encrypt
                using (var stmStream = OpenStream(streamType, decryptionExpected))
                {
                    if (stmStream != null)
                    {
                        long stmLen;
                        byte[] strmData = null;

                        if (encryptionExpected)
                        {
                            // All the work of generating and writing encrypted data should be done together
                            // to guarantee that AES initialization vector is the one used for the data
                            strmData = encryptHandler.EncryptStream(
                                stmStream, streamType, objID.ID, objID.Gen);
                            // Length must state the size of the encrypted bytes, which can differ
                            // from the size of the source.
                            stmLen = strmData.Length;
                        }
                        else // No encryption required
                            stmLen = DocumentUtilities.GetStreamLength(stmStream);

                        // The stored Length is skipped and replaced by the length of the data
                        // actually written.
                        writer.AddDictEntriesSkipLength(this, filter);
                        writer.AddDictEntry(PdfName.Std.Length, stmLen);
                        writer.EndDict();
                        writer.WriteCRLF();
                        writer.Write(PdfTokens.StreamKeyword);
                        writer.WriteCRLF();
                        if (strmData != null)
                        {
                            writer.Write(strmData);
                        }
                        else
                        {
                            // Without encryption, the opened stream is copied directly; it has
                            // been decrypted when decryptionExpected holds.
                            writer.Write(stmStream);
                        }

                        writer.WriteCRLF();
                        writer.Write(PdfTokens.ReservedTokenBc);
                        return;
                    }

                    // When no stream opens, the dictionary is written with its stored entries and
                    // no stream body follows.
                    writer.AddDictEntries(this, filter);
                    writer.EndDict();
                }
            }
            else if (isRaw)
            {
                // The entries other than Length go out before the stream is opened. If the stream
                // fails to open, the dictionary is closed with no Length entry and no body.
                writer.AddDictEntriesSkipLength(this, filter);
                using (var stmStream = OpenStream(streamType, decryptionExpected))
                {
                    if (stmStream != null)
                    {
                        long stmLen = DocumentUtilities.GetStreamLength(stmStream);

                        writer.AddDictEntry(PdfName.Std.Length, stmLen);
                        writer.EndDict();
                        writer.WriteCRLF();
                        writer.Write(PdfTokens.StreamKeyword);
                        writer.WriteCRLF();

                        writer.Write(stmStream);
                        writer.WriteCRLF();
                        writer.Write(PdfTokens.ReservedTokenBc);
                        return;
                    }

                    writer.EndDict();
                }
            }
            else
            {
                // When the loaded document finds the stream's data to end elsewhere than its
                // Length entry says, the length found overrides the stored Length entry.
                long overlayedLen = -1L;
                if (this is DocumentStreamObject sp &&
                    sp.Document.IncrementalSource.TryGetStreamLength(sp, out long declared, out long found) && declared != found)
                {
                    overlayedLen = found;
                }

                // For example, a declared length of 100 with 96 found writes Length 96. Equal
                // values, or a false TryGetStreamLength, keep the stored dictionary unchanged.
                if (overlayedLen >= 0)
                {
                    writer.AddDictEntriesSkipLength(this, filter);
                    writer.AddDictEntry(PdfName.Std.Length, overlayedLen);
                }
                else
                {
                    writer.AddDictEntries(this, filter);
                }

                writer.EndDict();

                // The dictionary is already closed here, so a stream that fails to open leaves the
                // dictionary with no body.
                using (var stmStream = OpenStream(streamType, decryptionExpected))
                    if (stmStream != null)
                    {
                        writer.WriteCRLF();
                        writer.Write(PdfTokens.StreamKeyword);
                        writer.WriteCRLF();
                        writer.Write(stmStream);
                        writer.WriteCRLF();
                        writer.Write(PdfTokens.ReservedTokenBc);
                    }
            }
        }
    }

    /// <summary>
    /// Represents a stream object whose data is read from the loaded PDF document.
    /// </summary>
    internal class DocumentStreamObject : FilteredStreamObject
    {
        /// <summary>
        /// When this is null, or its IncrementalSource is null, both data accessors below return
        /// null.
        /// </summary>
        public readonly EldeRaDocument Document;
        public readonly long Offset;
        public readonly PdfObjID ObjectId;

        public DocumentStreamObject(EldeRaDocument loader, PdfDict dict, long streamPosition, PdfObjID objID)
            : base(dict)
        {
            Document = loader;
            Offset = streamPosition;
            ObjectId = objID;
        }

        /// <summary>
        /// Copies of this object are RawStreamObject instances. RawStreamObject.CopyContentFrom
        /// fills them from a DocumentStreamObject through the source document's IncrementalSource.
        /// </summary>
        private protected override PdfIndirectObject<PdfDict> CreateEmptyCopy(
            MergeDocumentsData docData)
        {
            return new RawStreamObject((PdfDict)null);
        }

        private protected override void CopyContentFrom(
            PdfIndirectObject<PdfDict> src, MergeDocumentsData docData)
        {
            // Content is never copied into a DocumentStreamObject; this throws for any source.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// A null result makes FilteredStreamObject skip re-encoding and use its other paths.
        /// </summary>
        internal override PdfStreamInfo GetStreamInfoFor(
            EncryptionStreamType streamType)
        {
            if (Document == null || Document.IncrementalSource == null)
                return null;
            return Document.IncrementalSource.GetStreamInfo(this, streamType);
        }

        /// <summary>
        /// lockAndDecrypt is passed unchanged to IncrementalSource.GetStream.
        /// </summary>
        internal override Stream OpenStream(
            EncryptionStreamType streamType, bool lockAndDecrypt)
        {
            if (Document == null || Document.IncrementalSource == null)
                return null;
            return Document.IncrementalSource.GetStream(
                this, streamType, lockAndDecrypt);
        }
    }

    /// <summary>
    /// Wraps an IStreamProvider as a stream object whose dictionary starts empty. Each public
    /// constructor turns its argument into a provider.
    /// </summary>
    internal class DataSourceStreamObject : SimpleStreamObject
    {
        public readonly IStreamProvider Source;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceStreamObject"/> class
        /// representing a file having specified path.
        /// </summary>
        /// <param name="path">Full pathname of the file.</param>
        public DataSourceStreamObject(string path) : this(new FileStreamSource(path))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceStreamObject"/> class
        /// representing the specified data array.
        /// </summary>
        /// <param name="data">The data.</param>
        public DataSourceStreamObject(byte[] data) : this(new ByteArrayStreamSource(data))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceStreamObject"/> class
        /// representing the specified stream.
        /// </summary>
        /// <param name="s">The stream.</param>
        public DataSourceStreamObject(Stream s) : this(new SeekableStreamSource(s))
        {
        }

        public DataSourceStreamObject(IStreamProvider source)
            : base(new PdfDict())
        {
            Source = source;
        }

        private protected override PdfIndirectObject<PdfDict> CreateEmptyCopy(
            MergeDocumentsData docData)
        {
            // The copy shares the same Source, so both objects read the same data.
            return new DataSourceStreamObject(Source);
        }

        /// <summary>
        /// Each call opens a new stream from Source and reports no filter name or decode
        /// parameters. Its length is taken from that stream's Length.
        /// </summary>
        internal override PdfStreamInfo GetStreamInfoFor(
            EncryptionStreamType streamType)
        {
            var stm = Source.OpenStream();
            return new PdfStreamInfo(null, null, false, null, stm, stm.Length);
        }

        internal override Stream OpenStream(
            EncryptionStreamType streamType, bool lockAndDecrypt)
        {
            // Also opens a new stream on each call; streamType and lockAndDecrypt are not used.
            return Source.OpenStream();
        }
    }
}
