/*
 * Holds a CMap as four code tables indexed by code length, built empty by Create, from CMap
 * program text by ParseStream, or from a compact binary form by ReadBinaryCMap. When a base CMap
 * is named, InitTables starts each table from the base's copy and overlays the parsed entries.
 * DetectSingleTable then records whether only one table holds ata or atb entries, and TryReadCode
 * uses that as a fast path. Lookups scan the tables from one byte upward, and Save writes them
 * back as CMap text through CMapStreamWriter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.CMap;

using GrapeCity.Documents.OpenType;
// ReSharper disable once CheckNamespace

namespace GrapeCity.Documents.Core
{
    internal class ParsedCMap : CMapTable
    {
        /// <summary>
        /// Code length in bytes (1 to 4) of singleTable, or 0 when no single table was found.
        /// </summary>
        private int singleCodeLength;
        /// <summary>
        /// Set by DetectSingleTable when exactly one table has ata or atb entries; null otherwise,
        /// including for CMaps made by Create.
        /// </summary>
        private CMapTable.c singleTable;
        private DictSyntaxType syntaxType;
        private IPdfObject wModeObject;
        private protected IPdfObject supplementObject;
        private protected IPdfObject cmapNameObject;
        private PdfDict cidSystemInfo;
        private string registry;
        private string ordering;

        /// <summary>
        /// Index i holds codes i+1 bytes long; Create, InitTables or the binary reader fills all
        /// four slots before any lookup.
        /// </summary>
        internal readonly CMapTable.c[] byteLengthTables = new CMapTable.c[4];

        #region reading binary

        /// <summary>
        /// Reads three sections into map, each preceded by a count. Single sections hold code/value
        /// pairs. In ranges, start+k maps to value+k: start 0x20, length 3, value 1 gives 0x20→1,
        /// 0x21→2, 0x22→3. In sparse runs, each consecutive code carries its own value. A later
        /// duplicate code overwrites an earlier one.
        /// </summary>
        private static void ReadCodeMap(GcBinaryReader reader, Dictionary<uint, uint> map)
        {
            #region single
            var count = reader.Read7BitEncodedInt();
            for (int i = 0; i < count; ++i)
            {
                var code = reader.Read7BitEncodedInt();
                var value = reader.Read7BitEncodedInt();
                map[(uint)code] = (uint)value;
            }
            #endregion
            #region range
            count = reader.Read7BitEncodedInt();
            for (int i = 0; i < count; ++i)
            {
                var start = reader.Read7BitEncodedInt();
                var length = reader.Read7BitEncodedInt();
                var value = reader.Read7BitEncodedInt();
                for (int k = 0; k < length; ++k)
                    map[(uint)(start + k)] = (uint)(value + k);
            }
            #endregion
            #region sparse
            count = reader.Read7BitEncodedInt();
            for (int i = 0; i < count; ++i)
            {
                var start = reader.Read7BitEncodedInt();
                var length = reader.Read7BitEncodedInt();
                for (int k = 0; k < length; ++k)
                    map[(uint)(start + k)] = (uint)reader.Read7BitEncodedInt();
            }
            #endregion
        }
        #endregion



        /// <summary>
        /// When CMapTable.a returns a CMap for baseName, each table starts as that CMap's copy and
        /// entries from tables overwrite equal keys, so parsed mappings take priority. Without one,
        /// the given tables are adopted by reference and missing slots get empty tables.
        /// </summary>
        private void InitTables(PdfName baseName, CMapTable.c[] tables)
        {
            CMapTable baseCMap = null;
            if (baseName != null)
            {
                baseCMap = CMapTable.a(baseName);
            }

            if (baseCMap != null)
            {
                for (int i = 0; i < 4; ++i)
                {
                    var table = new CMapTable.c();
                    baseCMap.CopyTableInto(i, table);
                    if (tables != null)
                    {
                        var source = tables[i];
                        if (source != null)
                        {
                            foreach (var entry in source.ata)
                                table.ata[entry.Key] = entry.Value;
                            foreach (var entry in source.atb)
                                table.atb[entry.Key] = entry.Value;
                            foreach (var entry in source.atc)
                                table.atc[entry.Key] = entry.Value;
                        }
                    }
                    byteLengthTables[i] = table;
                }

                // Returning here keeps the no-base branch below from replacing the merged tables.
                return;
            }

            if (tables != null)
            {
                for (int i = 0; i < 4; ++i)
                {
                    var source = tables[i];
                    if (source != null)
                    {
                        byteLengthTables[i] = source;
                    }
                    else
                        byteLengthTables[i] = new CMapTable.c();
                }
            }
            else
                for (int i = 0; i < 4; ++i)
                    byteLengthTables[i] = new CMapTable.c();
        }

        /// <summary>
        /// Only ata and atb entries count; atc is ignored. With entries in the one-byte table
        /// alone, singleCodeLength becomes 1. A second non-empty table resets both fields and stops
        /// the scan.
        /// </summary>
        private void DetectSingleTable()
        {
            singleTable = null;
            for (int i = 0; i < 4; ++i)
            {
                var table = byteLengthTables[i];
                if (table.ata.Count > 0 || table.atb.Count > 0)
                {
                    if (singleTable == null)
                    {
                        singleTable = table;
                        singleCodeLength = i + 1;
                    }
                    else
                    {
                        singleTable = null;
                        singleCodeLength = 0;
                        break;
                    }
                }
            }
        }

        #region CMapTable impl

        internal override void CopyTableInto(int byteLength, c table)
        {
            table.a(byteLengthTables[byteLength]);
        }

        /// <summary>
        /// With a single table, fixed-length codes are read from offset onward, skipping
        /// non-matching ones until a match. Otherwise bytes are added one at a time and the
        /// shortest prefix found in the table for its length wins. On failure offset is unchanged.
        /// </summary>
        internal override bool TryReadCode(PdfString str, ref int offset, out uint code)
        {
            if (singleTable != null)
            {
                // end keeps a whole code inside the string: Count 5 and length 2 give end 4, so
                // the last read starts at byte 3.
                var end = str.Count - singleCodeLength + 1;
                var pos = offset;
                while (pos < end)
                {
                    code = (uint)DocumentUtils.ReadBigEndianBytes(str.avo, pos, singleCodeLength);
                    pos += singleCodeLength;
                    if (singleTable.ata.ContainsKey(code) || singleTable.atb.ContainsKey(code))
                    {
                        offset = pos;
                        return true;
                    }
                }
            }
            else
            {
                code = 0u;
                // Bytes 0x81 0x40 are tried as 0x81 in the one-byte table, then as 0x8140 in the
                // two-byte table; reading stops at the string's end or after four bytes.
                for (int i = 0; i < 4 && offset + i < str.Count; ++i)
                {
                    code <<= 8;
                    code |= str[offset + i];

                    var table = byteLengthTables[i];
                    if (table.ata.ContainsKey(code))
                    {
                        offset += i + 1;
                        return true;
                    }

                    if (table.atb.ContainsKey(code))
                    {
                        offset += i + 1;
                        return true;
                    }
                }
            }
            code = 0u;
            return false;
        }

        /// <summary>
        /// Searches every entry linearly, from the one-byte table upward, so the shortest code
        /// wins. It first checks ata values whose string equals text, then, for one-character text,
        /// atb values equal to its character code. length is the code's byte count.
        /// </summary>
        internal override bool TryGetCode(string text, out uint code, out int length)
        {
            for (int i = 0; i < 4; ++i)
            {
                var table = byteLengthTables[i];
                foreach (var entry in table.ata)
                {
                    if (entry.Value.asz == text)
                    {
                        code = entry.Key;
                        length = i + 1;
                        return true;
                    }
                }

                if (text.Length == 1)
                {
                    var ch = text[0];
                    foreach (var entry in table.atb)
                    {
                        if (entry.Value == ch)
                        {
                            code = entry.Key;
                            length = i + 1;
                            return true;
                        }
                    }
                }
            }

            code = 0u;
            length = 0;
            return false;
        }

        /// <summary>
        /// Each table is searched with the code masked to its width (0xFF, 0xFFFF, 0xFFFFFF, then
        /// all bits), so 0x1234 is tried as 0x34 in the one-byte table before 0x1234 in the
        /// two-byte table. An atb hit returns its value cast to one char.
        /// </summary>
        internal override bool TryGetString(uint code, out string text)
        {
            uint max = 0xff;
            for (int i = 0; i < 4; ++i)
            {
                var table = byteLengthTables[i];
                var masked = code & max;
                if (table.ata.TryGetValue(masked, out var entry))
                {
                    text = entry.asz;
                    return true;
                }
                if (table.atb.TryGetValue(masked, out var cid))
                {
                    text = new string((char)cid, 1);
                    return true;
                }
                max <<= 8;
                max |= 0xff;
            }

            text = null;
            return false;
        }

        /// <summary>
        /// Only atb is consulted, and only in tables wide enough for the code, since masked equals
        /// code just then: 0x1234 skips the one-byte table and is tried in the two-, three- and
        /// four-byte tables in turn.
        /// </summary>
        internal override bool TryGetCid(uint code, out uint cid)
        {
            uint max = 0xff;
            for (int i = 0; i < 4; ++i)
            {
                var table = byteLengthTables[i];
                var masked = code & max;
                if (masked == code)
                {
                    if (table.atb.TryGetValue(masked, out cid))
                        return true;
                }
                max <<= 8;
                max |= 0xff;
            }

            cid = 0u;
            return false;
        }

        internal override DictSyntaxType SyntaxType => syntaxType;
        internal override PdfDict CMapInfo => cidSystemInfo;

        internal override string Ordering => ordering;

        internal override string Registry => registry;

        #endregion

        /// <summary>
        /// Makes an empty CMap with four new tables. cidSystemInfo must not be null, because
        /// Registry and Ordering are read from it at once. DetectSingleTable is not run, so
        /// TryReadCode uses the byte-by-byte path.
        /// </summary>
        internal static CMapTable Create(PdfName name, PdfNumber supplement, DictSyntaxType syntaxType, PdfDict cidSystemInfo)
        {
            var result = new ParsedCMap();
            result.cmapNameObject = name;
            result.e = name;
            result.supplementObject = supplement;
            result.syntaxType = syntaxType;
            result.cidSystemInfo = cidSystemInfo;
            result.registry = result.cidSystemInfo.GetString(PdfName.Std.Registry);
            result.ordering = result.cidSystemInfo.GetString(PdfName.Std.Ordering);

            for (int i = 0; i < 4; ++i)
                result.byteLengthTables[i] = new c();

            return result;
        }

        /// <summary>
        /// Binary layout: name, base name, optional syntax type, optional supplement, optional
        /// WMode, then a flag. When the flag is false, registry, ordering and a 32-bit supplement
        /// follow. Next come the ata sections of all four tables, then their atb code maps, then
        /// their atc code maps.
        /// </summary>
        internal static ParsedCMap ReadBinaryCMap(Stream stream, bool compressed = false)
        {
            MemoryStream buffer = null;
            try
            {
                // When compressed, a MemoryStream is passed with the DeflateStream to BitFlags.bl,
                // rewound, and read in place of the input. leaveOpen keeps the caller's stream
                // open, as does the reader's own flag below, and the finally block disposes the
                // buffer.
                if (compressed)
                {
                    using (var deflate = new DeflateStream(stream, CompressionMode.Decompress, true))
                    {
                        buffer = new MemoryStream();
                        BitFlags.bl(deflate, buffer, false);
                        buffer.Seek(0, SeekOrigin.Begin);
                    }
                    stream = buffer;
                }

                var result = new ParsedCMap();
                using (var reader = new GcBinaryReader(stream, Encoding.UTF8, true))
                {
                    result.e = PdfName.GetOrCreate(reader.ReadNullableString());
                    result.cmapNameObject = result.e;
                    var baseName = reader.ReadNullableString();
                    // InitTables runs before any entry is read, so the binary entries land on top
                    // of base tables and override equal keys.
                    result.InitTables(PdfName.GetOrCreate(baseName), null);
                    var syntax = reader.ReadNullableEnum<DictSyntaxType>();
                    if (syntax.HasValue)
                        result.syntaxType = syntax.Value;
                    var number = reader.ReadNullableInt();
                    result.supplementObject = number.HasValue ? new PdfNumber(number.Value) : null;
                    number = reader.ReadNullableInt();
                    result.wModeObject = number.HasValue ? new PdfNumber(number.Value) : null;
                    // True means no CIDSystemInfo, and registry and ordering then stay null.
                    if (reader.ReadBoolean())
                    {
                        result.cidSystemInfo = null;
                    }
                    else
                    {
                        result.registry = reader.ReadNullableString();
                        result.ordering = reader.ReadNullableString();
                        var supplement = reader.ReadInt32();
                        var info = new PdfDict();
                        info.SetString(PdfName.Std.Registry, result.registry);
                        info.SetString(PdfName.Std.Ordering, result.ordering);
                        info.SetInt(PdfName.Std.Supplement, supplement);
                        result.cidSystemInfo = info;
                    }

                    for (int i = 0; i < 4; ++i)
                    {
                        var table = result.byteLengthTables[i];
                        #region single
                        var count = reader.Read7BitEncodedInt();
                        for (int k = 0; k < count; ++k)
                        {
                            var code = reader.Read7BitEncodedInt();
                            var bytes = ReadLengthPrefixedBytes(reader);
                            table.ata[(uint)code] = new CMapTable.b(bytes);
                        }
                        #endregion
                        #region range
                        // A range gives its first code's bytes. Each following code gets those
                        // bytes incremented as a big-endian number, carrying leftward, so {0x00,
                        // 0xFF} is followed by {0x01, 0x00}.
                        count = reader.Read7BitEncodedInt();
                        for (int k = 0; k < count; ++k)
                        {
                            var start = reader.Read7BitEncodedInt();
                            var length = reader.Read7BitEncodedInt();
                            var bytes = ReadLengthPrefixedBytes(reader);
                            for (int n = 0; n < length; ++n)
                            {
                                table.ata[(uint)(start + n)] = new CMapTable.b(bytes);
                                var next = new byte[bytes.Length];
                                bytes.CopyTo(next, 0);
                                for (int p = next.Length - 1; p >= 0; --p)
                                {
                                    next[p] = (byte)(next[p] + 1);
                                    if (next[p] != 0)
                                        break;
                                }
                                bytes = next;
                            }
                        }
                        #endregion
                        #region sparse
                        // Sparse runs list one length-prefixed byte string per consecutive code,
                        // starting at start.
                        count = reader.Read7BitEncodedInt();
                        for (int k = 0; k < count; ++k)
                        {
                            var start = reader.Read7BitEncodedInt();
                            var length = reader.Read7BitEncodedInt();
                            for (int n = 0; n < length; ++n)
                            {
                                var bytes = ReadLengthPrefixedBytes(reader);
                                table.ata[(uint)(start + n)] = new CMapTable.b(bytes);
                            }
                        }
                        #endregion
                    }

                    for (int i = 0; i < 4; ++i)
                        ReadCodeMap(reader, result.byteLengthTables[i].atb);

                    for (int i = 0; i < 4; ++i)
                        ReadCodeMap(reader, result.byteLengthTables[i].atc);
                }

                // The fast path is chosen only once every table is complete.
                result.DetectSingleTable();
                return result;
            }
            finally
            {
                if (buffer != null)
                    buffer.Dispose();
            }
        }

        #region part of PdfObject

        public override bool IsPredefined => true;

        /// <summary>
        /// Vertical only when WMode is a number equal to 1; a missing or non-numeric WMode reads as
        /// horizontal.
        /// </summary>
        public override bool Vertical
        {
            get
            {
                var wMode = wModeObject as IPdfNumber;
                return wMode != null && wMode.AsInt() == 1;
            }
        }

        /// <summary>
        /// Writes the header, then up to four counted sections, each skipped when empty. These are
        /// ranges from each table's atd result, code-to-string mappings from ata, then the atb and
        /// atc maps with decimal values. The footer comes last. Within a section, tables go from
        /// one byte to four.
        /// </summary>
        public override void Save(Stream stream)
        {
            var writer = new CMapStreamWriter(stream);
            writer.WriteHeader(cmapNameObject, cidSystemInfo, SyntaxType, supplementObject, wModeObject);

            var ranges = new List<CMapTable.ss>[4];
            int count = 0;
            for (int i = 0; i < 4; ++i)
            {
                // atd may return null for a table; such a table adds nothing to the count, and
                // WriteRangeMappings skips it.
                ranges[i] = byteLengthTables[i].atd();
                if (ranges[i] != null)
                    count += ranges[i].Count;
            }
            if (count > 0)
                writer.WriteRangeMappings(ranges, count);

            count = 0;
            for (int i = 0; i < 4; ++i)
                count += byteLengthTables[i].ata.Count;
            if (count > 0)
            {
                var sorted = new List<KeyValuePair<uint, CMapTable.b>>[4];
                for (int i = 0; i < 4; ++i)
                {
                    var list = byteLengthTables[i].ata.ToList();
                    list.Sort((x, y) => (int)(x.Key - y.Key));
                    sorted[i] = list;
                }

                var buffers = new CMapWriteBuffer[4];
                int skipped = 0;
                for (int i = 0; i < 4; ++i)
                    buffers[i] = new CMapWriteBuffer();

                if (count - skipped > 0)
                {
                    writer.WriteSectionHeader(PdfTokens.aj, count - skipped);
                    var sb = new StringBuilder();
                    for (int i = 0; i < 4; ++i)
                    {
                        var list = sorted[i];
                        var buffer = buffers[i];
                        // Codes print with two hex digits per byte, for example X6 for the
                        // three-byte table.
                        var format = string.Format("X{0}", (i + 1) * 2);
                        foreach (var entry in list)
                        {
                            // Codes already in this table's writtenCodes set are left out of the
                            // section.
                            if (!buffer.writtenCodes.Contains(entry.Key))
                                writer.WriteCharMapping(entry.Key, format, entry.Value.asz, sb);
                        }
                    }
                    writer.WriteSectionEnd(PdfTokens.ak);
                }
            }

            count = 0;
            for (int i = 0; i < byteLengthTables.Length; ++i)
                count += byteLengthTables[i].atb.Count;
            if (count > 0)
            {
                writer.WriteSectionHeader(PdfTokens.al, count);
                for (int i = 0; i < byteLengthTables.Length; ++i)
                {
                    var list = byteLengthTables[i].atb.ToList();
                    list.Sort((x, y) => (int)(x.Key - y.Key));
                    var format = string.Format("X{0}", (i + 1) * 2);
                    foreach (var entry in list)
                        writer.WriteLine(string.Format("<{0}> {1}", entry.Key.ToString(format), entry.Value));
                }
                writer.WriteSectionEnd(PdfTokens.am);
            }

            count = 0;
            for (int i = 0; i < byteLengthTables.Length; ++i)
                count += byteLengthTables[i].atc.Count;
            if (count > 0)
            {
                writer.WriteSectionHeader(PdfTokens.an, count);
                for (int i = 0; i < byteLengthTables.Length; ++i)
                {
                    var list = byteLengthTables[i].atc.ToList();
                    list.Sort((x, y) => (int)(x.Key - y.Key));
                    var format = string.Format("X{0}", (i + 1) * 2);
                    foreach (var entry in list)
                        writer.WriteLine(string.Format("<{0}> {1}", entry.Key.ToString(format), entry.Value));
                }
                writer.WriteSectionEnd(PdfTokens.ao);
            }

            writer.WriteFooter();
        }

        #endregion part of PdfObject

        /// <summary>
        /// Runs parser.k on the stream before reading its fields. e is set only when the parsed
        /// name object is an IPdfName, and registry and ordering are read only when CIDSystemInfo
        /// was present.
        /// </summary>
        public static ParsedCMap ParseStream(Stream stream)
        {
            var parser = new cb(stream);
            parser.k();
            var result = new ParsedCMap();
            result.syntaxType = parser.asn;
            result.cmapNameObject = parser.aso;
            result.e = (result.cmapNameObject as IPdfName)?.Name;
            result.cidSystemInfo = parser.asq;
            if (result.cidSystemInfo != null)
            {
                result.registry = parser.asq.GetString(PdfName.Std.Registry);
                result.ordering = parser.asq.GetString(PdfName.Std.Ordering);
            }
            result.supplementObject = parser.asr;
            result.wModeObject = parser.ass;
            // The parsed tables in parser.ast are merged over any CMap named by parser.asp before
            // the fast path is detected.
            result.InitTables((parser.asp as IPdfName)?.Name, parser.ast);
            result.DetectSingleTable();
            return result;
        }

        /// <summary>
        /// The byte count is stored as a 7-bit encoded int ahead of the data.
        /// </summary>
        internal static byte[] ReadLengthPrefixedBytes(GcBinaryReader reader)
        {
            var length = reader.Read7BitEncodedInt();
            byte[] bytes = new byte[length];
            reader.Read(bytes, 0, length);
            return bytes;
        }

        private class CMapWriteBuffer
        {
            public readonly HashSet<uint> writtenCodes = new HashSet<uint>();
            public readonly List<RangeEntry> rangeEntries = new List<RangeEntry>();

            internal class RangeEntry
            {
                public uint Code;
                public uint Value;
                public ushort ByteLength;

                public RangeEntry(uint code, uint value, ushort byteLength)
                {
                    Code = code;
                    Value = value;
                    ByteLength = byteLength;
                }
            }
        }
    }
}
