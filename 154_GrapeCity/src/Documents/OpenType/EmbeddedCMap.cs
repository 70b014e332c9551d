/*
 * Holds a CMap as four CMapBuilder tables, one per code length. Each table has code-to-Unicode,
 * code-to-CID and CidMap entries. A map comes from Create (empty tables), LoadBinary (a compact
 * binary form, optionally deflated) or ParseText (CMapParser output). The last two can merge a
 * cached base CMap through InitByteMaps and then call UpdateFirstMapping, which decoding depends
 * on. Lookups scan the slots from shorter to longer codes. Save writes the tables back as CMap
 * text through CMapWriter: header, codespace ranges, Unicode, CID and CidMap sections.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.CMap;
using System.Linq;

#nullable disable

namespace GrapeCity.Documents.OpenType
{
    internal class EmbeddedCMap : CMapTable
    {
        private int m_firstMapping = 0; // byte length of codes in the only non-empty map, 0 if none or several
        /// <summary>
        /// The table in the slot given by m_firstMapping. It is non-null only when exactly one slot
        /// has Unicode or CID entries, and TryDecodeString then reads fixed-width codes.
        /// </summary>
        private CMapBuilder m_firstTf;

        /// <summary>
        /// Slot i holds mappings for codes i+1 bytes long. After Create or InitByteMaps every slot
        /// is non-null, and UpdateFirstMapping and the lookups rely on that.
        /// </summary>
        internal readonly CMapBuilder[] ByteMaps = new CMapBuilder[4];
        private DictSyntaxType m_syntaxType;
        private protected IPdfObject cmapName;
        private protected IPdfObject cmapType;
        /// <summary>
        /// WMode value. Vertical is true only when this is the number 1.
        /// </summary>
        private IPdfObject m_vertical;
        private PdfDict m_dict;
        private string m_registry;
        private string m_ordering;

        /// <summary>
        /// Reads three sections into tf, each prefixed by a 7-bit-encoded count. First come single
        /// from/to pairs. Then come ranges (from, n, to) that map n consecutive codes to
        /// consecutive values; for example from 0x20, n 3 and to 1 give 0x20→1, 0x21→2 and 0x22→3.
        /// Last come runs (from, n) followed by n explicit values for consecutive codes. A later
        /// entry for the same key overwrites an earlier one.
        /// </summary>
        private static void ReadUIntMap(GcBinaryReader r, Dictionary<uint, uint> tf)
        {
            int count = r.Read7BitEncodedInt();
            for (int i = 0; i < count; i++)
            {
                int from = r.Read7BitEncodedInt();
                int to = r.Read7BitEncodedInt();
                tf[(uint)from] = (uint)to;
            }
            count = r.Read7BitEncodedInt();
            for (int i = 0; i < count; i++)
            {
                int from = r.Read7BitEncodedInt();
                int n = r.Read7BitEncodedInt();
                int to = r.Read7BitEncodedInt();
                for (int j = 0; j < n; j++)
                    tf[(uint)(from + j)] = (uint)(to + j);
            }
            count = r.Read7BitEncodedInt();
            for (int i = 0; i < count; i++)
            {
                int from = r.Read7BitEncodedInt();
                var n = r.Read7BitEncodedInt();
                for (int j = 0; j < n; j++)
                    tf[(uint)(from + j)] = (uint)r.Read7BitEncodedInt();
            }
        }

        /// <summary>
        /// If GetCached resolves baseName, each slot starts from the base map's ranges and the
        /// tfList tables are laid over them, so parsed entries win for the same code. Otherwise the
        /// parsed slots are used as they are, with empty builders for missing slots or a null
        /// tfList.
        /// </summary>
        private void InitByteMaps(PdfName baseName, CMapBuilder[] tfList)
        {
            CMapTable baseCmap = null;
            if (baseName != null)
                baseCmap = GetCached(baseName);
            if (baseCmap != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    var tf = new CMapBuilder();
                    // FillRanges takes the slot index here, so 0 means one-byte codes.
                    baseCmap.FillRanges(i, tf);
                    if (tfList != null)
                    {
                        var mapTf = tfList[i];
                        if (mapTf != null)
                        {
                            foreach (var mapping in mapTf.CodeToUnicode)
                                tf.CodeToUnicode[mapping.Key] = mapping.Value;
                            foreach (var mapping in mapTf.CodeToCid)
                                tf.CodeToCid[mapping.Key] = mapping.Value;
                            foreach (var mapping in mapTf.CidMap)
                                tf.CidMap[mapping.Key] = mapping.Value;
                        }
                    }
                    ByteMaps[i] = tf;
                }
                return;
            }
            if (tfList != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    var tf = tfList[i];
                    if (tf != null)
                        ByteMaps[i] = tf;
                    else
                        ByteMaps[i] = new CMapBuilder();
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                    ByteMaps[i] = new CMapBuilder();
            }
        }

        /// <summary>
        /// Sets m_firstTf and m_firstMapping only when exactly one slot has Unicode or CID entries;
        /// CidMap entries don't count. Example: entries only in slot 1 give m_firstMapping 2, while
        /// entries in slots 0 and 1 reset both fields.
        /// </summary>
        private void UpdateFirstMapping()
        {
            m_firstTf = null;
            for (int i = 0; i < 4; i++)
            {
                var tf = ByteMaps[i];
                if (tf.CodeToUnicode.Count > 0 || tf.CodeToCid.Count > 0)
                {
                    if (m_firstTf == null)
                    {
                        m_firstTf = tf;
                        m_firstMapping = i + 1;
                    }
                    else
                    {
                        // more than one non-empty map? reset
                        m_firstTf = null;
                        m_firstMapping = 0;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// byteLen is the slot index, as InitByteMaps passes it, so 0 copies the one-byte table.
        /// </summary>
        internal override void FillRanges(int byteLen, CMapBuilder tf)
        {
            tf.CopyFrom(ByteMaps[byteLen]);
        }

        /// <summary>
        /// Reads one code at idx and advances idx past it. With a single non-empty slot, codes have
        /// a fixed width, and unmapped codes are stepped over until a mapped one is found.
        /// Otherwise the code grows one byte at a time, and the first length whose slot maps it
        /// wins. On failure idx is left unchanged and code is 0.
        /// </summary>
        internal override bool TryDecodeString(PdfString s, ref int idx, out uint code)
        {
            if (m_firstTf != null)
            {
                // Bound that keeps every read a whole code. For width 2 and 5 bytes, n is 4, so
                // reads start at 0 and 2 and the trailing byte is ignored.
                int n = s.Count - m_firstMapping + 1;
                int i = idx;
                while (i < n)
                {
                    code = (uint)DocumentUtilities.ReadBigEndianBytes(s.Bytes, i, m_firstMapping);
                    i += m_firstMapping;// else will get stuck without i++
                    if (m_firstTf.CodeToUnicode.ContainsKey(code) || m_firstTf.CodeToCid.ContainsKey(code))
                    {
                        idx = i;
                        return true;
                    }
                }
            }
            else
            {
                code = 0;
                // Example: bytes 81 40 are tried first as 0x81 in slot 0, then as 0x8140 in slot
                // 1.
                for (int i = 0; i < 4 && idx + i < s.Count; i++)
                {
                    code <<= 8;
                    code |= s[idx + i];
                    var tf = ByteMaps[i];
                    if (tf.CodeToUnicode.ContainsKey(code) || tf.CodeToCid.ContainsKey(code))
                    {
                        idx += i + 1;
                        return true;
                    }
                }
            }

            code = 0;
            return false;
        }

        /// <summary>
        /// Reverse lookup, trying shorter codes first and returning the first match in
        /// CodeToUnicode enumeration order. A one-character string can also match a CodeToCid value
        /// equal to its char code.
        /// </summary>
        internal override bool TryGetCode(string unicode, out uint code, out int byteLen)
        {
            for (int j = 0; j < 4; j++)
            {
                var tf = ByteMaps[j];
                foreach (var mapping in tf.CodeToUnicode)
                {
                    if (mapping.Value == unicode)
                    {
                        code = mapping.Key;
                        byteLen = j + 1;
                        return true;
                    }
                }
                if (unicode.Length == 1)
                {
                    uint ch = unicode[0];
                    foreach (var mapping in tf.CodeToCid)
                    {
                        if (mapping.Value == ch)
                        {
                            code = mapping.Key;
                            byteLen = j + 1;
                            return true;
                        }
                    }
                }
            }
            code = 0;
            byteLen = 0;
            return false;
        }

        internal override bool TryGetUnicode(uint code, out string unicode)
        {
            // The mask widens from 0xFF to 0xFFFFFFFF, so slot i is looked up with the low i+1
            // bytes of the code, and only when the code fits that width. Code 0x1234 is never tried as 0x34.
            uint mask = 0xFF;
            for (int i = 0; i < 4; i++)
            {
                var tf = ByteMaps[i];
                uint mappedCode = code & mask;
                if (mappedCode == code && tf.CodeToUnicode.TryGetValue(mappedCode, out unicode))
                {
                    return true;
                }
                if (mappedCode == code && tf.CodeToCid.TryGetValue(mappedCode, out var ch))
                {
                    unicode = new string((char)ch, 1);
                    return true;
                }

                mask = (mask << 8) | 0xFF;
            }
            unicode = null;
            return false;
        }

        internal override bool TryGetCid(uint code, out uint cid)
        {
            uint mask = 0xFF;
            for (int i = 0; i < 4; i++)
            {
                var tf = ByteMaps[i];
                uint mappedCode = code & mask;
                // As in TryGetUnicode, this matches only when the code fits the slot's width
                // exactly, so high bytes are never dropped.
                if (mappedCode == code && tf.CodeToCid.TryGetValue(mappedCode, out cid))
                {
                    return true;
                }
                mask = (mask << 8) | 0xFF;
            }
            cid = 0;
            return false;
        }

        /// <summary>
        /// Reverse lookup from a CID to the first code that maps to it, trying shorter codes first.
        /// byteLen is the code's length in bytes, not the slot index.
        /// </summary>
        internal override bool TryGetCidRange(uint cid, out uint code, out int byteLen)
        {
            for (int j = 0; j < 4; j++)
            {
                foreach (var mapping in ByteMaps[j].CodeToCid)
                {
                    if (mapping.Value == cid)
                    {
                        code = mapping.Key;
                        byteLen = j + 1;
                        return true;
                    }
                }
            }
            code = 0;
            byteLen = 0;
            return false;
        }

        /// <summary>
        /// Builds a map with empty tables and the given name, type, syntax and system dictionary,
        /// and reads Registry and Ordering from that dictionary. m_vertical stays null, so Vertical
        /// is false. UpdateFirstMapping is not called, so decoding goes byte by byte.
        /// </summary>
        internal static CMapTable Create(PdfName baseName, PdfNumber type, DictSyntaxType saveType, PdfDict dict)
        {
            var son = new EmbeddedCMap();
            son.cmapName = baseName;
            son.CMapName = baseName;
            son.cmapType = type;
            son.m_syntaxType = saveType;
            son.m_dict = dict;
            son.m_registry = dict.GetString(PdfName.Std.Registry);
            son.m_ordering = dict.GetString(PdfName.Std.Ordering);
            for (int i = 0; i < 4; i++)
                son.ByteMaps[i] = new CMapBuilder();
            return son;
        }

        internal override DictSyntaxType SyntaxType
        {
            get { return m_syntaxType; }
        }

        internal override PdfDict CMapDict
        {
            get { return m_dict; }
        }

        internal override string Ordering
        {
            get { return m_ordering; }
        }

        internal override string UseName
        {
            get { return m_registry; }
        }

        /// <summary>
        /// Reads the binary form in this order: name; base name, merged through InitByteMaps;
        /// nullable syntax type, CMapType and WMode; a flag followed by optional Registry, Ordering
        /// and Supplement; the Unicode sections for each slot; the CID tables for each slot; and
        /// the CidMap tables for each slot. With deflate_, the input first goes through a
        /// DeflateStream into a memory stream, which is disposed in finally.
        /// </summary>
        internal static EmbeddedCMap LoadBinary(Stream stream, bool deflate_ = false)
        {
            MemoryStream mstm = null;
            try
            {
                if (deflate_)
                {
                    using (var deflateStm = new DeflateStream(stream, CompressionMode.Decompress, leaveOpen: true))
                    {
                        mstm = new MemoryStream();
                        ByteUtils.bm(deflateStm, mstm, false);
                        // Rewinds so the reader starts at the first decompressed byte.
                        mstm.Seek(0, SeekOrigin.Begin);
                    }
                    stream = mstm;
                }
                var map = new EmbeddedCMap();
                using (var r = new GcBinaryReader(stream, Encoding.UTF8, true))
                {
                    map.CMapName = PdfName.GetOrCreate(r.ReadNullableString());
                    map.cmapName = map.CMapName;
                    string baseName = r.ReadNullableString();
                    map.InitByteMaps(PdfName.GetOrCreate(baseName), null);
                    var syntaxType = r.ReadNullableEnum<DictSyntaxType>();
                    if (syntaxType.HasValue)
                        map.m_syntaxType = syntaxType.Value;
                    var intVal = r.ReadNullableInt();
                    map.cmapType = intVal != null ? new PdfNumber(intVal.Value) : null;
                    intVal = r.ReadNullableInt();
                    map.m_vertical = intVal != null ? new PdfNumber(intVal.Value) : null;
                    // A true flag means there is no CIDSystemInfo. Otherwise the dictionary is
                    // rebuilt from the three stored values.
                    bool isNull = r.ReadBoolean();
                    if (!isNull)
                    {
                        map.m_registry = r.ReadNullableString();
                        map.m_ordering = r.ReadNullableString();
                        int supplement = r.ReadInt32();
                        var pdfDict = new PdfDict();
                        pdfDict.SetString(PdfName.Std.Registry, map.m_registry);
                        pdfDict.SetString(PdfName.Std.Ordering, map.m_ordering);
                        pdfDict.SetInt(PdfName.Std.Supplement, supplement);
                        map.m_dict = pdfDict;
                    }
                    else
                        map.m_dict = null;
                    // For each slot: single code/bytes pairs, then ranges that share one
                    // incremented byte array, then runs with one byte array per code.
                    for (int i = 0; i < 4; i++)
                    {
                        var tf = map.ByteMaps[i];
                        int count = r.Read7BitEncodedInt();
                        for (int j = 0; j < count; j++)
                        {
                            int code = r.Read7BitEncodedInt();
                            byte[] arr = ReadBytes(r);
                            tf.CodeToUnicode[(uint)code] = DocumentUtilities.BytesToString(arr);
                        }

                        count = r.Read7BitEncodedInt();
                        for (int j = 0; j < count; j++)
                        {
                            int code = r.Read7BitEncodedInt();
                            int n = r.Read7BitEncodedInt();
                            byte[] arr = ReadBytes(r);
                            for (int k = 0; k < n; k++)
                            {
                                tf.CodeToUnicode[(uint)(code + k)] = DocumentUtilities.BytesToString(arr);
                                // Adds one to arr as a big-endian number with carry, so the next
                                // code gets the next value. For example, {0x00,0xFF} becomes
                                // {0x01,0x00}.
                                for (int l = arr.Length - 1; l >= 0; l--)
                                {
                                    unchecked
                                    {
                                        arr[l]++;
                                        if (arr[l] != 0)
                                            break;
                                    }
                                }
                            }
                        }

                        count = r.Read7BitEncodedInt();
                        for (int j = 0; j < count; j++)
                        {
                            int code = r.Read7BitEncodedInt();
                            int n = r.Read7BitEncodedInt();
                            for (int k = 0; k < n; k++)
                            {
                                byte[] arr = ReadBytes(r);
                                tf.CodeToUnicode[(uint)(code + k)] = DocumentUtilities.BytesToString(arr);
                            }
                        }
                    }
                    for (int i = 0; i < 4; i++)
                    {
                        var tf = map.ByteMaps[i];
                        EmbeddedCMap.ReadUIntMap(r, tf.CodeToCid);
                    }
                    for (int i = 0; i < 4; i++)
                    {
                        var tf = map.ByteMaps[i];
                        EmbeddedCMap.ReadUIntMap(r, tf.CidMap);
                    }
                }

                // Must come after all tables are filled, because TryDecodeString depends on
                // m_firstTf.
                map.UpdateFirstMapping();
                return map;
            }
            finally
            {
                mstm?.Dispose();
            }
        }

        /// <summary>
        /// Reads a 7-bit-encoded length, then that many bytes.
        /// </summary>
        internal static byte[] ReadBytes(GcBinaryReader r)
        {
            int n = r.Read7BitEncodedInt();
            byte[] arr = new byte[n];
            r.Read(arr, 0, n);
            return arr;
        }
        private class CMapSegment
        {
            public readonly HashSet<uint> UsedCodes = new HashSet<uint>();
            public readonly List<CMapEntry> Entries = new List<CMapEntry>();

            public class CMapEntry
            {
                public uint Code;
                public uint Cid;
                public ushort ByteLength;

                public CMapEntry(uint from, uint to, ushort bf)
                {
                    Code = from; Cid = to; ByteLength = bf;
                }
            }
        }

        public override bool IsPredefined
        {
            get { return true; }
        }

        public override bool Vertical
        {

            get
            {
                var number = m_vertical as IPdfNumber;
                return number != null && number.AsInt() == 1;
            }
        }

        /// <summary>
        /// Writes the header, the codespace ranges from each slot's BuildRanges, and then the
        /// Unicode, CID and CidMap sections. A section is written only when its total across all
        /// four slots is above zero, and that total is its count. Within a section, slots go from
        /// one-byte to four-byte codes, each sorted by code and printed with 2*(i+1) hex digits.
        /// </summary>
        public override void Save(Stream stream)
        {
            var convert = new CMapWriter(stream);
            convert.WriteHeader(cmapName, m_dict, SyntaxType, cmapType, m_vertical);
            var bfRange = new List<CodeRange>[4];
            int nn = 0;
            for (int i = 0; i < 4; i++)
            {
                // BuildRanges can return null. Such a slot adds nothing to the count, and
                // WriteCodespaceRanges skips it.
                bfRange[i] = ByteMaps[i].BuildRanges();
                if (bfRange[i] != null)
                    nn += bfRange[i].Count;
            }
            if (nn > 0)
                convert.WriteCodespaceRanges(bfRange, nn);
            nn = 0;
            for (int i = 0; i < 4; i++)
                nn += ByteMaps[i].CodeToUnicode.Count;
            if (nn > 0)
            {
                List<KeyValuePair<uint, string>>[] cc = new List<KeyValuePair<uint, string>>[4];
                CMapSegment[] useCidSec = new CMapSegment[4];
                int cnt = 0;
                for (int i = 0; i < 4; i++)
                {
                    var list = ByteMaps[i].CodeToUnicode.ToList();
                    list.Sort((a, b) => (int)(a.Key - b.Key));
                    cc[i] = list;
                }
                for (int i = 0; i < 4; i++)
                    useCidSec[i] = new CMapSegment();
                if (nn - cnt > 0)
                {
                    // Unicode mappings are written through WriteCharMapping between
                    // ReservedTokenAk and ReservedTokenAl.
                    convert.WriteSectionStart(PdfTokens.ReservedTokenAk, nn - cnt);
                    var sb = new StringBuilder();
                    for (int i = 0; i < 4; i++)
                    {
                        var list = cc[i];
                        var cids = useCidSec[i];
                        var format = string.Format("X{0}", (i + 1) * 2);
                        foreach (var rec in list)
                        {
                            if (!cids.UsedCodes.Contains(rec.Key))
                                convert.WriteCharMapping(rec.Key, format, rec.Value, sb);
                        }
                    }
                    convert.WriteSectionEnd(PdfTokens.ReservedTokenAl);
                }
            }
            nn = 0;
            for (int i = 0; i < ByteMaps.Length; i++)
                nn += ByteMaps[i].CodeToCid.Count;
            if (nn > 0)
            {
                convert.WriteSectionStart(PdfTokens.BeginCidChar, nn);
                for (int i = 0; i < ByteMaps.Length; i++)
                {
                    var list = ByteMaps[i].CodeToCid.ToList();
                    list.Sort((a, b) => (int)(a.Key - b.Key));
                    string format = string.Format("X{0}", (i + 1) * 2);
                    foreach (var rec in list)
                        convert.WriteLine(string.Format("<{0}> {1}", rec.Key.ToString(format), rec.Value));
                }
                convert.WriteSectionEnd(PdfTokens.EndCidChar);
            }
            nn = 0;
            for (int i = 0; i < ByteMaps.Length; i++)
                nn += ByteMaps[i].CidMap.Count;
            if (nn > 0)
            {
                // CidMap entries go in the notdef section, in the same "<code> value" form as the
                // CID section.
                convert.WriteSectionStart(PdfTokens.BeginNotdefChar, nn);
                for (int i = 0; i < ByteMaps.Length; i++)
                {
                    var list = ByteMaps[i].CidMap.ToList();
                    list.Sort((a, b) => (int)(a.Key - b.Key));
                    string format = string.Format("X{0}", (i + 1) * 2);
                    foreach (var rec in list)
                        convert.WriteLine(string.Format("<{0}> {1}", rec.Key.ToString(format), rec.Value));
                }
                convert.WriteSectionEnd(PdfTokens.EndNotdefChar);
            }
            convert.WriteFooter();
        }

        /// <summary>
        /// Parses CMap text with CMapParser and copies its syntax type, name, CIDSystemInfo,
        /// CMapType and WMode. Registry and Ordering are read only when CIDSystemInfo is present.
        /// The parser's tables are merged over any base named by UseCMap, and then
        /// UpdateFirstMapping sets up decoding.
        /// </summary>
        public static EmbeddedCMap ParseText(Stream stream)
        {
            var convert = new CMapParser(stream);
            convert.Parse();
            EmbeddedCMap ret = new EmbeddedCMap();
            ret.m_syntaxType = convert.SyntaxType;
            ret.cmapName = convert.CMapName;
            ret.CMapName = (ret.cmapName as IPdfName)?.Name;
            ret.m_dict = convert.CIDSystemInfo;
            if (ret.m_dict != null)
            {
                ret.m_registry = convert.CIDSystemInfo.GetString(PdfName.Std.Registry);
                ret.m_ordering = convert.CIDSystemInfo.GetString(PdfName.Std.Ordering);
            }
            ret.cmapType = convert.CMapType;
            ret.m_vertical = convert.WMode;
            ret.InitByteMaps((convert.UseCMap as IPdfName)?.Name, convert.Tables);
            ret.UpdateFirstMapping();
            return ret;
        }
    }
}
