/*
 * Serializes a PDF document's objects into the output stream: object headers and trailers,
 * references, dictionary entries, stream bodies with their filters, compression, encryption and
 * length, and the cross-reference table with its trailer. An object is opened with BeginObj and
 * closed with EndObj. Indirect objects referenced in between are only written as references and
 * queued, then written as separate objects once EndObj has closed the current one, so objects are
 * never nested. When a stream length is not known up front, EndStream or
 * BeginStream/EndStream(long) reserve an object ID for it, and EndObj writes that length object
 * once the size has been measured.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;

using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Writer
{
    /// <summary>
    /// Writes PDF document stream.
    /// </summary>
	public class PdfDocStreamWriter : PdfStreamWriterBase
    {
        internal const int MaxChunkSize = 8191; //8K
        /// <summary>
        /// Blank placeholder bytes written in place of an object reference.
        /// </summary>
        internal static readonly byte[] RefTrailerBytes;
        /// <summary>
        /// Blank placeholder bytes written in place of an object header.
        /// </summary>
        internal static readonly byte[] ObjHeaderBytes;
        /// <summary>
        /// ID of the object currently open; it is reset to Empty by EndObj and is used by EndStream
        /// as the object number and generation when encrypting stream bytes.
        /// </summary>
        private protected PdfObjID m_CurrentObjID;
        /// <summary>
        /// Created lazily on the first queued object and detached by EndObj; AddFirst means the
        /// objects are written in reverse order of reference, e.g. references to A then B are
        /// written as B then A.
        /// </summary>
        private LinkedList<IPdfObject> m_DelayedIndirectQueue;
        /// <summary>
        /// Nonzero means EndObj must emit a separate object with this ID whose only content is
        /// m_StreamLen; BeginObj resets it to 0.
        /// </summary>
        private protected int m_StreamLengthObjID;
        private long m_StreamLen; 
        /// <summary>
        /// Dictionaries in this set are never queued, so they are not written as separate objects
        /// by this writer.
        /// </summary>
        internal HashSet<IPdfDict> excludedDicts;
        
        static PdfDocStreamWriter()
        {
            // Both arrays are sized from MaxIntLength and filled with spaces, so writing one
            // advances the stream by a fixed number of bytes, whatever the object number.
            RefTrailerBytes = new byte[PdfStreamWriterBase.MaxIntLength + 4];
            RefTrailerBytes.Fill((byte)' ');
            ObjHeaderBytes = new byte[PdfStreamWriterBase.MaxIntLength + 8];
            ObjHeaderBytes.Fill((byte)' ');
        }

        internal PdfDocStreamWriter(EldeRaDocument doc, Stream stream) : base(doc, stream)
        {
            this.m_CurrentObjID = PdfObjID.Empty;
            DictUseCRLF = true;
        }

        /// <summary>
        /// When true, EndStream writes /Length as a direct number computed from the stream bytes
        /// held in memory, never as a reference to a separate length object.
        /// </summary>
        internal virtual bool UseDirectLength => false;

        /// <summary>
        /// Creates a compression stream that writes to the output stream.
        /// </summary>
        internal CompressedStream CreateCompressionStream()
        {
            return new CompressedStream(m_Stream, Doc.CompressionLevel);
        }

        internal void SetStreamLength(int objID, long length)
        {
            m_StreamLengthObjID = objID;
            m_StreamLen = length;
        }

        /// <summary>
        /// Objects are not written here, only remembered until EndObj; excluded dictionaries are
        /// silently dropped.
        /// </summary>
        private protected virtual void QueueObject(IPdfObject obj)
        {
            if(obj is IPdfDict dict && excludedDicts != null 
                && excludedDicts.Contains(dict))
                return;

            if(m_DelayedIndirectQueue == null)
                m_DelayedIndirectQueue = new LinkedList<IPdfObject>();
            m_DelayedIndirectQueue.AddFirst(obj);
        }

        /// <summary>
        /// Gets the CurrentObjID.
        /// </summary>
        public override PdfObjID CurrentObjID => this.m_CurrentObjID;

        /// <summary>
        /// Writes a comment line.
        /// </summary>
        /// <param name="comment">The comment which is to be inserted.</param>
        public void WriteComment(string comment)
        {
            // A null or empty comment still produces a line holding just the percent sign.
            this.Write('%');
            if(!string.IsNullOrEmpty(comment))
                this.Write(comment);
            this.Write('\n');
        }

        /// <summary>
        /// Begins pdf object.
        /// Do not write '\n' after this call, it will be written automatically.
        /// </summary>
        /// <param name="objID">Object ID.</param>
        public virtual void BeginObj(PdfObjID objID)
        {
            // The length object ID is cleared first so that a pending length from an earlier
            // object is not emitted again after this one. The offset is recorded in the
            // cross-reference table before any header bytes are written, so it points at the start
            // of the header line, e.g. "12 0 obj".
            this.m_StreamLengthObjID = 0;
            this.m_CurrentObjID = objID;
            this.Doc.CrossReferenceTable.SetPosition(objID.ID, this.GetPosition());
            this.WriteIntValue(objID.ID);
            this.WriteByte((byte)' ');
            this.WriteIntValue(objID.Gen);
            this.WriteByte((byte)' ');
            this.Write(PdfTokens.BeginObjExt);
            this.Write('\n');
            // The line break just written already separates tokens, so no space is needed before
            // the next one.
            this.NeedDelimiter = false;
        }

        /// <summary>
        /// Begins pdf object.
        /// </summary>
        /// <param name="objectComment">The comment which is to be inserted before the object, if it is writed.</param>
        public void BeginObj(PdfObjID objID, string objectComment)
        {
            if(this.Doc.WriteComments)
                this.WriteComment(objectComment);
            this.BeginObj(objID);
        }

        /// <summary>
        /// Begins pdf object.
        /// </summary>
        /// <param name="objectComment">The comment which is to be inserted before the object, if it is writed.</param>
        /// <returns>Object ID.</returns>
        public int BeginObj(string objectComment)
        {
            // A fresh ID is allocated from the cross-reference table, and the new object always
            // has generation 0.
            PdfObjID objID = new PdfObjID(Doc.CrossReferenceTable.NextObjID(), 0);
            this.BeginObj(objID, objectComment);
            return objID.ID;
        }

        /// <summary>
        /// Begins PDF object.
        /// </summary>
        /// <param name="objID">Object ID.</param>
        public void BeginObj(int objID)
        {
            BeginObj(new PdfObjID(objID, 0));
        }

        /// <summary>
        /// Begins pdf object.
        /// </summary>
        /// <param name="objID">Object ID.</param>
        /// <param name="objectComment">The comment which is to be inserted before the object, if it is writed.</param>
        public void BeginObj(int objID, string objectComment)
        {
            BeginObj(new PdfObjID(objID, 0), objectComment);
        }

        /// <summary>
        /// Ends the pdf object.
        /// </summary>
		public void EndObj()
        {
            // The queue is detached before anything else is written, because writing the length
            // object and the queued objects opens new objects, and references found in them must
            // go into new queues rather than into the one being drained.
            this.m_CurrentObjID = PdfObjID.Empty;
            this.Write('\n');
            this.Write(PdfTokens.EndObj);
            this.Write('\n');

            var queue = m_DelayedIndirectQueue;
            m_DelayedIndirectQueue = null;

            // Set by EndStream or BeginStream when the stream length was measured while writing,
            // e.g. ID 13 with 1234 bytes gives "13 0 obj", "1234", "endobj". BeginObj also resets
            // the field to 0, so this block runs at most once per EndObj.
            if(m_StreamLengthObjID > 0)
            {
                this.BeginObj(m_StreamLengthObjID);
                this.WriteLongValue(m_StreamLen);
                this.Write('\n');
                this.Write(PdfTokens.EndObj);
                this.Write('\n');
            }
            this.NeedDelimiter = false;

            // Each queued object is written through WriteObjectIndirect, which may open and close
            // objects of its own, and is removed only afterwards.
            if(queue != null)
                while(queue.First != null)
                {
                    var value = queue.First.Value;
                    WriteObjectIndirect(value);
                    queue.RemoveFirst();
                }
        }

        /// <summary>
        /// Ends a stream context.
        /// </summary>
        /// <param name="stream">Content stream.</param>
        /// <param name="filterName">A filter name. If contenst is compressed, uses with FlateDecode.</param>
        /// <param name="filterParams">A filter parameter.</param>
        public void EndStream(Stream stream, PdfName filterName, IPdfDict filterParams, bool useCompression = true, EncryptionStreamType est = EncryptionStreamType.Default, bool forceLengthAsDirectValue = false)
        {
            // With no stream, only the dictionary is closed and no stream body follows it.
            if(stream == null)
            {
                this.EndDict();
                return;
            }

            CompressionLevel compressionLevel = Doc.CompressionLevel;
            if(!useCompression)
                compressionLevel = CompressionLevel.NoCompression;

            bool cryptObjHasDirectLengthThatShouldBeEncrypted = false;
            bool cryptFilterIsIdentity = false;

            var encryptionHandler = Doc.Security.EncryptHandler;
            if(encryptionHandler != null)
            {
                cryptFilterIsIdentity = encryptionHandler.IsStdCryptFilterIdentity();
                // When this stream type must be encrypted, the length is forced to be direct,
                // because the encrypted size is only known after the whole body has been encrypted
                // in memory. Encryption is refused if earlier decryption failed.
                if(encryptionHandler.ShouldBeEncrypted(est))
                {
                    if(Doc.Security.DecryptionStatus == DecryptionStatus.Failed)
                        throw new PdfSecurityException(Strings.PdfEncryptionNotYetProcessed);
                    cryptObjHasDirectLengthThatShouldBeEncrypted = true;
                    forceLengthAsDirectValue = true;
                }
            }

            // Filters are collected in decode order: an Identity Crypt filter first, then
            // FlateDecode when compressing, then the caller's filter. Each filter gets a parameter
            // slot at the same index, holding null when it has no parameters.
            PdfArray filterArray = new PdfArray(3);
            PdfArray filterParamsArray = new PdfArray(3);

            // The explicit Crypt entry is added only for an Identity standard crypt filter, only
            // when this stream is not itself encrypted with a direct length, and never for
            // cross-reference streams.
            if(encryptionHandler != null && (cryptFilterIsIdentity && !cryptObjHasDirectLengthThatShouldBeEncrypted && est != EncryptionStreamType.CrossReferenceStream))
            {
                filterArray.Add(PdfName.Std.Crypt);
                filterParamsArray.Add(PdfNull.Instance);
            }
            if(compressionLevel != CompressionLevel.NoCompression)
            {
                filterArray.Add(PdfName.Std.FlateDecode);
                filterParamsArray.Add(PdfNull.Instance);
            }
            if(filterName != null)
            {
                filterArray.Add(filterName);
                filterParamsArray.Add(filterParams);
            }

            // A single filter is written as a plain name and several as an array; with none,
            // /Filter is omitted.
            if(filterArray.Count == 1)
                this.AddDictEntry(PdfName.Std.Filter, filterArray[0]);
            else 
                if(filterArray.Count > 1)
                    this.AddDictEntry(PdfName.Std.Filter, filterArray);

            // A single parameter slot is written only when it holds a dictionary. With several
            // slots, the array is written only if at least one entry is neither null nor PdfNull,
            // e.g. /Filter [/FlateDecode /DCTDecode] with /DecodeParms [null <<...>>].
            if(filterParamsArray.Count == 1)
            {
                if(filterParamsArray[0] is IPdfDict dict)
                {
                    this.BeginDictEntry(PdfName.Std.DecodeParms);
                    AddDictEntries(dict);
                    this.EndDictEntry();
                }
            }
            else if(filterParamsArray.Count > 1)
            {
                if(filterParamsArray.FirstOrDefault(e => e != PdfNull.Instance && e != null) != null)
                    this.AddDictEntry(PdfName.Std.DecodeParms, filterParamsArray);
            }

            if(UseDirectLength || forceLengthAsDirectValue)
            {
                // The whole body is built in memory, compressed if requested and then encrypted if
                // required, so that /Length can be the exact size of the final bytes.
                byte[] bytes = stream.GetChainedBytes(compressionLevel, Doc.UseSingleWriteOperationWithStreams);
                if(cryptObjHasDirectLengthThatShouldBeEncrypted)
                {
                    bytes = Doc.Security.EncryptHandler.EncryptStreamWithoutLength(bytes, bytes.Length, est, CurrentObjID.ID, CurrentObjID.Gen);
                }
                this.AddDictEntry(PdfName.Std.Length, bytes.Length);
                this.EndDict();
                this.Write('\n');
                this.Write(PdfTokens.StreamExt);
                this.Write('\n');
                this.Write(bytes);
                this.Write('\n');
                this.Write(PdfTokens.EndStream);
                return;
            }

            var streamSize = DocumentUtils.GetStreamLength(stream);

            // A negative size means the length cannot be known ahead of time, and compression
            // changes the size. In both cases /Length becomes a reference to an object that EndObj
            // writes after the bytes have been counted.
            if(streamSize < 0 || compressionLevel != CompressionLevel.NoCompression)
            {
                m_StreamLengthObjID = Doc.CrossReferenceTable.NextObjID();
                this.AddDictEntryObjRef(PdfName.Std.Length, m_StreamLengthObjID);
                this.EndDict();
                this.Write('\n');
                this.Write(PdfTokens.StreamExt);
                this.Write('\n');
                // The body length is measured as the output position after the copy minus the
                // position just after the stream keyword line, so it counts the bytes actually
                // written, compressed or not.
                long streamBegin = this.GetPosition();
                if(compressionLevel != CompressionLevel.NoCompression)
                {
                    // The compression stream writes into the output stream and is disposed before
                    // the end position is read. When nothing was copied, a zero-length write is
                    // still made to it.
                    using(var compressionStream = CreateCompressionStream())
                    {
                        var copied = stream.WriteClonedChainTo(compressionStream, Doc.UseSingleWriteOperationWithStreams);
                        if(copied <= 0)
                            compressionStream.Write(BitFlags.g_EmptyBytes,0,0);
                    }
                }
                else
                {
                    stream.WriteClonedChainTo(m_Stream, false);
                }
                m_StreamLen = this.GetPosition() - streamBegin;
                this.Write('\n');
                this.Write(PdfTokens.EndStream);
                return;
            }

            // Reached only for an uncompressed stream of known size, so the size can be written
            // directly with no extra object.
            this.AddDictEntry(PdfName.Std.Length, streamSize);
            this.EndDict();
            this.Write('\n');
            this.Write(PdfTokens.StreamExt);
            this.Write('\n');
            stream.WriteClonedChainTo(m_Stream, false);
            this.Write('\n');
            this.Write(PdfTokens.EndStream);
        }

        /// <summary>
        /// Returns false for objects belonging to another document; a DocID of Int32.MaxValue is
        /// accepted as belonging to any document. An object that has an ID is skipped once the
        /// cross-reference table already holds an offset for it. An object without an ID is skipped
        /// if empty, and otherwise is given an ID here, so calling this method changes state.
        /// </summary>
        private protected virtual bool ShouldWriteIndirect(IPdfObject obj)
        {
            if(obj.DocID != Doc.Revision && obj.DocID != Int32.MaxValue)
                return false; //object from another document shouldn't be written

            if(obj.ObjIDGenerated)
            {
                if(Doc.CrossReferenceTable.GetOffset(obj.ObjID) > 0)
                    return false;//obj is already written
            }
			else
            {
				if(obj.Empty)
					return false; //do not have a value, should not be written

                //sets obj.ObjID
                this.Doc.CrossReferenceTable.SetObjID(obj);
            }
            return true;
        }

        /// <summary>
        /// Null results and direct objects are ignored; the rest are written as full objects only
        /// when ShouldWriteIndirect agrees.
        /// </summary>
        internal virtual void WriteObjectIndirect(IPdfObject obj)
        {
            if(obj == null)
                return;
            obj = obj.UnwrapPostponedInit();
            if(obj == null)
                return;
            if(!obj.Indirect)
                return;

            bool bNeedOut = ShouldWriteIndirect(obj);
            if(bNeedOut)
                obj.WriteIndirectObject(this);
        }

        /// <summary>
        /// Null, empty and foreign-document objects are all treated alike, as objects with no value
        /// to write.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected bool IsNullOrEmptyObject(IPdfObject obj)
        {
            return obj == null || obj.Empty 
                || (obj.DocID != Doc.Revision && obj.DocID != Int32.MaxValue);
        }

        /// <summary>
        /// The document decides whether the object is written at all. Accepted objects get an ID
        /// now, even though their body is written later, so that a reference can be emitted
        /// straight away.
        /// </summary>
        private protected bool TryRegisterObject(IPdfObject obj)
        {
            if(!this.Doc.ShouldWriteObject(obj))
                return false;
            if(!obj.ObjIDGenerated)
                this.Doc.CrossReferenceTable.SetObjID(obj);
            return true;
        }

        /// <summary>
        /// Writes a direct or indirect object(array, dictionary or stream) to output stream. Postponed initialization may occur in this call.
        /// </summary>
        /// <param name="value">Object to write.</param>
        public override void Write(IPdfObject value)
        {
            value = value.UnwrapPostponedInit();

            if(IsNullOrEmptyObject(value))
            {
                this.WriteNull();
                return;
            }

            if(value.Indirect)
            {
                if(TryRegisterObject(value))
                {
                    this.WriteRef(value.ObjID);
                    if(ShouldWriteIndirect(value)) 
                        this.QueueObject(value);
                }
            }
            else
                value.Write(this);
        }

        /// <summary>
        /// Unlike Write, an object with no value drops the whole entry instead of writing null. An
        /// indirect value becomes a reference entry plus a queued object.
        /// </summary>
        public override void AddDictEntry(PdfName key, IPdfObject value)
        {
            value = value.UnwrapPostponedInit();

            if(IsNullOrEmptyObject(value))
                return;
            
            if(value.Indirect)
            {
                if(TryRegisterObject(value))
                {
                    this.AddDictEntryObjRef(key, value.ObjID);
                    if(ShouldWriteIndirect(value)) 
                        this.QueueObject(value);
                }
            }
            else
            {
                this.BeginEntry(key);
                value.Write(this);
                this.EndEntry();
            }
        }

        /// <summary>
        /// The string is written as it stands after the key, ending with a line break, with no
        /// escaping or conversion.
        /// </summary>
        public void AddDictEntryRaw(PdfName key, string value)
        {
            this.WriteNameKey(key);
            this.WriteByte((byte)' ');
            this.Write(value);
            this.Write('\n');
            NeedDelimiter = false;
        }

        /// <summary>
        /// Begins to write a stream, should be called after arguments for the stream (e.g. /Length &lt;&lt; ..dictionary.. &gt;&gt;) have been written.
        /// </summary>
        /// <param name="stream">Content stream.</param>
        /// <param name="disposeStream">Whether to dispose the stream or not.</param>
        public void BeginStream(out long offset, out Stream stream, out bool disposeStream)
        {
            if(this.Doc.CompressionLevel != CompressionLevel.NoCompression)
                AddDictEntry(PdfName.Std.Filter, PdfName.Std.FlateDecode);
            m_StreamLengthObjID = Doc.CrossReferenceTable.NextObjID();
            this.AddDictEntryObjRef(PdfName.Std.Length, m_StreamLengthObjID);
            this.EndDict();
            this.Write('\n');
            this.Write(PdfTokens.StreamExt);
            this.Write('\n');
            offset = this.GetPosition();

            if(this.Doc.CompressionLevel != CompressionLevel.NoCompression)
            {
                stream = CreateCompressionStream();
                disposeStream = true;
            }
            else
            {
                // Without compression the caller writes straight into the output stream, which
                // therefore must not be disposed.
                stream = m_Stream;
                disposeStream = false;

            }
        }

        /// <summary>
        /// Ends a stream context.
        /// </summary>
        /// <param name="offset">The offset.</param>
        public void EndStream(long offset)
        {
            // The length is stored for EndObj to write as the separate length object reserved by
            // BeginStream.
            m_StreamLen = this.GetPosition() - offset;
            this.Write('\n');
            this.Write(PdfTokens.EndStream);
        }

        /// <summary>
        /// Writes the CrossReferenceTable header.
        /// </summary>
        /// <param name="firstObjectID">The first object id.</param>
        /// <param name="objectCount">The object count.</param>
        /// <param name="writeZeroEntry">if set to <c>true</c> writes the zero entry.</param>
        public void WriteCrossRefTableHeader(int firstObjectID, int objectCount, bool writeZeroEntry)
        {
            // The header is "xref", then the first object number and the count, e.g. "0 5"; the
            // optional zero entry is the head of the free list, with generation 65535.
            this.Write(PdfTokens.Xref);
            this.Write('\n');
            WriteIntValue(firstObjectID);
            WriteByte((byte)' ');
            WriteIntValue(objectCount);
            this.Write('\n');
            if(writeZeroEntry)
            {
                this.Write("0000000000 65535 f ");
                this.Write('\n');
            }
        }

        /// <summary>
        /// Writes the CrossReferenceTable item.
        /// </summary>
        /// <param name="objID">The obj id.</param>
        public void WriteCrossRefTableItem(int objID)
        {
            long offset = Doc.CrossReferenceTable.GetOffset(objID);
            IPdfObject obj = Doc.CrossReferenceTable.GetObjByID(objID);
            // An ID with no object in the table is listed with generation 0.
            int gen = obj != null ? obj.ObjID.Gen : 0;

            // Entries are fixed width, e.g. offset 1234, gen 0 gives "0000001234 00000 n" plus the
            // space and line break, 20 bytes in all.
            Write($"{offset:D10} {gen:D5} n ");
            this.Write('\n');
        }

        /// <summary>
        /// Writes the CrossReferenceTable trailer
        /// </summary>
        public void WriteCrossRefTableTrailer(
            long crossRefTableOffset,
            int size, 
            long prevCrossReferenceEntryOffset, 
            int rootID, 
            int encryptionID,
            bool writeDocumentInfo,
            bool writeDocID,
            int minFileSize = 0)
        {
            this.Write(PdfTokens.Trailer);
            this.Write('\n');
            this.BeginDict();

            AddDictEntry(PdfName.Std.Size, size);
            // /Prev is written only for a positive offset, and /Root and /Encrypt only for
            // positive object IDs, so passing 0 leaves them out.
            if(prevCrossReferenceEntryOffset > 0)
                AddDictEntry(PdfName.Std.Prev, prevCrossReferenceEntryOffset);
            if(rootID > 0)
                AddDictEntryObjRef(PdfName.Std.Root, rootID);

            if(writeDocumentInfo)
                AddDictEntry(PdfName.Std.Info, Doc.DocumentInfo);
            if(encryptionID > 0)
                AddDictEntryObjRef(PdfName.Std.Encrypt, encryptionID);
            if(writeDocID)
                AddDictEntry(PdfName.Std.ID, Doc.FileID);

            this.EndDict();

            // n is the number of digits of the cross-reference offset as printed below, in
            // invariant culture.
            int n = crossRefTableOffset.ToString(System.Globalization.CultureInfo.InvariantCulture).Length;

            if(minFileSize > 0)
            {
                // 22 + n bytes are counted for the closing lines still to be written. If the file
                // would still be shorter than minFileSize, the gap is filled with spaces before
                // them; e.g. position 900 and n = 6 give 928, so a minimum of 1000 adds 72 spaces.
                long bytesWritten = Stream.Position + 22 + n;
                if(bytesWritten < minFileSize)
                {
                    var filler = new byte[(int)(minFileSize - bytesWritten)];
                    for(int i = 0; i < filler.Length;i++)
                        filler[i] = (byte)' ';
                    Stream.Write(filler, 0, filler.Length);
                }
            }

			this.Write('\n');
            this.Write(PdfTokens.StartXRefExt);
            this.Write('\n');
            this.Write(crossRefTableOffset.ToString(System.Globalization.CultureInfo.InvariantCulture));
            this.Write('\n');
            this.Write(PdfTokens.Eof);
            this.Write('\n');
        }


    }
}
