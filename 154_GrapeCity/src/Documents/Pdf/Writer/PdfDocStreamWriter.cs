/*
 * Writes a PDF document body to an output stream: indirect objects with obj/endobj framing, stream
 * data with its filters and lengths, cross-reference tables with the trailer, and packed object
 * streams. BeginObj records each object's position in the document's object table. It then either
 * writes the object header directly or points m_Stream into the newest ObjectStreamBuffer. EndObj
 * points m_Stream back at the document stream, writes any deferred length object, and then writes
 * the indirect objects that were referenced while the object was open. Write and AddDictEntry only
 * emit references and queue the targets, so nested objects are written after their parent ends
 * rather than inside it. WriteAllObjectStreams later turns the buffered object streams into
 * ordinary stream objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Security;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Writer
{
    public class PdfDocStreamWriter : PdfStreamWriterBase
    {
        internal const int MaxBufferSize = 8191;

        internal static readonly byte[] PaddingBytesSmall = new byte[MaxInt32Length + 4];
        internal static readonly byte[] PaddingBytesLarge = new byte[MaxInt32Length + 8];
        /// <summary>
        /// Fills both padding arrays with ASCII spaces once for the type, so padding copied from
        /// them is PDF whitespace.
        /// </summary>
        static PdfDocStreamWriter()
        {
            BitFlags.Fill<byte>(PaddingBytesSmall, (byte)' ');
            BitFlags.Fill<byte>(PaddingBytesLarge, (byte)' ');
        }

        /// <summary>
        /// The real output stream; the base m_Stream can point into an object-stream body between
        /// BeginObj and EndObj, and the two are compared to tell which mode is active.
        /// </summary>
        private protected Stream m_DocStream;
        /// <summary>
        /// Object currently open, or Empty between objects; EndStream uses its ID and generation
        /// when encrypting data.
        /// </summary>
        private protected PdfObjID m_CurrentObjID;
        /// <summary>
        /// Indirect objects referenced while the current object is open; created on first use and
        /// detached by EndObj before they are written.
        /// </summary>
        private LinkedList<IPdfObject> m_PendingObjects;
        /// <summary>
        /// When nonzero, EndObj writes an extra object with this ID whose content is
        /// m_StreamLength; BeginObj resets it to 0.
        /// </summary>
        private protected int m_StreamLengthObjID;
        private long m_StreamLength;
        /// <summary>
        /// When non-null, dictionaries it contains are never queued by QueueForWrite; null means no
        /// dictionary is filtered out.
        /// </summary>
        internal HashSet<IPdfDict> WrittenDicts;

        /// <summary>
        /// Buffers for objects packed into object streams; BeginObj only adds to the last one and
        /// starts a new one when it is full.
        /// </summary>
        internal readonly List<ObjectStreamBuffer> ObjectStreams = new List<ObjectStreamBuffer>();

        /// <summary>
        /// m_Stream and m_DocStream start as the same stream, which is the state EncryptionHandler
        /// and EndObj treat as writing directly to the file.
        /// </summary>
        internal PdfDocStreamWriter(EldeRaDocument doc, Stream stream)
            : base(doc, stream)
        {
            m_DocStream = stream;
            m_CurrentObjID = PdfObjID.Empty;
            DictUseCRLF = false;
            AvoidDelimiterIfPossible = true;
        }

        /// <summary>
        /// Subclasses return true to make EndStream always buffer the data and write Length as a
        /// direct number.
        /// </summary>
        internal virtual bool ForceDirectLength => false;

        /// <summary>
        /// Wraps whatever m_Stream currently is, so inside an object-stream body the compressed
        /// bytes go into that body; the caller's using block must dispose it before the length is
        /// measured.
        /// </summary>
        internal AdlerDeflateStream CreateCompressionStream()
        {
            return new AdlerDeflateStream(m_Stream, Doc.CompressionLevel);
        }

        /// <summary>
        /// Sets the deferred length object that the next EndObj writes.
        /// </summary>
        internal void SetStreamLength(int objID, long length)
        {
            m_StreamLengthObjID = objID;
            m_StreamLength = length;
        }

        /// <summary>
        /// Encryption only applies while writing to the document stream; in an object-stream body
        /// it returns null, matching the PDF rule that the containing object stream is encrypted as
        /// a whole.
        /// </summary>
        private protected override SecurityHandlerBase EncryptionHandler => ReferenceEquals(m_Stream, m_DocStream) ? base.EncryptionHandler : null;
        /// <summary>
        /// AddFirst makes the queue last-in first-out: if A and then B are referenced, EndObj
        /// writes B before A.
        /// </summary>
        private protected virtual void QueueForWrite(IPdfObject obj)
        {
            if (obj is IPdfDict dict && WrittenDicts != null && WrittenDicts.Contains(dict))
                return;
            if (null == m_PendingObjects)
                m_PendingObjects = new LinkedList<IPdfObject>();
            m_PendingObjects.AddFirst(obj);
        }

        public override PdfObjID CurrentObjID => m_CurrentObjID;

        /// <summary>
        /// A null or empty comment still writes the comment sign and end of line.
        /// </summary>
        public void WriteComment(string comment)
        {
            Write(PdfTokens.CommentSeparator); // comment sign
            if (!string.IsNullOrEmpty(comment))
                Write(comment);
            Write(PdfTokens.NewLine); // eol
        }

        /// <summary>
        /// Object streams are used only when requested, for generation 0, and when
        /// Doc.ObjectStreamMaxCount is nonzero; otherwise the object is written in classic "id gen
        /// obj" form.
        /// </summary>
        public virtual void BeginObj(PdfObjID objID, bool useObjectStreamsIfPossible = false)
        {
            var asObjectStream = useObjectStreamsIfPossible && objID.Gen == 0 && Doc.ObjectStreamMaxCount != 0;

            m_StreamLengthObjID = 0;
            m_CurrentObjID = objID;
            if (asObjectStream)
            {
                ObjectStreamBuffer currentObjStream;
                // Picks the last buffer and starts a new one once it holds ObjectStreamMaxCount
                // objects; with a maximum of 100 and 100 objects already in it, object 101 opens a
                // second buffer.
                if (ObjectStreams.Count <= 0)
                {
                    currentObjStream = new ObjectStreamBuffer();
                    ObjectStreams.Add(currentObjStream);
                }
                else
                {
                    currentObjStream = ObjectStreams[ObjectStreams.Count - 1];
                    if (currentObjStream.ObjectCount >= Doc.ObjectStreamMaxCount)
                    {
                        currentObjStream = new ObjectStreamBuffer();
                        ObjectStreams.Add(currentObjStream);
                    }
                }
                // For packed objects the table stores the index inside the object stream, not a
                // file offset, and ObjectStreamIndex records which buffer holds it.
                var xrEntry = Doc.ObjectTableValue.SetOffset(objID.ID, currentObjStream.ObjectCount);
                // Appends an "id offset " pair to the header, with the offset relative to the
                // start of the body; object 12 starting at body position 340 adds "12 340 ".
                string s = FmtInteger(objID.ID);
                BitFlags.WriteAscii(currentObjStream.Header, s);
                currentObjStream.Header.WriteByte((byte)' ');
                s = FmtInteger((int)currentObjStream.Body.Position);
                BitFlags.WriteAscii(currentObjStream.Header, s);
                currentObjStream.Header.WriteByte((byte)' ');
                // Later writes go into the body without any obj keyword, because members of an
                // object stream carry no framing.
                m_Stream = currentObjStream.Body;
                xrEntry.ObjectStreamIndex = ObjectStreams.Count - 1;
                currentObjStream.ObjectCount++;
            }
            else
            {
                // The table offset is the file position of the first digit of the object number.
                Doc.ObjectTableValue.SetOffset(objID.ID, GetPosition());
                WriteIntValue(objID.ID);
                WriteByte((byte)' ');
                WriteIntValue(objID.Gen);
                WriteByte((byte)' ');
                Write(PdfTokens.ObjStart); // obj keyword
                Write(PdfTokens.NewLine); // eol
            }

            // Clears the delimiter flag so the first token after the header is not preceded by a
            // separator.
            NeedDelimiter = false;
        }

        /// <summary>
        /// The comment is written before BeginObj switches streams, so it lands in the stream
        /// active before the object starts.
        /// </summary>
        public void BeginObj(PdfObjID objID, string objectComment, bool useObjectStreamsIfPossible)
        {
            if (Doc.WriteComments)
                WriteComment(objectComment);
            BeginObj(objID, useObjectStreamsIfPossible);
        }

        /// <summary>
        /// Allocates a fresh ID with generation 0 and returns the number for later references.
        /// </summary>
        public int BeginObj(string objectComment, bool useObjectStreamsIfPossible)
        {
            var id = new PdfObjID(Doc.ObjectTableValue.AllocateId(), 0);
            BeginObj(id, objectComment, useObjectStreamsIfPossible);
            return id.ID;
        }

        public void BeginObj(int objID, bool useObjectStreamsIfPossible) { BeginObj(new PdfObjID(objID, 0), useObjectStreamsIfPossible); }

        public void BeginObj(int objID, string objectComment, bool useObjectStreamsIfPossible) { BeginObj(new PdfObjID(objID, 0), objectComment, useObjectStreamsIfPossible); }

        public void EndObj()
        {
            m_CurrentObjID = PdfObjID.Empty;
            var objStmCount = ObjectStreams.Count;
            // A packed object only needs m_Stream switched back; endobj is written only for
            // objects framed directly in the file.
            if (objStmCount > 0 && ReferenceEquals(m_Stream, ObjectStreams[objStmCount - 1].Body))
                m_Stream = m_DocStream;  // switch to output stream if we are in object stream
            else
            {
                Write(PdfTokens.NewLine); // eol
                Write(PdfTokens.EndObj); // endobj keyword
                Write(PdfTokens.NewLine); // eol
            }

            // The pending list is detached first so that objects written from it collect their own
            // references in a new list.
            LinkedList<IPdfObject> pendingObjects = m_PendingObjects;
            m_PendingObjects = null;

            // The length object is written right after its stream's object, always directly in the
            // file; its BeginObj resets m_StreamLengthObjID to 0, so it is written only once.
            if (m_StreamLengthObjID > 0)
            {
                BeginObj(m_StreamLengthObjID, false);
                WriteLongValue(m_StreamLength);
                Write(PdfTokens.NewLine); // eol
                Write(PdfTokens.EndObj); // endobj keyword
                Write(PdfTokens.NewLine); // eol
            }

            NeedDelimiter = false;

            if (null != pendingObjects)
            {
                // Each object is removed only after WriteIndirectIfNeeded returns; that call skips
                // objects already written or not belonging to this document.
                while (pendingObjects.First != null)
                {
                    IPdfObject obj = pendingObjects.First.Value;
                    WriteIndirectIfNeeded(obj);
                    pendingObjects.RemoveFirst();
                }
            }
        }

        /// <summary>
        /// A null stream just closes the dictionary, producing an object with no stream data.
        /// </summary>
        public void EndStream(Stream stream, PdfName filterName, IPdfDict filterParams, bool useCompression = true, EncryptionStreamType est = EncryptionStreamType.Default, bool forceLengthAsDirectValue = false)
        {
            if (null == stream)
            {
                EndDict();
                return;
            }

            var compressionLevel = Doc.CompressionLevel;
            if (!useCompression)
                compressionLevel = CompressionLevel.NoCompression;

            var decrypt = false;
            var currentObjIdEncrypted = false;

            var encryptHandler = Doc.Security.EncryptHandler;

            if (encryptHandler != null)
            {
                // Whether a key is available decides below whether a Crypt entry is listed for
                // streams not encrypted here.
                currentObjIdEncrypted = encryptHandler.IsKeyAvailable();

                // Streams encrypted here need their final byte count before writing, so Length is
                // forced to a direct value; encryption is refused when the document's decryption
                // failed.
                if (encryptHandler.ShouldEncryptStream(est))
                {
                    if (Doc.Security.DecryptStatus == DecryptionStatus.Failed)
                        throw new PdfSecurityException(Strings.SecurityInvalidOperationEncryptedDocument);
                    decrypt = true;
                    forceLengthAsDirectValue = true;
                }
            }

            var filterArray = new PdfArray(3);
            var filterParamsArray = new PdfArray(3);

            // The Crypt filter comes first and has no parameters; cross-reference streams never
            // get it.
            if (encryptHandler != null && currentObjIdEncrypted && !decrypt && est != EncryptionStreamType.CrossReferenceStream)
            {
                filterArray.Add(PdfName.Std.Crypt);
                filterParamsArray.Add(PdfNull.Instance);
            }

            // A caller-given FlateDecode is listed once, paired with its parameters or a null
            // placeholder so both arrays stay aligned.
            if (filterName == PdfName.Std.FlateDecode)
            {
                filterArray.Add(PdfName.Std.FlateDecode);

                if (filterParams == null)
                    filterParamsArray.Add(PdfNull.Instance);
                else
                    filterParamsArray.Add(filterParams);
            }
            else
            {
                // Otherwise compression adds FlateDecode before the caller's filter, since
                // decoders apply filters in array order; compression on plus DCTDecode gives
                // [/FlateDecode /DCTDecode].
                if (compressionLevel != CompressionLevel.NoCompression)
                {
                    filterArray.Add(PdfName.Std.FlateDecode);
                    filterParamsArray.Add(PdfNull.Instance);
                }

                if (filterName != null)
                {
                    filterArray.Add(filterName);
                    filterParamsArray.Add(filterParams);
                }
            }

            // One filter is written as a plain name, several as an array, and none leaves Filter
            // out.
            if (filterArray.Count == 1)
                AddDictEntry(PdfName.Std.Filter, filterArray[0]);
            else if (filterArray.Count > 1)
                AddDictEntry(PdfName.Std.Filter, filterArray);

            // A single parameter entry is written only when it is a dictionary; a null placeholder
            // writes no DecodeParms.
            if (filterParamsArray.Count == 1)
            {
                if (filterParamsArray[0] is IPdfDict filterParamsDict)
                {
                    BeginDictEntry(PdfName.Std.DecodeParms);
                    AddDictEntries(filterParamsDict);
                    EndDictEntry();
                }
            }
            else if (filterParamsArray.Count > 1)
            {
                // The parameter array is written only if at least one entry is not null or
                // PdfNull, so an all-null array is left out.
                if (filterParamsArray.FirstOrDefault(o => null != o && !ReferenceEquals(o, PdfNull.Instance)) != null)
                    AddDictEntry(PdfName.Std.DecodeParms, filterParamsArray);
            }

            // Direct length: the whole stream is compressed into memory and encrypted if needed,
            // then Length is the final byte count.
            if (ForceDirectLength || forceLengthAsDirectValue)
            {
                var data = BitFlags.ToByteArray(stream, compressionLevel, Doc.UseSingleWriteOperationWithStreams);
                if (decrypt)
                    data = Doc.Security.EncryptHandler.EncryptBytes(data, data.Length, est, CurrentObjID.ID, CurrentObjID.Gen);

                AddDictEntry(PdfName.Std.Length, data.Length);
                EndDict();
                Write(PdfTokens.NewLine);
                Write(PdfTokens.StreamKeyword); // stream keyword
                Write(PdfTokens.NewLine);
                Write(data);
                Write(PdfTokens.NewLine);
                Write(PdfTokens.ReservedTokenBc); // endstream keyword
            }
            else
            {
                // A negative length means the source length is unknown; with compression the
                // output size is also unknown, so Length becomes a reference to an object that
                // EndObj writes.
                var streamLength = DocumentUtilities.GetStreamLength(stream);
                if (streamLength < 0 || compressionLevel != CompressionLevel.NoCompression)
                {
                    m_StreamLengthObjID = Doc.ObjectTableValue.AllocateId();
                    AddDictEntryObjRef(PdfName.Std.Length, m_StreamLengthObjID);
                    EndDict();
                    Write(PdfTokens.NewLine);
                    Write(PdfTokens.StreamKeyword); // stream keyword
                    Write(PdfTokens.NewLine);
                    long length1 = GetPosition();
                    if (compressionLevel != CompressionLevel.NoCompression)
                    {
                        using (var flatedStream = CreateCompressionStream())
                        {
                            long copied = BitFlags.CopyStream(stream, flatedStream, Doc.UseSingleWriteOperationWithStreams);
                            if (copied <= 0)
                                flatedStream.Write(BitFlags.EmptyBytes, 0, 0);
                        }
                    }
                    else
                        BitFlags.CopyStream(stream, m_Stream, false);
                    // Measured after the compression stream is disposed, so all compressed bytes
                    // between the two positions are counted.
                    m_StreamLength = GetPosition() - length1;
                    Write(PdfTokens.NewLine);
                    Write(PdfTokens.ReservedTokenBc); // endstream keyword
                }
                else
                {
                    // An uncompressed stream of known length gets its Length written directly and
                    // is copied as is.
                    AddDictEntry(PdfName.Std.Length, streamLength);
                    EndDict();
                    Write(PdfTokens.NewLine);
                    Write(PdfTokens.StreamKeyword); // stream keyword
                    Write(PdfTokens.NewLine);
                    BitFlags.CopyStream(stream, m_Stream, false);
                    Write(PdfTokens.NewLine);
                    Write(PdfTokens.ReservedTokenBc); // endstream keyword
                }
            }
        }

        /// <summary>
        /// Rejects objects from another document (int.MaxValue is accepted as any document),
        /// objects with an offset already recorded, and empty objects without an ID; a valid object
        /// without an ID is given one here.
        /// </summary>
        private protected virtual bool CanWriteObject(IPdfObject value)
        {
            if (value.DocID != Doc.DocId && value.DocID != int.MaxValue)
                return false;
            if (value.ObjIDGenerated)
            {
                if (Doc.ObjectTableValue.GetOffsetById(value.ObjID) > 0)
                    return false;
            }
            else
            {
                if (value.Empty)
                    return false;
                Doc.ObjectTableValue.AssignObjectId(value);
            }

            return true;
        }

        /// <summary>
        /// Only indirect objects are written here, after following references; direct values have
        /// no object of their own.
        /// </summary>
        internal virtual void WriteIndirectIfNeeded(IPdfObject obj)
        {
            if (null == obj)
                return;
            obj = IPdfObjectExt.ResolveRef(obj);
            if (null == obj)
                return;
            if (!obj.Indirect)
                return;

            if (CanWriteObject(obj))
                obj.WriteIndirectObject(this);
        }

        /// <summary>
        /// int.MaxValue as DocID is accepted for any document, as in CanWriteObject.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected bool IsInvalidObject(IPdfObject value) =>
            value is null
            || value.Empty
            || (value.DocID != Doc.DocId && value.DocID != int.MaxValue);

        /// <summary>
        /// Assigns an ID before the object is written so a reference to it can be emitted first; if
        /// the document says not to write the object, nothing is emitted.
        /// </summary>
        private protected bool PrepareIndirectReference(IPdfObject value)
        {
            if (!Doc.ShouldWriteObject(value))
                return false;
            if (!value.ObjIDGenerated)
                Doc.ObjectTableValue.AssignObjectId(value);
            return true;
        }

        /// <summary>
        /// Invalid values become the null token; indirect values become a reference plus a queue
        /// entry; direct values are written inline.
        /// </summary>
        public override void Write(IPdfObject value)
        {
            value = IPdfObjectExt.ResolveRef(value);

            if (IsInvalidObject(value))
            {
                WriteNull();
                return;
            }

            if (value.Indirect)
            {
                if (PrepareIndirectReference(value))
                {
                    WriteRef(value.ObjID);
                    if (CanWriteObject(value))
                        QueueForWrite(value);
                }
            }

            else
                value.Write(this);
        }

        /// <summary>
        /// Unlike Write, an invalid value drops the whole entry instead of writing null.
        /// </summary>
        public override void AddDictEntry(PdfName key, IPdfObject value)
        {
            value = IPdfObjectExt.ResolveRef(value);
            if (IsInvalidObject(value))
                return;

            if (value.Indirect)
            {
                if (PrepareIndirectReference(value))
                {
                    AddDictEntryObjRef(key, value.ObjID);
                    if (CanWriteObject(value))
                        QueueForWrite(value);
                }
            }
            else
            {
                BeginEntry(key);
                value.Write(this);
                EndEntry();
            }
        }

        /// <summary>
        /// The value text is copied as given and followed by a newline, so no separator is needed
        /// before the next entry.
        /// </summary>
        public void AddDictEntryRaw(PdfName key, string value)
        {
            if (!AvoidDelimiterIfPossible)
                WriteDelim();

            WriteNameToken(key);
            WriteByte((byte)' ');
            Write(value);
            Write(PdfTokens.NewLine);

            NeedDelimiter = false;
        }

        /// <summary>
        /// The caller writes data into the returned stream, disposes it when disposeStream is true,
        /// calls EndStream(offset), then EndObj so the length object is written; Length is always a
        /// reference here.
        /// </summary>
        public void BeginStream(out long offset, out Stream stream, out bool disposeStream)
        {
            if (Doc.CompressionLevel != CompressionLevel.NoCompression)
                AddDictEntry(PdfName.Std.Filter, PdfName.Std.FlateDecode);
            m_StreamLengthObjID = Doc.ObjectTableValue.AllocateId();
            AddDictEntryObjRef(PdfName.Std.Length, m_StreamLengthObjID);
            EndDict();
            Write(PdfTokens.NewLine);
            Write(PdfTokens.StreamKeyword); // stream keyword
            Write(PdfTokens.NewLine);
            offset = GetPosition();
            if (Doc.CompressionLevel != CompressionLevel.NoCompression)
            {
                stream = CreateCompressionStream();
                disposeStream = true;
            }
            else
            {
                stream = m_Stream;
                disposeStream = false;
            }
        }

        /// <summary>
        /// Must run after disposing the compression stream, or the measured length misses buffered
        /// bytes.
        /// </summary>
        public void EndStream(long offset)
        {
            m_StreamLength = GetPosition() - offset;
            Write(PdfTokens.NewLine);
            Write(PdfTokens.ReservedTokenBc); // endstream keyword
        }

        /// <summary>
        /// Writes the xref keyword and subsection header; the optional zero entry is the head of
        /// the free list with generation 65535.
        /// </summary>
        public void WriteCrossRefTableHeader(int firstObjectID, int objectCount, bool writeZeroEntry)
        {
            Write(PdfTokens.Xref); // xref keyword
            Write(PdfTokens.NewLine); // eol
            WriteIntValue(firstObjectID);
            WriteByte((byte)' ');
            WriteIntValue(objectCount);
            Write(PdfTokens.NewLine); // eol

            if (writeZeroEntry)
            {
                Write("0000000000 65535 f");
                Write(PdfTokens.NewLine); // eol
            }
        }

        public void WriteCrossRefTableItem(int objID)
        {
            // Offsets are padded to 10 digits and generations to 5; an object missing from the
            // table uses generation 0, so offset 1234 gives "0000001234 00000 n".
            var offset = Doc.ObjectTableValue.GetOffset(objID);
            var obj = Doc.ObjectTableValue.GetObject(objID);
            int gen = obj != null ? obj.ObjID.Gen : 0;
            Write($"{offset:D10} {gen:D5} n");
            Write(PdfTokens.NewLine); // eol
        }

        public void WriteCrossRefTableTrailer(
            long crossRefTableOffset,
            int size,
            long prevCrossReferenceEntryOffset, // See PDF "Incremental Updates" section.
            int rootID,
            int encryptionID,
            bool writeDocumentInfo,
            bool writeDocID,
            int minFileSize = 0)
        {
            Write(PdfTokens.Trailer); // trailer keyword
            Write(PdfTokens.NewLine); // eol

            BeginDict();
            AddDictEntry(PdfName.Std.Size, size);
            // Prev is written only for a positive offset, and Root and Encrypt only for positive
            // IDs.
            if (prevCrossReferenceEntryOffset > 0)
                AddDictEntry(PdfName.Std.Prev, prevCrossReferenceEntryOffset);
            if (rootID > 0)
                AddDictEntryObjRef(PdfName.Std.Root, rootID);
            if (writeDocumentInfo)
                AddDictEntry(PdfName.Std.Info, Doc.DocumentInfo);
            if (encryptionID > 0)
                AddDictEntryObjRef(PdfName.Std.Encrypt, encryptionID);
            if (writeDocID)
                AddDictEntry(PdfName.Std.ID, Doc.FileID);
            EndDict();

            var offsetStr = crossRefTableOffset.ToString(CultureInfo.InvariantCulture);

            // Pads with spaces before the tail so the file reaches minFileSize, estimating the
            // tail as 22 bytes plus the offset digits; at position 980 with offset "4" and a
            // minimum of 1024, the estimate is 1003 and 21 spaces are written.
            if (minFileSize > 0)
            {
                long estimatedFinalFileSize = Stream.Position + 22 + offsetStr.Length;
                if (estimatedFinalFileSize < minFileSize)
                {
                    var padding = new byte[minFileSize - estimatedFinalFileSize];
                    for (int i = 0; i < padding.Length; i++)
                        padding[i] = 0x20;
                    Stream.Write(padding, 0, padding.Length);
                }
            }

            Write(PdfTokens.NewLine); // eol
            Write(PdfTokens.StartXref); // startxref keyword
            Write(PdfTokens.NewLine); // eol
            Write(offsetStr);
            Write(PdfTokens.NewLine); // eol
            Write(PdfTokens.EofMarker); // end of file marker
            Write(PdfTokens.NewLine); // eol
        }

        /// <summary>
        /// Header collects "id offset" pairs and Body the object data; StreamObjID is the object
        /// number set when the buffer is written.
        /// </summary>
        internal class ObjectStreamBuffer
        {
            public int ObjectCount;
            public int StreamObjID;
            public readonly MemoryStream Body = new MemoryStream();
            public readonly MemoryStream Header = new MemoryStream();
        }


        /// <summary>
        /// The object stream itself is written directly in the file; N is the member count, and
        /// First is the header length, which is where the body starts in the joined data.
        /// </summary>
        private int PdfObjectStreamWrite(ObjectStreamBuffer pdfObjStream)
        {
            int num = BeginObj("Object Stream", false);
            pdfObjStream.StreamObjID = num;
            BeginDict();
            AddDictEntry(PdfName.Std.Type, PdfName.Std.ObjStm);
            AddDictEntry(PdfName.Std.N, pdfObjStream.ObjectCount);
            AddDictEntry(PdfName.Std.First, pdfObjStream.Header.Length);

            using (var memoryStream = new MemoryStream())
            {
                // GetBuffer is paired with Length so only the bytes written are copied, not the
                // unused buffer capacity.
                memoryStream.Write(pdfObjStream.Header.GetBuffer(), 0, (int)pdfObjStream.Header.Length);
                memoryStream.Write(pdfObjStream.Body.GetBuffer(), 0, (int)pdfObjStream.Body.Length);
                memoryStream.Seek(0, SeekOrigin.Begin);

                // Forces a direct Length, so no separate length object is needed for the object
                // stream.
                EndStream(memoryStream, null, null, true, EncryptionStreamType.Default, true);
            }
            EndObj();
            return num;
        }
        
        /// <summary>
        /// Writes the buffers in list order, which matches the ObjectStreamIndex values BeginObj
        /// stored; call it after every packed object has been ended.
        /// </summary>
        internal void WriteAllObjectStreams()
        {
            foreach (var stm in ObjectStreams)
                PdfObjectStreamWrite(stm);
        }
    }
}
