/*
 * Opens a PDF file by finding the startxref offset near its end and following the chain of
 * cross-reference tables and streams through their Prev and XRefStm links. The trailer
 * dictionaries met along the way are merged into one TrailerInfo. Entries found are handed to the
 * document's PageTreeStateValue, tagged with a section number that counts up from 1 in reading
 * order, or with 0 when the file is rebuilt by scanning every "N G obj" header from byte 0.
 * ResolveCatalog then sets up decryption, loads compressed objects from their object streams and
 * finds the catalog and page tree, and OpenDocument falls back to the scan when that fails. The
 * stream readers below share objectCache, unencryptedObjects and the decryption status that
 * ResolveCatalog sets, so they decrypt only after it has run.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Extends PdfObjectParser with whole-document logic; every read goes through the single Source
    /// stream, so TryGetStreamLength, GetStream and TryGetStream save the parser position with
    /// GetParserPosition and put it back with SetParserPosition around their side lookups.
    /// </summary>
    internal class PdfDocumentParser : PdfObjectParser
    {
        /// <summary>
        /// Bit values for PendingFlags, set through FlagScope.Enter; ResolveCatalog enters with 2
        /// and BeginRawScope with 4, and CreateString tests the mask 6, which covers both.
        /// </summary>
        protected const int ReadingTrailerFlag = 2;
        protected const int ReadingStreamFlag = 4;

        protected const int RawReadFlag = 4;

        /// <summary>
        /// The document this parser reads for; its PageTreeStateValue receives every
        /// cross-reference entry and its Security object holds the decryption state consulted
        /// below.
        /// </summary>
        private readonly EldeRaDocument document;

        /// <summary>
        /// Offset of the first cross-reference section read: the number after startxref, or the
        /// result of FindXRefBackwards when that number is missing or its chain fails; -1 when
        /// neither is found.
        /// </summary>
        public long StartXRefOffset;

        /// <summary>
        /// Set to Primary when startxref points at an xref keyword and to Fallback when the target
        /// is read as a cross-reference stream object; left unchanged on the backward-search path.
        /// </summary>
        public XRefLocation xrefLocation;

        /// <summary>
        /// Parsed object streams keyed by object number; failures are stored as null, so a later
        /// lookup of the same number returns null at once without logging again. OpenDocument
        /// clears it before rebuilding.
        /// </summary>
        public readonly Dictionary<int, ObjectStreamData> objectCache = new Dictionary<int, ObjectStreamData>();

        /// <summary>
        /// IDs whose strings and streams bypass decryption: every cross-reference stream read here
        /// and the indirect Encrypt dictionary; CreateString, GetStream, TryGetStream and
        /// ReadStreamBytes all consult it.
        /// </summary>
        public readonly HashSet<PdfObjID> unencryptedObjects = new HashSet<PdfObjID>();

        public PdfDocumentParser(EldeRaDocument document, Stream stream)
          : base(stream)
        {
            this.document = document;
        }

        /// <summary>
        /// Returns the number that follows the last startxref keyword, or -1 with a log entry when
        /// the EOF marker, the keyword or a valid number is missing. The EOF search tries the full
        /// marker first and then its shorter prefix. The keyword search passes the EOF position
        /// found and tries StartXref before the alternate StartRef token. An offset at or past the
        /// keyword's own position is rejected, because the section it names must lie earlier in the
        /// file; for example, a keyword at byte 5000 followed by 6200 yields -1.
        /// </summary>
        private long FindStartXRefOffset()
        {
            long eofPosition = DocumentUtilities.LastIndexOfBytes(this.Source, PdfTokens.EofMarker, -1L);
            if (eofPosition < 0L)
            {
                eofPosition = DocumentUtilities.LastIndexOfBytes(this.Source, PdfTokens.EofPrefix, -1L);
                if (eofPosition < 0L)
                {
                    EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(LogEntrySeverity.Error, Strings.ParserEofNotFound));
                    return -1L;
                }
            }
            int tokenLength;
            long startXRefPosition = DocumentUtilities.LastIndexOfBytes(this.Source, PdfTokens.StartXref, eofPosition);
            if (startXRefPosition < 0L)
            {
                startXRefPosition = DocumentUtilities.LastIndexOfBytes(this.Source, PdfTokens.StartRef, eofPosition);
                if (startXRefPosition < 0L)
                {
                    EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(LogEntrySeverity.Error, Strings.ParserStartxrefNotFound));
                    return -1L;
                }
                // Remembers which spelling matched, so the seek below lands just past that
                // keyword.
                tokenLength = PdfTokens.StartRef.Length;
            }
            else
            {
                tokenLength = PdfTokens.StartXref.Length;
            }
            // Moves to the bytes after the keyword, where whitespace or comments may come before
            // the offset digits.
            this.SeekTo(startXRefPosition + tokenLength);
            if (this.SkipWhitespaceAndComments() < 0)
            {
                EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(LogEntrySeverity.Warning, Strings.ParserInvalidStartxref));
                return -1L;
            }
            if (!this.ReadLong(out long offset))
            {
                EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(LogEntrySeverity.Warning, Strings.ParserInvalidStartxref));
                return -1L;
            }
            if (offset >= startXRefPosition)
            {
                EldeRaDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, Strings.ParserInvalidStartxref));
                return -1L;
            }
            return offset;
        }

        /// <summary>
        /// Scans backward one byte at a time from the end of the file for an xref keyword with a
        /// whitespace byte on each side, and returns the keyword's first byte, one past the leading
        /// whitespace. The scan gives up with -1 if it first meets endobj at a non-whitespace
        /// position, which means no xref table follows the last object. The start position leaves
        /// room for the keyword plus its trailing byte. Each position costs a seek, so a large file
        /// without a table is walked in full.
        /// </summary>
        private long FindXRefBackwards()
        {
            for (long position = this.Source.Length - PdfTokens.Xref.Length - 1L; position > 0L; position -= 1L)
            {
                this.SeekTo(position);
                if (PdfObjectParserBase.IsWhitespace(this.CurrentByte))
                {
                    if (this.MatchesKeyword(PdfTokens.Xref) && PdfObjectParserBase.IsWhitespace(this.CurrentByte))
                    {
                        return position + 1L;
                    }
                }
                else if (this.MatchesKeyword(PdfTokens.EndObj))
                {
                    return -1L;
                }
            }
            return -1L;
        }

        /// <summary>
        /// Returns the parsed object stream with number objectNumber and generation 0, or null, and
        /// caches either outcome. The stream needs integer N and First entries, and TryGetStream
        /// must return it with a null filter. Its header then holds N pairs of object number and
        /// offset, each offset relative to First. For example, with First = 40 and a header "12 0
        /// 13 25", the locations are object 12 at 40 and object 13 at 65. The DocumentBoundParser
        /// over the decoded data is kept in the result for later reads; if any pair fails to parse,
        /// the data is disposed and null is cached.
        /// </summary>
        private ObjectStreamData GetObjectStream(int objectNumber)
        {
            ObjectStreamData result;
            if (this.objectCache.TryGetValue(objectNumber, out result))
                return result;
            PdfObjID id = new PdfObjID(objectNumber, (ushort)0);
            DocumentStreamObject stream = this.Document.GetObjectById(id) as DocumentStreamObject;
            if (stream == null)
            {
                EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(LogEntrySeverity.Warning, string.Format(Strings.ParserObjectStreamNotFound, id)));
                this.objectCache.Add(objectNumber, null);
                return null;
            }
            // N sets how many header pairs are read below, and First is added to every offset
            // read.
            if (!stream.TryGetInt(PdfName.Std.N, out int count) || !stream.TryGetInt(PdfName.Std.First, out int first))
            {
                EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(LogEntrySeverity.Error, string.Format(Strings.ParserInvalidObjectStream, id)));
                this.objectCache.Add(objectNumber, null);
                return null;
            }
            // Decryption of this stream follows the status that ResolveCatalog sets before it
            // calls here.
            if (!this.TryGetStream(stream, EncryptionStreamType.Default, out Stream data, out PdfName filter, out IPdfDict decodeParms, out bool imageMask, out IPdfDict streamDict, out long length) || filter != null)
            {
                EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(LogEntrySeverity.Error, string.Format(Strings.ParserInvalidObjectStream, id)));
                this.objectCache.Add(objectNumber, null);
                return null;
            }
            DocumentBoundParser parser = new DocumentBoundParser(this, data);
            List<ObjectStreamData.ObjectLocation> list = new List<ObjectStreamData.ObjectLocation>();
            parser.SeekTo(0L);
            bool success = true;
            for (int i = 0; i < count; i++)
            {
                string str = parser.ReadNextToken();
                // success holds the last parse result, so the check after the loop can tell a
                // break from a full pass.
                if (!(success = PdfObjectParserBase.TryParseInt(str, out int number)))
                {
                    EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(LogEntrySeverity.Error, string.Format(Strings.ParserInvalidObjectStream, id)));
                    break;
                }
                if (!(success = PdfObjectParserBase.TryParseLong(str = parser.ReadNextToken(), out long offset)))
                {
                    EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(LogEntrySeverity.Error, string.Format(Strings.ParserInvalidObjectStream, id)));
                    break;
                }
                list.Add(new ObjectStreamData.ObjectLocation { ObjectNumber = number, Offset = offset + first });
            }

            if (success)
            {
                result = new ObjectStreamData(stream, list, parser);
            }
            else
            {
                data.Dispose();
                result = null;
            }

            this.objectCache.Add(objectNumber, result);
            return result;
        }

        /// <summary>
        /// Finds and reads the cross-reference data, returning false only when no section chain can
        /// be read. startxref is tried first: an xref keyword followed by a delimiter starts a
        /// table chain, and anything else is re-read from the same position as a cross-reference
        /// stream. If startxref is missing, or its chain fails, the last xref table found by
        /// FindXRefBackwards is used instead. visited is shared by all attempts and holds every
        /// section offset read, so a looping link ends the chain. xrefCount starts at 1 and
        /// ReadXRefChain raises it as sections are followed.
        /// </summary>
        private bool ReadCrossReferences(TrailerInfo trailer, out int xrefCount)
        {
            HashSet<long> visited = new HashSet<long>();
            int section = 1;
            xrefCount = 1;
            this.StartXRefOffset = this.FindStartXRefOffset();
            if (this.StartXRefOffset < 0L)
            {
                this.StartXRefOffset = this.FindXRefBackwards();
                if (this.StartXRefOffset < 0L)
                    return false;
                visited.Add(this.StartXRefOffset);
                return this.ReadXRefChain(trailer, true, visited, ref section, ref xrefCount);
            }
            this.SeekTo(this.StartXRefOffset);
            if (this.SkipWhitespaceAndComments() >= 0)
            {
                // The first non-blank byte has already been consumed into CurrentByte, so the
                // offset one behind the stream position is where the section starts, and the
                // stream branch seeks back there.
                long position = this.Source.Position - 1L;
                visited.Add(position);
                if (this.MatchesKeyword(PdfTokens.Xref) && PdfObjectParserBase.IsDelimiter(this.CurrentByte))
                {
                    this.xrefLocation = XRefLocation.Primary;
                    if (this.ReadXRefChain(trailer, true, visited, ref section, ref xrefCount))
                        return true;
                }
                else
                {
                    this.SeekTo(position);
                    this.xrefLocation = XRefLocation.Fallback;
                    if (this.ReadXRefChain(trailer, false, visited, ref section, ref xrefCount))
                        return true;
                }
            }
            // Reached when the startxref chain fails or only whitespace follows the offset;
            // section and xrefCount keep the values the failed attempt left.
            this.StartXRefOffset = this.FindXRefBackwards();
            if (this.StartXRefOffset < 0L)
                return false;
            visited.Add(this.StartXRefOffset);
            return this.ReadXRefChain(trailer, true, visited, ref section, ref xrefCount);
        }

        /// <summary>
        /// Reads the section at the current position, as a table when isTable is true and as a
        /// cross-reference stream otherwise, then follows its links until none remain. section is
        /// raised before each further section, so every entry is tagged with the order in which its
        /// section was read; depth counts the sections followed along the longest branch. A table's
        /// XRefStm link is followed before its Prev link. A stream's own Prev link comes back in
        /// the xrefStmOffset variable, so every link after a stream is read as another stream. Any
        /// offset already in visited makes the method return false.
        /// </summary>
        private bool ReadXRefChain(TrailerInfo trailer, bool isTable, HashSet<long> visited, ref int section, ref int depth)
        {
            int xrefStmOffset;
            int prevOffset;
            if (isTable)
            {
                if (!this.ReadXRefTable(trailer, section, out int firstObject, out xrefStmOffset, out prevOffset))
                    return false;
                // A lone first table with no links ends the chain here, and its first object
                // number is handed to f when it is positive.
                if (section == 1 && prevOffset <= 0 && xrefStmOffset <= 0)
                {
                    if (firstObject > 0)
                        this.document.PageTreeStateValue.f(firstObject);
                    return true;
                }
            }
            else
            {
                if (!this.ReadXRefStream(trailer, section, out xrefStmOffset))
                    return false;
                prevOffset = -1;
            }
            while (true)
            {
                if (prevOffset <= 0 && xrefStmOffset <= 0)
                    return true;
                // A table that links both ways: the whole XRefStm chain is read first, then the
                // Prev table is read by recursion, and depth becomes the deeper of the two
                // branches. For example, with depth 1, one stream in the XRefStm chain and a Prev
                // table with no links, streamDepth and tableDepth both end at 2 and depth becomes
                // 2.
                if (xrefStmOffset > 0 && prevOffset > 0)
                {
                    int streamDepth = depth;
                    do
                    {
                        // A repeated offset means the links form a cycle, so the chain is
                        // abandoned instead of looping.
                        if (!visited.Add(xrefStmOffset))
                            return false;
                        ++streamDepth;
                        section++;
                        this.SeekTo(xrefStmOffset);
                        if (!this.ReadXRefStream(trailer, section, out xrefStmOffset))
                            return false;
                    }
                    while (xrefStmOffset > 0);
                    if (!visited.Add(prevOffset))
                        return false;
                    int tableDepth = depth + 1;
                    section++;
                    this.SeekTo(prevOffset);
                    string token;
                    // A Prev link must lead to another table; its xref keyword is read here,
                    // because ReadXRefTable expects to start just after it.
                    if ((token = this.ReadNextToken()) != "xref")
                    {
                        var paserLog = EldeRaDocument.ParserLog;
                        if (paserLog != null)
                        {
                            LogEntrySeverity severity = LogEntrySeverity.Error;
                            string message = Strings.ParserPreviousCrossReferenceTableNotFound;
                            long position1 = this.Source.Position;
                            paserLog.AddItem(new LogEntryParser(severity, message, position1));
                        }
                        return false;
                    }
                    if (!this.ReadXRefChain(trailer, true, visited, ref section, ref tableDepth))
                        return false;
                    depth = Math.Max(tableDepth, streamDepth);
                    return true;
                }
                // Single link: depth and section grow once per section, and a pending stream link
                // is taken before a table link.
                depth++;
                section++;
                if (xrefStmOffset > 0)
                {
                    if (!visited.Add(xrefStmOffset))
                        return false;
                    this.SeekTo(xrefStmOffset);
                    if (!this.ReadXRefStream(trailer, section, out xrefStmOffset))
                        return false;
                    // Keeps prevOffset non-positive, so the next pass sees only the stream's Prev
                    // link, now held in xrefStmOffset.
                    prevOffset = -1;
                    continue;
                }
                if (!visited.Add(prevOffset))
                    return false;
                this.SeekTo(prevOffset);
                string nextToken;
                if ((nextToken = this.ReadNextToken()) != "xref")
                {
                    var parserLog = EldeRaDocument.ParserLog;
                    if (parserLog != null)
                    {
                        LogEntrySeverity severity = LogEntrySeverity.Error;
                        string message = Strings.ParserPreviousCrossReferenceTableNotFound;
                        long position2 = this.Source.Position;
                        parserLog.AddItem(new LogEntryParser(severity, message, position2));
                    }
                    return false;
                }
                if (!this.ReadXRefTable(trailer, section, out int _, out xrefStmOffset, out prevOffset))
                    return false;
            }
        }

        /// <summary>
        /// Reads the subsections of a table whose xref keyword is already consumed, up to the
        /// trailer keyword, then parses and merges the trailer dictionary. It returns the trailer's
        /// XRefStm and Prev values, or -1 for each when absent. Each subsection is a start number
        /// and a count, followed by count entries of offset, generation and a type letter; entry i
        /// describes object start + i. For example, "0 3" followed by "0000000000 65535 f",
        /// "0000000015 00000 n" and "0000000079 00000 n" gives free object 0 and in-use objects 1
        /// and 2 at offsets 15 and 79. firstObject is -1 for an empty table.
        /// </summary>
        private bool ReadXRefTable(TrailerInfo trailer, int section, out int firstObject, out int xrefStmOffset, out int prevOffset)
        {
            xrefStmOffset = -1;
            prevOffset = -1;
            firstObject = -1;
            string str;
            while ((str = this.ReadNextToken()) != "trailer")
            {
                int start;
                if (!PdfObjectParserBase.TryParseInt(str, out start))
                {
                    var parserLog = EldeRaDocument.ParserLog;
                    if (parserLog != null)
                    {
                        LogEntrySeverity severity = LogEntrySeverity.Error;
                        string message = Strings.ParserInvalidCrossReferenceTable;
                        long position = this.Source.Position;
                        parserLog.AddItem(new LogEntryParser(severity, message, position));
                    }
                    return false;
                }
                str = this.ReadNextToken();
                int count;
                if (!PdfObjectParserBase.TryParseInt(str, out count))
                {
                    var parserLog = EldeRaDocument.ParserLog;
                    if (parserLog != null)
                    {
                        LogEntrySeverity severity = LogEntrySeverity.Error;
                        string message = Strings.ParserInvalidCrossReferenceTable;
                        long position = this.Source.Position;
                        parserLog.AddItem(new LogEntryParser(severity, message, position));
                    }
                    return false;
                }
                // Only the first subsection sets it; later subsections leave it unchanged.
                if (firstObject < 0)
                    firstObject = start;
                for (int i = 0; i < count; i++)
                {
                    str = this.ReadNextToken();
                    long offset;
                    if (!PdfObjectParserBase.TryParseLong(str, out offset))
                    {
                        var parserLog = EldeRaDocument.ParserLog;
                        if (parserLog != null)
                        {
                            LogEntrySeverity severity = LogEntrySeverity.Error;
                            string message = Strings.ParserInvalidCrossReferenceTable;
                            long position = this.Source.Position;
                            parserLog.AddItem(new LogEntryParser(severity, message, position));
                        }
                        return false;
                    }
                    str = this.ReadNextToken();
                    int generation;
                    if (!PdfObjectParserBase.TryParseInt(str, out generation))
                    {
                        var parserLog = EldeRaDocument.ParserLog;
                        if (parserLog != null)
                        {
                            LogEntrySeverity severity = LogEntrySeverity.Error;
                            string message = Strings.ParserInvalidCrossReferenceTable;
                            long position = this.Source.Position;
                            parserLog.AddItem(new LogEntryParser(severity, message, position));
                        }
                        return false;
                    }
                    // SkipWhitespace yields the next non-blank byte, the entry's type letter; a
                    // negative end-of-data result casts to a character that matches neither letter
                    // and fails below.
                    char kind = (char)this.SkipWhitespace();
                    int objectNumber = start + i;
                    if (kind == 'n')
                    {
                        // An in-use entry at offset 0 or below cannot point at an object, so it is
                        // logged as a warning and dropped, and the rest of the table is still
                        // read.
                        if (offset > 0L)
                        {
                            this.document.PageTreeStateValue.k(section, objectNumber, generation, offset);
                        }
                        else
                        {
                            var parserLog = EldeRaDocument.ParserLog;
                            if (parserLog != null)
                            {
                                LogEntrySeverity severity = LogEntrySeverity.Warning;
                                string message = Strings.ParserInvalidCrossReferenceTable;
                                long position = this.Source.Position;
                                parserLog.AddItem(new LogEntryParser(severity, message, position));
                            }
                        }
                    }
                    else
                    {
                        if (kind != 'f')
                        {
                            var parserLog = EldeRaDocument.ParserLog;
                            if (parserLog != null)
                            {
                                LogEntrySeverity severity = LogEntrySeverity.Error;
                                string message = Strings.ParserInvalidCrossReferenceTable;
                                long position = this.Source.Position;
                                parserLog.AddItem(new LogEntryParser(severity, message, position));
                            }
                            return false;
                        }
                        // Free entries go to j with their offset field, which in a free entry
                        // holds the next free object number rather than a file position.
                        this.document.PageTreeStateValue.j(section, objectNumber, generation, offset);
                    }
                    // Reads past the type letter, so the next token read starts at the entry's
                    // line ending or the following entry.
                    this.CurrentByte = this.Source.ReadByte();
                }
            }
            PdfDict obj = this.ParseObject() as PdfDict;
            if (obj == null)
            {
                var parserLog = EldeRaDocument.ParserLog;
                if (parserLog != null)
                {
                    LogEntrySeverity severity = LogEntrySeverity.Error;
                    string message = Strings.ParserTrailerDictNotFound;
                    long position = this.Source.Position;
                    parserLog.AddItem(new LogEntryParser(severity, message, position));
                }
                return false;
            }
            // Merging without overwrite keeps any Root, Encrypt, Info or ID already taken from a
            // section read earlier, so the section reached first from startxref wins.
            trailer.Merge(obj, false);
            if (!obj.TryGetInt(PdfName.Std.XRefStm, out xrefStmOffset))
                xrefStmOffset = -1;
            if (!obj.TryGetInt(PdfName.Std.Prev, out prevOffset))
                prevOffset = -1;
            return true;
        }

        /// <summary>
        /// Reads the cross-reference stream object at the current position, records its entries and
        /// returns the stream's Prev value through prevOffset, or -1 when absent. Size, a
        /// three-element W with valid widths and an optional even-length Index are required;
        /// without Index, a single range covers objects 0 to Size - 1. Each entry is W[0] + W[1] +
        /// W[2] bytes of big-endian fields, and a range stops early once fewer bytes than one entry
        /// remain. Type 1 entries go to k, type 0 entries may go to j, type 2 entries are kept in
        /// trailer.CompressedEntries for ResolveCatalog, and any other type returns false.
        /// </summary>
        private bool ReadXRefStream(TrailerInfo trailer, int section, out int prevOffset)
        {
            XRefStreamContext context = default;
            prevOffset = -1;
            if (!(this.ReadIndirectObject() is DocumentStreamObject xrefStream))
            {
                var parserLog = EldeRaDocument.ParserLog;
                if (parserLog != null)
                {
                    LogEntrySeverity severity = LogEntrySeverity.Error;
                    string message = Strings.ParserInvalidCrossReferenceStreamObject;
                    long position = this.Source.Position;
                    parserLog.AddItem(new LogEntryParser(severity, message, position));
                }
                return false;
            }
            if (!xrefStream.TryGetInt(PdfName.Std.Size, out int size))
            {
                var parserLog = EldeRaDocument.ParserLog;
                if (parserLog != null)
                {
                    LogEntrySeverity severity = LogEntrySeverity.Error;
                    string message = Strings.ParserInvalidCrossReferenceStreamObject;
                    long position = this.Source.Position;
                    parserLog.AddItem(new LogEntryParser(severity, message, position));
                }
                return false;
            }
            int[] widths = xrefStream.GetIntArray(PdfName.Std.W, false);
            if (widths == null || widths.Length != 3 || !AreXRefWidthsValid(widths))
            {
                var parserLog = EldeRaDocument.ParserLog;
                if (parserLog != null)
                {
                    LogEntrySeverity severity = LogEntrySeverity.Error;
                    string message = Strings.ParserInvalidCrossReferenceStreamObject;
                    long position = this.Source.Position;
                    parserLog.AddItem(new LogEntryParser(severity, message, position));
                }
                return false;
            }

            SubsectionRange[] array;
            if (xrefStream.ContainsKey(PdfName.Std.Index))
            {
                int[] index = xrefStream.GetIntArray(PdfName.Std.Index, false);
                if (index == null || index.Length == 0 || index.Length % 2 != 0)
                {
                    var parserLog = EldeRaDocument.ParserLog;
                    if (parserLog != null)
                    {
                        LogEntrySeverity severity = LogEntrySeverity.Error;
                        string message = Strings.ParserInvalidCrossReferenceStreamObject;
                        long position = this.Source.Position;
                        parserLog.AddItem(new LogEntryParser(severity, message, position));
                    }
                    return false;
                }
                // Index holds pairs of start and count; for example, [10 2 40 3] yields objects 10
                // to 11 and 40 to 42.
                array = new SubsectionRange[index.Length / 2];
                for (int i = 0; i < array.Length; i++)
                    array[i] = new SubsectionRange
                    {
                        FirstObject = index[i * 2],
                        ObjectCount = index[i * 2 + 1]
                    };
            }
            else
            {
                array = new SubsectionRange[1]
                {
                    new SubsectionRange()
                    {
                        ObjectCount = size
                    }
                };
            }

            // The using block disposes the info once all entries are read; a null info leaves Data
            // null, which is reported below.
            using (PdfStreamInfo info = this.GetStreamInfo(xrefStream, EncryptionStreamType.Default))
            {
                context.Data = info?.Stream;
                if (context.Data == null)
                {
                    var parserLog = EldeRaDocument.ParserLog;
                    if (parserLog != null)
                    {
                        LogEntrySeverity severity = LogEntrySeverity.Error;
                        string message = Strings.ParserInvalidCrossReferenceStreamObject;
                        long position = this.Source.Position;
                        parserLog.AddItem(new LogEntryParser(severity, message, position));
                    }
                    return false;
                }
                int typeWidth = widths[0];
                context.Field2Width = widths[1];
                context.Field3Width = widths[2];
                // Summed as long, so large widths cannot overflow before the HasXRefEntry
                // comparison.
                long entryWidth = (long)typeWidth + context.Field2Width + context.Field3Width;
                // With a zero type width no type field is stored, and every entry is read as
                // in-use, the default type for cross-reference stream entries.
                if (typeWidth == 0)
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        SubsectionRange range = array[i];
                        for (int index = 0; index < range.ObjectCount && HasXRefEntry(context.Data, entryWidth); ++index)
                            this.AddXRefStreamEntry(section, range.FirstObject + index, ref context);
                    }
                }
                else
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        SubsectionRange range = array[i];
                        for (int index = 0; index < range.ObjectCount && HasXRefEntry(context.Data, entryWidth); ++index)
                        {
                            long entryType = DocumentUtilities.ReadBigEndianStream(context.Data, widths[0]);
                            switch (entryType)
                            {
                                case 0:
                                    int freeObject = (int)DocumentUtilities.ReadBigEndianStream(context.Data, widths[1]);
                                    int freeGeneration = (int)DocumentUtilities.ReadBigEndianStream(context.Data, widths[2]);
                                    // A free entry is skipped when i returns an existing entry
                                    // whose Index is not greater than section; otherwise fields 2
                                    // and 3 go to j as object and generation, with offset 0.
                                    XrefEntryInfo existing = this.document.PageTreeStateValue.i(freeObject);
                                    if (existing != null && section >= existing.Index)
                                        continue;
                                    this.document.PageTreeStateValue.j(section, freeObject, freeGeneration, 0L);
                                    continue;
                                case 1:
                                    this.AddXRefStreamEntry(section, range.FirstObject + index, ref context);
                                    continue;
                                case 2:
                                    // For a compressed entry, ContainerNumber receives the current
                                    // section, ObjectNumber the object stream number from field 2,
                                    // and IndexInStream field 3.
                                    int streamNumber = (int)DocumentUtilities.ReadBigEndianStream(context.Data, context.Field2Width);
                                    int indexInStream = (int)DocumentUtilities.ReadBigEndianStream(context.Data, context.Field3Width);
                                    trailer.CompressedEntries.Add(new CompressedEntry()
                                    {
                                        ContainerNumber = section,
                                        ObjectNumber = streamNumber,
                                        IndexInStream = indexInStream
                                    });
                                    continue;
                            }
                            var parserLog = EldeRaDocument.ParserLog;
                            if (parserLog != null)
                            {
                                LogEntrySeverity severity = LogEntrySeverity.Error;
                                string message = Strings.ParserInvalidCrossReferenceStreamObject;
                                long position = this.Source.Position;
                                parserLog.AddItem(new LogEntryParser(severity, message, position));
                            }
                            DocumentUtilities.ReadBigEndianStream(context.Data, context.Field2Width);
                            DocumentUtilities.ReadBigEndianStream(context.Data, context.Field3Width);
                            return false;
                        }
                    }
                }
            }
            // Cross-reference streams are not encrypted in PDF, so this object's strings and data
            // are exempt from later decryption.
            this.unencryptedObjects.Add(xrefStream.ObjID);
            trailer.Merge(xrefStream, false);
            if (!xrefStream.TryGetInt(PdfName.Std.Prev, out prevOffset))
                prevOffset = -1;
            return true;
        }

        /// <summary>
        /// Works out a stream's data length and returns false when none can be found;
        /// declaredLength is the Length entry or -1. A declared length is tested by reading 11
        /// bytes at stream.Offset + length and passing them to av with each of five reserved
        /// tokens; if no call returns true, the length is dropped. A dropped or absent length is
        /// replaced by a search from stream.Offset with ak for ReservedTokenBc or endobj. A
        /// negative result or a match index other than 0 fails; otherwise the length is the
        /// returned position minus stream.Offset. The parser position is saved first and restored
        /// at the end, since both tests move Source.
        /// </summary>
        public bool TryGetStreamLength(DocumentStreamObject stream, out long declaredLength, out long length)
        {
            if (stream.TryGetInt(PdfName.Std.Length, out int value))
                declaredLength = (long)value;
            else
                declaredLength = -1L;
            long position = this.document.GetParserPosition();
            length = declaredLength;
            if (length >= 0L)
            {
                this.Source.Seek(stream.Offset + length, SeekOrigin.Begin);
                byte[] buffer = this.ByteBuffer.Buffer;
                this.Source.Read(buffer, 0, 11);
                if (!BitFlags.av(buffer, 0, PdfTokens.ReservedTokenBd, 0, PdfTokens.ReservedTokenBd.Length) && !BitFlags.av(buffer, 0, PdfTokens.ReservedTokenBe, 0, PdfTokens.ReservedTokenBe.Length) && !BitFlags.av(buffer, 0, PdfTokens.ReservedTokenBf, 0, PdfTokens.ReservedTokenBf.Length) && !BitFlags.av(buffer, 0, PdfTokens.ReservedTokenBg, 0, PdfTokens.ReservedTokenBg.Length) && !BitFlags.av(buffer, 0, PdfTokens.ReservedTokenBc, 0, PdfTokens.ReservedTokenBc.Length))
                    length = -1L;
            }
            if (length < 0L)
            {
                this.Source.Seek(stream.Offset, SeekOrigin.Begin);
                int matchIndex;
                long end = BitFlags.ak(this.Source, out matchIndex, new byte[][] { PdfTokens.ReservedTokenBc, PdfTokens.EndObj });
                if (end < 0L || matchIndex != 0)
                    length = -1L;
                else
                    length = (int)(end - stream.Offset);
            }
            this.document.SetParserPosition(position);
            return length >= 0L;
        }

        /// <summary>
        /// Used by RebuildXRef after a trailer keyword. If the next non-blank, non-comment bytes
        /// are "&lt;&lt;" (byte 60 twice), the dictionary is parsed and merged with overwrite, but
        /// only when it has a Root entry. Anything else seeks back to where the method started and
        /// returns true so the scan continues; a parse exception is handled the same way.
        /// Overwriting lets a later trailer in the file replace an earlier one, matching
        /// incremental updates that append newer trailers. false means the data ended while
        /// skipping.
        /// </summary>
        private bool TryReadTrailer(TrailerInfo trailer)
        {
            long position = this.Position - 1L;
            if (this.SkipWhitespace() < 0)
                return false;
            if (this.SkipComments() < 0)
                return false;
            if (this.CurrentByte != 60)
            {
                this.SeekTo(position);
                return true;
            }
            // The first '<' matched, so the next byte is read to check for the second.
            this.CurrentByte = this.Source.ReadByte();
            if (this.CurrentByte != 60)
            {
                this.SeekTo(position);
                return true;
            }
            try
            {
                PdfDict dict = this.ParseDictionary();
                if (dict.ContainsKey(PdfName.Std.Root))
                    trailer.Merge(dict, true);
            }
            catch
            {
                this.SeekTo(position);
            }
            return true;
        }

        /// <summary>
        /// Checks whether an object met during the rebuild scan is a cross-reference stream (Type
        /// XRef) with valid Size, W and Index, and returns false if not. Type 1 entries are read
        /// and discarded, because the scan registers in-use objects from their headers. Type 0
        /// entries go to j with section 0 only when i has no entry yet, and type 2 entries join
        /// trailer.CompressedEntries with ContainerNumber 0. The data is decoded as
        /// EncryptionStreamType.CrossReferenceStream and must come back with a null filter. Finally
        /// the stream is exempted from decryption and merged into the trailer without overwrite.
        /// </summary>
        private bool TryReadXRefStreamObject(TrailerInfo trailer, IPdfObject obj)
        {
            if (!(obj is DocumentStreamObject xrefStream))
                return false;
            IPdfName type = xrefStream.Get<IPdfName>(PdfName.Std.Type, true);
            if (type == null || type.Name != PdfName.Std.XRef)
                return false;
            if (!xrefStream.TryGetInt(PdfName.Std.Size, out int size))
                return false;
            int[] widths = xrefStream.GetIntArray(PdfName.Std.W, false);
            if (widths == null || widths.Length != 3 || !AreXRefWidthsValid(widths))
                return false;
            SubsectionRange[] ranges;
            if (xrefStream.ContainsKey(PdfName.Std.Index))
            {
                int[] index = xrefStream.GetIntArray(PdfName.Std.Index, false);
                if (index == null || index.Length == 0 || index.Length % 2 != 0)
                    return false;
                ranges = new SubsectionRange[index.Length / 2];
                for (int i = 0; i < ranges.Length; ++i)
                    ranges[i] = new SubsectionRange
                    {
                        FirstObject = index[i * 2],
                        ObjectCount = index[i * 2 + 1]
                    };
            }
            else
            {
                ranges = new SubsectionRange[1]
                {
                    new SubsectionRange()
                    {
                        ObjectCount = size
                    }
                };
            }
            if (!this.TryGetStream(xrefStream, EncryptionStreamType.CrossReferenceStream, out Stream data, out PdfName filter, out IPdfDict decodeParms, out bool imageMask, out IPdfDict streamDict, out long length) || filter != null)
                return false;
            using (data)
            {
                int typeWidth = widths[0];
                int offsetWidth = widths[1];
                int generationWidth = widths[2];
                long entryWidth = (long)typeWidth + offsetWidth + generationWidth;
                // With a zero type width every entry is in-use, and the scan already covers those,
                // so the data is left unread.
                if (typeWidth != 0)
                {
                    for (int i = 0; i < ranges.Length; ++i)
                    {
                        SubsectionRange range = ranges[i];
                        for (int j = 0; j < range.ObjectCount && HasXRefEntry(data, entryWidth); ++j)
                        {
                            long entryType = DocumentUtilities.ReadBigEndianStream(data, typeWidth);
                            switch (entryType)
                            {
                                case 0:
                                    int freeObject = (int)DocumentUtilities.ReadBigEndianStream(data, offsetWidth);
                                    int freeGeneration = (int)DocumentUtilities.ReadBigEndianStream(data, generationWidth);
                                    XrefEntryInfo existing = this.document.PageTreeStateValue.i(freeObject);
                                    if (existing != null)
                                        continue;
                                    this.document.PageTreeStateValue.j(0, freeObject, freeGeneration, 0L);
                                    continue;
                                case 1:
                                    DocumentUtilities.ReadBigEndianStream(data, offsetWidth);
                                    if (generationWidth == 0)
                                        continue;
                                    DocumentUtilities.ReadBigEndianStream(data, generationWidth);
                                    continue;
                                case 2:
                                    int streamNumber = (int)DocumentUtilities.ReadBigEndianStream(data, offsetWidth);
                                    int indexInStream = (int)DocumentUtilities.ReadBigEndianStream(data, generationWidth);
                                    trailer.CompressedEntries.Add(new CompressedEntry()
                                    {
                                        ContainerNumber = 0,
                                        ObjectNumber = streamNumber,
                                        IndexInStream = indexInStream
                                    });
                                    continue;
                            }
                            // Unknown types are logged, and their two remaining fields are
                            // consumed, so the entries that follow stay aligned.
                            var parserLog = EldeRaDocument.ParserLog;
                            if (parserLog != null)
                            {
                                LogEntrySeverity severity = LogEntrySeverity.Error;
                                string message = string.Format(Strings.ParserUnknownEntryTypeInCrossReferenceStream, entryType);
                                long position = this.Source.Position;
                                parserLog.AddItem(new LogEntryParser(severity, message, position));
                            }
                            DocumentUtilities.ReadBigEndianStream(data, offsetWidth);
                            DocumentUtilities.ReadBigEndianStream(data, generationWidth);
                        }
                    }
                }
            }
            this.unencryptedObjects.Add(xrefStream.ObjID);
            trailer.Merge(xrefStream, false);
            return true;
        }

        /// <summary>
        /// Checks whether the token read at offset starts an object header "N G obj" followed by
        /// '&lt;', '%', CR or LF (bytes 60, 37, 13, 10). If so, it registers object N with
        /// generation G at offset through k with section 0, then reads the object and lets
        /// TryReadXRefStreamObject take entries and trailer keys if it is a cross-reference stream.
        /// A mismatch returns true so scanning goes on; false only means SkipSpaces hit end of
        /// data. For example, "12 0 obj&lt;&lt;" at byte 500 is registered as object 12 at 500,
        /// while "12 0 obj [" is passed over because '[' is not in the list.
        /// </summary>
        private bool TryRegisterObject(string token, long offset, TrailerInfo trailer)
        {
            int objectNumber;
            if (!int.TryParse(token, out objectNumber))
                return true;
            if (this.SkipSpaces() < 0)
                return false;
            string generationToken = this.ReadRawToken();
            int generation;
            if (!int.TryParse(generationToken, out generation))
                return true;
            if (this.SkipSpaces() < 0)
                return false;
            string keyword = this.ReadRawToken();
            if (keyword != "obj")
                return true;
            if (this.SkipSpaces() < 0)
                return false;
            if (this.CurrentByte != 60 && this.CurrentByte != 37 && this.CurrentByte != 13 && this.CurrentByte != 10)
                return true;
            this.document.PageTreeStateValue.k(0, objectNumber, generation, offset);
            this.SeekTo(offset);
            IPdfObject obj = this.ReadIndirectObject();
            if (obj != null)
                this.TryReadXRefStreamObject(trailer, obj);
            return true;
        }

        /// <summary>
        /// Rebuilds cross-reference data by scanning the file from byte 0. Each pass reads one raw
        /// token, hands a trailer keyword to TryReadTrailer and any other token to
        /// TryRegisterObject, then skips the rest of the line and the line breaks after it, so the
        /// tokens examined are those that begin a line. Success means some trailer or
        /// cross-reference stream supplied a Root.
        /// </summary>
        private bool RebuildXRef(TrailerInfo trailer)
        {
            this.SeekTo(0L);
            while (this.CurrentByte >= 0)
            {
                // CurrentByte already holds the token's first byte, so its offset is one behind
                // the stream position.
                long position = this.Position - 1L;
                string token = this.ReadRawToken();
                if (token == "trailer")
                {
                    if (!this.TryReadTrailer(trailer))
                        break;
                }
                else if (!this.TryRegisterObject(token, position, trailer))
                    break;
                if (this.SkipLine() > 0)
                    this.SkipLineBreaks();
            }
            return trailer.Root != null;
        }

        /// <summary>
        /// Prepares decryption and resolves the catalog and page tree from the merged trailer.
        /// FileID is set from the trailer ID, and the status is reset to NotEncrypted. An Encrypt
        /// entry is resolved to a dictionary, with its reference exempted from decryption, and
        /// passed to SecurityHandlerBase.Create. Compressed entries are loaded only after that,
        /// because GetObjectStream reads through TryGetStream, which decrypts according to the
        /// status just set. With checkPages, the Pages node must have Kids with at least one
        /// resolvable Page or Pages dictionary; otherwise pages becomes null.
        /// </summary>
        private void ResolveCatalog(DecryptionOptions options, TrailerInfo trailer, bool checkPages, out IPdfDict catalog, out IPdfDict pages)
        {
            this.Document.FileID = PdfResolveHelpers.ResolveWrapperInline<FileID, IPdfArray>(this.Document, trailer.Id, FileID.Wrap);
            this.document.Security.d = DecryptionStatus.NotEncrypted;
            if (trailer.Encrypt != null && trailer.Encrypt != PdfNull.Instance)
            {
                IPdfDict encryptDict = trailer.Encrypt as IPdfDict;
                if (encryptDict == null && trailer.Encrypt is IPdfRef encryptRef)
                {
                    this.unencryptedObjects.Add(encryptRef.Ref.ObjID);
                    encryptDict = encryptRef.Resolve<IPdfDict>(true);
                }
                if (encryptDict == null)
                {
                    // A value that is neither a dictionary nor a reference to one is reported as
                    // unsupported, with its type name.
                    SecurityHandlerBase.ReportUnsupported(this.document, options, string.Format("Can't convert {0} to a PDF dictionary.", trailer.Encrypt.GetType()));
                }
                else
                {
                    this.Document.Security.b = SecurityHandlerBase.Create(this.Document, encryptDict, options);
                    // On a Failed status the new handler is copied into c as well.
                    if (this.Document.Security.d == DecryptionStatus.Failed)
                        this.Document.Security.c = this.Document.Security.b;
                }
            }
            for (int i = 0; i < trailer.CompressedEntries.Count; i++)
            {
                CompressedEntry entry = trailer.CompressedEntries[i];
                ObjectStreamData objectStream = this.GetObjectStream(entry.ObjectNumber);
                if (objectStream != null)
                    this.document.PageTreeStateValue.l(entry.ContainerNumber, objectStream, entry.IndexInStream);
            }
            pages = null;
            // ReadingTrailerFlag (2) stays set while the root is resolved and is cleared again
            // when the scope ends.
            using (FlagScope.Enter(this, 2))
                catalog = trailer.Root?.ResolveAs<IPdfDict>();
            if (catalog != null)
            {
                // A Root reference that resolves to an object with a different ID counts as no
                // catalog, which sends OpenDocument to the rebuild.
                if (trailer.Root is IPdfRef rootRef && rootRef.Ref.ObjID != catalog.ObjID)
                    catalog = null;
            }
            if (catalog != null)
            {
                pages = catalog.Get<IPdfDict>(PdfName.Std.Pages, true);
                if (pages != null)
                {
                    if (checkPages)
                    {
                        IPdfRef[] kids = pages.GetRefArray(PdfName.Std.Kids, true);
                        if (kids != null)
                        {
                            bool hasPage = false;
                            foreach (IPdfRef kid in kids)
                            {
                                if (kid.Resolve() is IPdfDict kidDict)
                                {
                                    PdfName kidType = kidDict.Get<IPdfName>(PdfName.Std.Type, true)?.Name;
                                    if (kidType == PdfName.Std.Page || kidType == PdfName.Std.Pages)
                                    {
                                        hasPage = true;
                                        break;
                                    }
                                }
                            }
                            if (!hasPage)
                                pages = null;
                        }
                        else
                            pages = null;
                    }
                }
                // Only the rebuild pass, where checkPages is false, builds a substitute page tree
                // when the catalog has no Pages dictionary.
                if (pages == null && !checkPages)
                {
                    // Walks object numbers 0 through e inclusive and stops at the first object
                    // typed Page; the new Pages node has Count 1 and that page as its only kid,
                    // and becomes the page's Parent.
                    for (int index = 0; index <= this.Document.PageTreeStateValue.e; index++)
                    {
                        if (this.Document.PageTreeStateValue.i(index) is XrefEntryBase entry)
                        {
                            IPdfObject obj = entry.GetObject();
                            if (obj is IPdfDict page && page.TryGet(PdfName.Std.Type, out IPdfName pageType, true) && pageType.Name == PdfName.Std.Page)
                            {
                                pages = new PdfDictObject();
                                pages.Set(PdfName.Std.Type, PdfName.Std.Pages);
                                pages.Set(PdfName.Std.Count, PdfNumber.Std.V1);
                                PdfArray kidsArray = new PdfArray();
                                kidsArray.Add(new PdfRef(this.Document, entry.ObjectId));
                                pages.Set(PdfName.Std.Kids, kidsArray);
                                page.Set(PdfName.Std.Parent, pages);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts or flags each string as it is created, based on the document's decryption
        /// status. After a failed decryption, strings outside unencryptedObjects are marked
        /// Encrypted when the handler requires a user password. After a success, strings outside
        /// unencryptedObjects are decrypted with the current object's number and generation. The
        /// exception is that while flag 2 or 4 is pending, a value under the Contents or
        /// DigestValue key is left as read.
        /// </summary>
        protected override PdfString CreateString()
        {
            PdfString str = base.CreateString();
            if (this.Document.Security.d == DecryptionStatus.Failed)
            {
                if (!this.unencryptedObjects.Contains(objectId) && this.Document.Security.DecryptHandler.RequiresUserPassword())
                    str.Flags |= PdfStringFlags.Encrypted;
            }
            else if (this.Document.Security.d == DecryptionStatus.Success && !this.unencryptedObjects.Contains(objectId) && ((this.PendingFlags & 6) == 0 || this.CurrentKey != PdfName.Std.Contents && this.CurrentKey != PdfName.Std.DigestValue))
                this.Document.Security.DecryptHandler.DecryptString(str, objectId.ID, objectId.Gen);
            return str;
        }

        /// <summary>
        /// Returns a scope that keeps flag 4 set until it is disposed, so Contents and DigestValue
        /// strings parsed inside it are left undecrypted; use it in a using block so PendingFlags
        /// is restored.
        /// </summary>
        public IDisposable BeginRawScope()
        {
            return (IDisposable)FlagScope.Enter(this, 4);
        }

        /// <summary>
        /// Loads the document: reads the header version, detects linearization, reads
        /// cross-references and resolves the catalog. version stays null when the file does not
        /// start with the PDF magic bytes. If cross-references fail or no catalog or page tree is
        /// found, the entry table, object cache, FileID and security state are reset. The file is
        /// then rebuilt by scanning and resolved again without the Kids check; a PdfException is
        /// thrown when that still finds no catalog or pages.
        /// </summary>
        public void OpenDocument(DecryptionOptions options, out IPdfDict catalog, out IPdfDict info, out IPdfDict pages, out bool isLinearized, out string version)
        {
            version = (string)null;
            this.SeekTo(0L);
            if (this.MatchesKeyword(PdfTokens.PdfMagic))
                version = this.ReadRawToken();
            isLinearized = false;
            // The first indirect object after the header tells whether the file is linearized.
            IPdfObject first = this.ReadIndirectObject();
            if (first != null && first is IPdfDict firstDict)
                isLinearized = firstDict.ContainsKey(PdfName.Std.Linearized);
            TrailerInfo trailer = new TrailerInfo();
            int xrefCount;
            bool xrefRead = this.ReadCrossReferences(trailer, out xrefCount);
            // Linearization only counts when exactly two cross-reference sections were followed,
            // since a linearized file carries a first-page section and a main one.
            isLinearized = isLinearized && xrefCount == 2;
            catalog = (IPdfDict)null;
            pages = (IPdfDict)null;
            if (xrefRead)
                this.ResolveCatalog(options, trailer, true, out catalog, out pages);
            if (catalog == null || pages == null)
            {
                this.document.PageTreeStateValue.d();
                this.objectCache.Clear();
                this.Document.FileID = (FileID)null;
                this.Document.Security.a();
                if (!this.RebuildXRef(trailer))
                    throw new PdfException(Strings.ParserDocumentCatalogNotFound);
                this.ResolveCatalog(options, trailer, false, out catalog, out pages);
                if (catalog == null || pages == null)
                    throw new PdfException(Strings.ParserDocumentCatalogNotFound);
            }
            // Writing pages back into the catalog makes a page tree built by ResolveCatalog
            // reachable from the catalog.
            catalog.Set(PdfName.Std.Pages, pages);
            info = trailer.Info?.ResolveAs<IPdfDict>();
        }

        /// <summary>
        /// Returns a stream's undecoded bytes, or null when TryGetStreamLength finds no length.
        /// When decrypt is true, the status is Success and the object is not exempt, the bytes are
        /// decrypted into a MemoryStream. Otherwise a ByteRangeStream window over Source is
        /// returned if GetParserPosition gave -1, and the bytes are copied into a MemoryStream if
        /// not. The parser position is restored before returning.
        /// </summary>
        public Stream GetStream(DocumentStreamObject stream, EncryptionStreamType type, bool decrypt)
        {
            DocumentUtilities.ValidateStream(this.Source);
            if (!this.TryGetStreamLength(stream, out long _, out long length))
                return (Stream)null;
            long position = this.document.GetParserPosition();
            Stream result;
            if (decrypt && this.Document.Security.d == DecryptionStatus.Success && !this.unencryptedObjects.Contains(stream.ObjectId))
            {
                result = (Stream)new MemoryStream((int)length);
                this.Source.Seek(stream.Offset, SeekOrigin.Begin);
                this.Document.Security.DecryptHandler.TransformStream(this.Source, result, (int)length, type, stream.ObjectId.ID, stream.ObjectId.Gen);
                result.Seek(0L, SeekOrigin.Begin);
            }
            else if (position == -1L)
            {
                result = (Stream)new ByteRangeStream(this.Source, stream.Offset, length);
            }
            else
            {
                byte[] data = new byte[length];
                this.Source.Seek(stream.Offset, SeekOrigin.Begin);
                this.Source.Read(data, 0, data.Length);
                result = (Stream)new MemoryStream(data);
            }
            this.document.SetParserPosition(position);
            return result;
        }

        /// <summary>
        /// Packs TryGetStream's outputs, including the decoded data stream, into a PdfStreamInfo,
        /// or returns null when it fails.
        /// </summary>
        public PdfStreamInfo GetStreamInfo(DocumentStreamObject stream, EncryptionStreamType type)
        {
            return this.TryGetStream(stream, type, out Stream data, out PdfName filter, out IPdfDict decodeParms, out bool imageMask, out IPdfDict streamDict, out long length) ? new PdfStreamInfo(filter, decodeParms, imageMask, streamDict, data, length) : (PdfStreamInfo)null;
        }

        /// <summary>
        /// Reads a stream's data, decrypting as GetStream does but with no switch to turn it off.
        /// The raw bytes go to StreamDecoder.e, whose result becomes data along with filter,
        /// decodeParms, imageMask and streamDict. The raw stream is disposed when e returns a
        /// different stream, data is rewound to 0, and the parser position is restored. false means
        /// no length was found or e returned null.
        /// </summary>
        public bool TryGetStream(
          DocumentStreamObject stream,
          EncryptionStreamType type,
          out Stream data,
          out PdfName filter,
          out IPdfDict decodeParms,
          out bool imageMask,
          out IPdfDict streamDict,
          out long length)
        {
            DocumentUtilities.ValidateStream(this.Source);
            if (!this.TryGetStreamLength(stream, out long _, out length))
            {
                data = (Stream)null;
                filter = (PdfName)null;
                decodeParms = (IPdfDict)null;
                imageMask = false;
                streamDict = (IPdfDict)null;
                return false;
            }
            long position = this.document.GetParserPosition();
            Stream raw;
            if (this.Document.Security.d == DecryptionStatus.Success && !this.unencryptedObjects.Contains(stream.ObjectId))
            {
                raw = (Stream)new MemoryStream((int)length);
                this.Source.Seek(stream.Offset, SeekOrigin.Begin);
                this.Document.Security.DecryptHandler.TransformStream(this.Source, raw, (int)length, type, stream.ObjectId.ID, stream.ObjectId.Gen);
                raw.Seek(0L, SeekOrigin.Begin);
            }
            else
            {
                // After a failed decryption, a filtered stream of a type the handler encrypts
                // throws here before its bytes reach the decoder; an unfiltered one passes through
                // as stored.
                if (this.Document.Security.d == DecryptionStatus.Failed && !this.unencryptedObjects.Contains(stream.ObjectId) && this.Document.Security.DecryptHandler.ShouldEncryptStream(type))
                {
                    PdfName[] filters = stream.GetNameArray(PdfName.Std.Filter, true);
                    if (filters != null && filters.Length != 0)
                        throw new PdfSecurityException(Strings.SecurityInvalidOperationEncryptedDocument);
                }
                if (position == -1L)
                {
                    raw = (Stream)new ByteRangeStream(this.Source, stream.Offset, length);
                }
                else
                {
                    byte[] bytes = new byte[length];
                    this.Source.Seek(stream.Offset, SeekOrigin.Begin);
                    this.Source.Read(bytes, 0, bytes.Length);
                    raw = (Stream)new MemoryStream(bytes);
                }
            }
            data = StreamDecoder.e(raw, (int)raw.Length, stream, out filter, out decodeParms, out imageMask, out streamDict);
            // e may return raw itself, which then has to stay open as data.
            if (data != raw)
                raw.Dispose();
            if (data != null)
                data.Seek(0L, SeekOrigin.Begin);
            this.document.SetParserPosition(position);
            return data != null;
        }

        /// <summary>
        /// Fills target with a stream's raw bytes without decoding them. A length of 0 or less,
        /// including the -1 left when TryGetStreamLength fails, gives target.Data = BitFlags.kpk.
        /// Otherwise the bytes are decrypted into an array when the status is Success and the
        /// object is not exempt. When copy is true they are read into an array through
        /// stream.OpenStream(type, false). In the remaining case target records Source, Offset and
        /// Length, so it reads the file later and depends on Source staying open.
        /// </summary>
        public void ReadStreamBytes(DocumentStreamObject stream, RawStreamObject target, bool copy)
        {
            DocumentUtilities.ValidateStream(this.Source);
            this.TryGetStreamLength(stream, out long _, out long length);
            if (length <= 0L)
            {
                target.Data = BitFlags.kpk;
            }
            else
            {
                EncryptionStreamType type = stream.GetStreamType();
                if (this.Document.Security.d == DecryptionStatus.Success && !this.unencryptedObjects.Contains(stream.ObjID))
                {
                    using (MemoryStream decrypted = new MemoryStream((int)length))
                    {
                        this.Source.Seek(stream.Offset, SeekOrigin.Begin);
                        this.Document.Security.DecryptHandler.TransformStream(this.Source, decrypted, (int)length, type, stream.ObjID.ID, stream.ObjID.Gen);
                        target.Data = decrypted.ToArray();
                    }
                }
                else if (copy)
                {
                    using (Stream raw = stream.OpenStream(type, false))
                    {
                        byte[] bytes = new byte[raw.Length];
                        raw.Read(bytes, 0, bytes.Length);
                        target.Data = bytes;
                    }
                }
                else
                {
                    target.Stream = this.Source;
                    target.Offset = stream.Offset;
                    target.Length = length;
                }
            }
        }

        public override EldeRaDocument Document => this.document;

        /// <summary>
        /// Widths must be non-negative with a positive sum, added as long so large values cannot
        /// overflow; for example, [1 2 1] passes and [0 0 0] fails.
        /// </summary>
        private static bool AreXRefWidthsValid(int[] widths)
        {
            return widths[0] >= 0 && widths[1] >= 0 && widths[2] >= 0 && (long)widths[0] + widths[1] + widths[2] > 0L;
        }

        /// <summary>
        /// True while one whole entry remains; with Length 20 and entryWidth 4, position 16 passes
        /// and 17 does not.
        /// </summary>
        private static bool HasXRefEntry(Stream data, long entryWidth)
        {
            return data.Position + entryWidth <= data.Length;
        }

        /// <summary>
        /// Reads fields 2 and 3 of an in-use entry as offset and generation, taking generation 0
        /// when field 3 has zero width, and records them through k.
        /// </summary>
        private void AddXRefStreamEntry(int section, int objectNumber, ref XRefStreamContext context)
        {
            long offset = DocumentUtilities.ReadBigEndianStream(context.Data, context.Field2Width);
            int generation = context.Field3Width == 0 ? 0 : (int)DocumentUtilities.ReadBigEndianStream(context.Data, context.Field3Width);
            this.document.PageTreeStateValue.k(section, objectNumber, generation, offset);
        }

        /// <summary>
        /// Saves PendingFlags when entered, ORs in the requested bits, and on Dispose restores the
        /// saved value exactly, so nested scopes unwind correctly when disposed in reverse order.
        /// </summary>
        private struct FlagScope : IDisposable
        {
            private readonly int savedFlags;
            private readonly PdfDocumentParser parser;

            private FlagScope(PdfDocumentParser parser)
            {
                this.parser = parser;
                this.savedFlags = parser.PendingFlags;
            }

            public void Dispose() => this.parser.PendingFlags = this.savedFlags;

            public static FlagScope Enter(PdfDocumentParser parser, int flags)
            {
                FlagScope scope = new FlagScope(parser);
                parser.PendingFlags |= flags;
                return scope;
            }
        }

        /// <summary>
        /// Collects the trailer keys the parser needs across all sections read, plus the compressed
        /// entries found in cross-reference streams for ResolveCatalog to load.
        /// </summary>
        private class TrailerInfo
        {
            public IPdfObject Root;
            public IPdfObject Encrypt;
            public IPdfObject Info;
            public IPdfObject Id;
            public readonly List<CompressedEntry> CompressedEntries = new List<CompressedEntry>();

            /// <summary>
            /// Without overwrite, each key fills only an empty slot, so the first section read
            /// wins; with overwrite, a present key replaces the stored value. The | binds tighter
            /// than &amp;&amp;, so each test reads as (slot empty or overwrite) and key present.
            /// Root is taken even when it is PdfNull, while Encrypt, Info and ID skip PdfNull
            /// values.
            /// </summary>
            public void Merge(IPdfDict dict, bool overwrite)
            {
                IDictionary<PdfName, IPdfObject> entries = dict.Dict;
                IPdfObject value;
                if (this.Root == null | overwrite && entries.TryGetValue(PdfName.Std.Root, out value))
                    this.Root = value;
                if (this.Encrypt == null | overwrite && entries.TryGetValue(PdfName.Std.Encrypt, out value) && value != PdfNull.Instance)
                    this.Encrypt = value;
                if (this.Info == null | overwrite && entries.TryGetValue(PdfName.Std.Info, out value) && value != PdfNull.Instance)
                    this.Info = value;
                if (this.Id == null | overwrite && entries.TryGetValue(PdfName.Std.ID, out value) && value != PdfNull.Instance)
                    this.Id = value;
            }
        }

        /// <summary>
        /// Records how the startxref target was read; see xrefLocation.
        /// </summary>
        public enum XRefLocation
        {
            Primary,
            Fallback,
        }

        /// <summary>
        /// ContainerNumber holds the section number (0 during the rebuild), ObjectNumber the object
        /// stream number, and IndexInStream the entry's third field.
        /// </summary>
        private struct CompressedEntry
        {
            public int ContainerNumber;
            public int ObjectNumber;
            public int IndexInStream;
        }

        /// <summary>
        /// FirstObject stays 0 for the default range built from Size.
        /// </summary>
        private struct SubsectionRange
        {
            public int FirstObject;
            public int ObjectCount;
        }

        /// <summary>
        /// Carries the decoded data and the field widths into AddXRefStreamEntry; LayoutKind.Auto
        /// lets the runtime choose the field order.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct XRefStreamContext
        {
            public Stream Data;
            public int Field2Width;
            public int Field3Width;
        }
    }
}
